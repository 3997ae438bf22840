using Sitecore.Commerce.Common.Logging;

namespace Sitecore.Commerce.Common.Telemetry
{
    /// <summary>
    /// Logs the activity name and its elapsed milliseconds when it completes.
    /// </summary>
    public class PerformanceTelemetry : BaseTelemetry
    {
        public PerformanceTelemetry()
        {
            ActivityComplete += (sender, e) => LogManager.Log(Name + " " + StopWatch.ElapsedMilliseconds + "ms");
        }
    }
}
