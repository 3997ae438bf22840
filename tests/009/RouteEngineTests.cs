/*
 * Runs a route's Process loop end to end and checks the result. Each test builds a CommerceRoute
 * whose steps name processor classes in this test assembly by assembly name and full type name. It
 * runs the route with a fresh RouteContext, then checks which processors ran and what the
 * context's Tracking.ActivityLog recorded. RecordingProcessor keeps its run list in a static
 * field, so tests that read it clear it first. A throwing processor, an unknown type, a type that
 * is not a processor and a missing endpoint each surface as RouteCriticalFailureException after
 * being logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Commerce.Routing.Contexts;
using Sitecore.Commerce.Routing.Exceptions;
using Sitecore.Commerce.Routing.Models;
using Sitecore.Commerce.Routing.Processors;
using Xunit;

namespace Tests.Routing
{
    /// <summary>
    /// A processor that records the step it ran in; loaded by the engine from this assembly by name.
    /// </summary>
    public class RecordingProcessor : BaseProcessor
    {
        /// <summary>
        /// Static, so the test and the instance the engine creates share one list; it keeps its
        /// entries across tests and must be cleared before use.
        /// </summary>
        public static readonly List<string> Ran = new List<string>();

        public override void Process(RouteContext routeContext)
        {
            Ran.Add(routeContext.CurrentRoute.CurrentRouteStep.Name);
        }
    }

    public class FailingProcessor : BaseProcessor
    {
        public override void Process(RouteContext routeContext)
        {
            throw new InvalidOperationException("boom");
        }
    }

    public class RouteEngineTests
    {
        /// <summary>
        /// Steps are enabled unless told otherwise. The engine looks up ProcessType in the "Tests"
        /// assembly, so the processor type must be compiled into this assembly.
        /// </summary>
        private static CommerceRouteStep Step(string name, Type processor, bool enabled = true)
        {
            return new CommerceRouteStep { Name = name, Enabled = enabled, ProcessAssembly = "Tests", ProcessType = processor.FullName };
        }

        [Fact]
        public void RunsEnabledStepsInOrderAndSkipsDisabledAndOutOfDateOnes()
        {
            RecordingProcessor.Ran.Clear();
            var route = new CommerceRoute { Name = "Import" };
            route.RouteSteps.Add(Step("one", typeof(RecordingProcessor)));
            route.RouteSteps.Add(Step("off", typeof(RecordingProcessor), false));
            var expired = Step("expired", typeof(RecordingProcessor));
            // Both bounds lie in the past, so the step is outside its validity window and is
            // skipped even though Enabled is true.
            expired.ValidFrom = DateTime.Now.AddDays(-2);
            expired.ValidTo = DateTime.Now.AddDays(-1);
            route.RouteSteps.Add(expired);
            var current = Step("current", typeof(RecordingProcessor));
            // The window from yesterday to tomorrow contains now, so this step runs.
            current.ValidFrom = DateTime.Now.AddDays(-1);
            current.ValidTo = DateTime.Now.AddDays(1);
            route.RouteSteps.Add(current);
            var context = new RouteContext();

            route.Process(context);

            // The run order follows RouteSteps, minus the disabled step and the out-of-date one.
            Assert.Equal(new[] { "one", "current" }, RecordingProcessor.Ran);
            var messages = context.Tracking.ActivityLog.Select(a => a.Message).ToList();
            Assert.Contains("Skipped disabled Route Step - Route:Import Step:off", messages);
            // An out-of-date step is logged with the same "Skipped disabled" text as a disabled
            // one.
            Assert.Contains("Skipped disabled Route Step - Route:Import Step:expired", messages);
            // Each executed step logs its duration. Only the prefix and the "ms" suffix are fixed;
            // the elapsed time between them varies.
            Assert.Contains(messages, m => m.StartsWith("Route Step - Route: Import Step:one ") && m.EndsWith("ms"));
            // The route-level summary is the final log entry.
            Assert.StartsWith("Route: Import ", messages.Last());
            Assert.NotEqual(default(DateTime), context.Tracking.DateCompleted);
        }

        [Fact]
        public void FailingStepStopsTheRouteWithACriticalFailure()
        {
            RecordingProcessor.Ran.Clear();
            var route = new CommerceRoute { Name = "Import" };
            route.RouteSteps.Add(Step("bad", typeof(FailingProcessor)));
            route.RouteSteps.Add(Step("after", typeof(RecordingProcessor)));
            var context = new RouteContext();

            // The exception escapes Process only after the log entries checked below have been
            // written.
            Assert.Throws<RouteCriticalFailureException>(() => route.Process(context));

            // Empty because the failing first step stops the route before "after" runs.
            Assert.Empty(RecordingProcessor.Ran);
            var types = context.Tracking.ActivityLog.Select(a => a.ActivityType).ToList();
            Assert.Contains("CriticalRouteStepFailure", types);
            Assert.Contains("CriticalRouteFailure", types);
            Assert.Contains(context.Tracking.ActivityLog, a => a.Message == "boom" && a.ActivityType == "Exception");
        }

        [Fact]
        public void UnknownOrWrongProcessorTypeIsACriticalFailure()
        {
            var missing = new CommerceRoute { Name = "Missing" };
            missing.RouteSteps.Add(new CommerceRouteStep { Name = "nothing", Enabled = true, ProcessAssembly = "Tests", ProcessType = "Tests.Routing.NoSuchProcessor" });
            var missingContext = new RouteContext();
            Assert.Throws<RouteCriticalFailureException>(() => missing.Process(missingContext));
            // The prefix, including its two spaces, is compared verbatim.
            Assert.Contains(missingContext.Tracking.ActivityLog, a => a.Message.StartsWith("Exception - Type not found loading  Route Step 'nothing'"));

            var wrong = new CommerceRoute { Name = "Wrong" };
            // RouteEngineTests exists in the assembly but is not a BaseProcessor, which gives a
            // different message from the missing type above.
            wrong.RouteSteps.Add(Step("notAProcessor", typeof(RouteEngineTests)));
            var wrongContext = new RouteContext();
            Assert.Throws<RouteCriticalFailureException>(() => wrong.Process(wrongContext));
            Assert.Contains(wrongContext.Tracking.ActivityLog, a => a.Message.StartsWith("Processor Not Found: Assembly:Tests"));
        }

        [Fact]
        public void StepWithoutEndpointFailsTheRoute()
        {
            var route = new CommerceRoute { Name = "Export" };
            route.RouteSteps.Add(Step("needsEndpoint", typeof(EndpointProcessor)));
            var context = new RouteContext();

            Assert.Throws<RouteCriticalFailureException>(() => route.Process(context));
            // The message is "No endpoint found:ToEndpoint:" followed by the step name.
            Assert.Contains(context.Tracking.ActivityLog, a => a.Message == "No endpoint found:ToEndpoint:needsEndpoint");
        }

        /// <summary>
        /// Nested, so its FullName is "Tests.Routing.RouteEngineTests+EndpointProcessor"; the
        /// engine has to resolve the '+' form that Step passes.
        /// </summary>
        public class EndpointProcessor : BaseProcessor
        {
            public override void Process(RouteContext routeContext)
            {
                // Neither the step nor the context has an endpoint configured, so resolution fails
                // and the route fails with it.
                routeContext.ResolveToEndpoint();
            }
        }
    }
}
