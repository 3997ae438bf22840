using System;
using System.Diagnostics;

namespace Sitecore.Commerce.Common.Telemetry
{
    /// <summary>
    /// Times one named activity from Start until Dispose, then raises ActivityComplete with this
    /// instance as sender.
    /// </summary>
    public class BaseTelemetry : IDisposable
    {
        private readonly Stopwatch _stopWatch = new Stopwatch();

        public event EventHandler ActivityComplete;

        public string Name { get; private set; }

        public Stopwatch StopWatch
        {
            get { return _stopWatch; }
        }

        public BaseTelemetry Start(string name)
        {
            Name = name;
            _stopWatch.Start();
            return this;
        }

        public void Dispose()
        {
            _stopWatch.Stop();
            ActivityComplete?.Invoke(this, EventArgs.Empty);
        }
    }
}
