using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Tests.Support
{
    /// <summary>
    /// Starts the web host stand-in as its own process on a free loopback port over a site folder,
    /// as the README's start command does, and stops it when disposed.
    /// </summary>
    public sealed class WebSite : IDisposable
    {
        private readonly Process process;

        public WebSite(string siteFolder)
        {
            var port = FreePort();
            var webHost = Path.Combine(RepositoryRoot, "stubs", "WebHost", "bin", "Debug", "net48", "WebHost.exe");
            this.process = Process.Start(new ProcessStartInfo("mono", "\"" + webHost + "\" \"" + siteFolder + "\" " + port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            this.process.ErrorDataReceived += (sender, e) => { lock (this.Log) this.Log.AppendLine(e.Data); };
            this.process.BeginErrorReadLine();
            var line = this.process.StandardOutput.ReadLine();
            if (line == null || !line.StartsWith("Listening"))
                throw new InvalidOperationException("Web host did not start: " + line + this.Log);
            this.BaseUrl = "http://127.0.0.1:" + port + "/";
        }

        private static int nextPort = new Random().Next(20000, 30000);

        public string BaseUrl { get; private set; }

        /// <summary>
        /// A loopback port that nothing listens on, each handed out once per run, below the system's range for outgoing
        /// connections: a port of that range may be taken by a client's connection (or a connection to itself) between
        /// the pick and the server's start.
        /// </summary>
        public static int FreePort()
        {
            while (true)
            {
                var port = System.Threading.Interlocked.Increment(ref nextPort);
                try
                {
                    var listener = new TcpListener(IPAddress.Loopback, port);
                    listener.Start();
                    listener.Stop();
                    return port;
                }
                catch (SocketException)
                {
                }
            }
        }

        /// <summary>
        /// What the site wrote to standard error (the host log).
        /// </summary>
        public System.Text.StringBuilder Log { get; } = new System.Text.StringBuilder();

        /// <summary>
        /// The folder holding Commerce.slnx, found upwards from the test assembly.
        /// </summary>
        public static string RepositoryRoot
        {
            get
            {
                var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(folder.FullName, "Commerce.slnx")))
                    folder = folder.Parent;
                return folder.FullName;
            }
        }

        /// <summary>
        /// Copies a site folder to a new temporary folder, so a test can add its own files.
        /// </summary>
        public static string CopySite(string siteFolder)
        {
            var target = Path.Combine(Path.GetTempPath(), "site-" + Guid.NewGuid().ToString("N"));
            foreach (var file in Directory.GetFiles(siteFolder, "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(target, file.Substring(siteFolder.Length).TrimStart(Path.DirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }

            return target;
        }

        public void Dispose()
        {
            if (!this.process.HasExited)
                this.process.Kill();
            this.process.Dispose();
        }
    }
}
