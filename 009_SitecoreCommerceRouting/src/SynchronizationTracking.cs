/*
 * Keeps an in-memory activity log for a route run. Each log method appends a
 * SynchronizationActivity stamped with the current local time, the parent context's correlation id
 * and a type string: "Message", "Warning", "Exception", or one the caller supplies.
 * RouteContext.Tracking sets ParentRouteContext before handing the tracker out; a log call made
 * while it is unset throws NullReferenceException. Entries are only appended, in call order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Sitecore.Commerce.Routing.Contexts;

namespace Sitecore.Commerce.Routing
{
    [ExcludeFromCodeCoverage]
    public class SynchronizationActivity
    {
        public SynchronizationActivity()
        {
            // Stamped at construction, which is the moment the entry is logged.
            DateStamp = DateTime.Now;
        }

        public DateTime DateStamp { get; set; }
        public string Message { get; set; }
        public string CorrelationId { get; set; }
        public string ExceptionTrace { get; set; }
        public string ActivityType { get; set; }
    }

    public class SynchronizationTracking
    {
        private readonly List<SynchronizationActivity> _activityList = new List<SynchronizationActivity>();

        public SynchronizationTracking()
        {
            DateCreated = DateTime.Now;
        }

        public RouteContext ParentRouteContext { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime DateCompleted { get; set; }

        public List<SynchronizationActivity> ActivityLog
        {
            get { return _activityList; }
        }

        public void LogActivity(string message)
        {
            var activity = new SynchronizationActivity() {Message = message, ActivityType = "Message", CorrelationId = ParentRouteContext.CorrelationId};
            _activityList.Add(activity);
        }

        public void LogWarning(string message)
        {
            var activity = new SynchronizationActivity() {Message = message, ActivityType = "Warning", CorrelationId = ParentRouteContext.CorrelationId};
            _activityList.Add(activity);
        }

        public void LogException(Exception ex)
        {
            // Keeps both the message and the stack trace; the trace is null for an exception that
            // was never thrown.
            var activity = new SynchronizationActivity() { Message = ex.Message, ActivityType = "Exception", CorrelationId = ParentRouteContext.CorrelationId, ExceptionTrace = ex.StackTrace };
            _activityList.Add(activity);
        }

        /// <summary>
        /// The caller's text is bracketed before the exception message: ("X", "ctx", ex with
        /// message "boom") gives "[ctx] boom" with type "X".
        /// </summary>
        public void LogException(string exceptionType, string message, Exception ex)
        {
            var activity = new SynchronizationActivity() { Message = "[" + message + "] " + ex.Message, ActivityType = exceptionType, CorrelationId = ParentRouteContext.CorrelationId, ExceptionTrace = ex.StackTrace };
            _activityList.Add(activity);
        }

        /// <summary>
        /// The same as the plain exception overload, but the activity type is chosen by the caller.
        /// </summary>
        public void LogException(string exceptionType, Exception ex)
        {
            var activity = new SynchronizationActivity() { Message = ex.Message, ActivityType = exceptionType, CorrelationId = ParentRouteContext.CorrelationId, ExceptionTrace = ex.StackTrace };
            _activityList.Add(activity);
        }

        public void LogException(string message)
        {
            // A text-only exception entry with no stack trace.
            var activity = new SynchronizationActivity() { Message = message, ActivityType = "Exception", CorrelationId = ParentRouteContext.CorrelationId };
            _activityList.Add(activity);
        }

    }
}
