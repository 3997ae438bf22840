// Stand-in for the host platform's events (Sitecore.Events): the handlers configured under
// <events><event name="..."><handler type="Type, Assembly" method="Name" /></event></events> are called in order with
// the event's parameters; the item model raises item:added and item:saving.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Xml;
using Sitecore.Configuration;

namespace Sitecore.Events
{
    public class SitecoreEventArgs : EventArgs
    {
        public SitecoreEventArgs(string eventName, object[] parameters)
        {
            this.EventName = eventName;
            this.Parameters = parameters;
        }

        public string EventName { get; private set; }

        public object[] Parameters { get; private set; }
    }

    public static class Event
    {
        /// <summary>
        /// Calls each handler of the event as handler(sender, SitecoreEventArgs); a handler's exception reaches the
        /// caller as it was thrown.
        /// </summary>
        public static void RaiseEvent(string eventName, params object[] parameters)
        {
            var args = new SitecoreEventArgs(eventName, parameters);
            foreach (var handler in ConfigReader.Root.SelectNodes("events/event[@name='" + eventName + "']/handler").OfType<XmlElement>())
            {
                var target = Factory.CreateObject(handler, true);
                try
                {
                    target.GetType().GetMethod(handler.GetAttribute("method")).Invoke(target, new object[] { null, args });
                }
                catch (TargetInvocationException exception)
                {
                    ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                }
            }
        }

        public static object ExtractParameter(EventArgs args, int index)
        {
            var parameters = (args as SitecoreEventArgs)?.Parameters;
            return parameters != null && index < parameters.Length ? parameters[index] : null;
        }
    }
}
