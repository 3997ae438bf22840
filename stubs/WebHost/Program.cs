// Stand-in for the web server that hosts the sites: listens on 127.0.0.1:PORT and hands every request
// (verb, path, query, headers, body) to ASP.NET for one site folder, then writes the response back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace WebHost
{
    public static class Program
    {
        /// <summary>
        /// Usage: WebHost.exe &lt;siteFolder&gt; &lt;port&gt;. Runs until the process is stopped.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: WebHost.exe <siteFolder> <port>");
                return 2;
            }

            var site = Path.GetFullPath(args[0]);
            var port = int.Parse(args[1]);

            // ASP.NET loads the host class from the site's bin folder, so this assembly goes there.
            var bin = Path.Combine(site, "bin");
            Directory.CreateDirectory(bin);
            var self = typeof(Program).Assembly.Location;
            File.Copy(self, Path.Combine(bin, Path.GetFileName(self)), true);

            var host = (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", site);
            host.Listen(port);
            return 0;
        }
    }

    /// <summary>
    /// Lives in the site's application domain; listens and processes requests there.
    /// </summary>
    public class SiteHost : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Listen(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Listening on http://127.0.0.1:" + port + "/ for " + HttpRuntime.AppDomainAppPath);
            while (true)
            {
                var context = listener.GetContext();

                // The listener answers some requests itself and closes their response (411 for a POST without a
                // length); those go no further.
                if (context.Response.StatusCode != 200)
                    continue;
                try
                {
                    HttpRuntime.ProcessRequest(new ListenerWorkerRequest(context));
                }
                catch (Exception exception)
                {
                    Console.Error.WriteLine(exception);
                    try
                    {
                        context.Response.StatusCode = 500;
                        context.Response.Close();
                    }
                    catch (Exception answering)
                    {
                        // The response is gone already (sent, closed, or the client left).
                        Console.Error.WriteLine(answering.Message);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Supplies ASP.NET with the listener's request and collects its response.
    /// </summary>
    public class ListenerWorkerRequest : SimpleWorkerRequest
    {
        private readonly HttpListenerContext context;
        private readonly byte[] body;
        private readonly MemoryStream output = new MemoryStream();
        private readonly List<KeyValuePair<string, string>> responseHeaders = new List<KeyValuePair<string, string>>();
        private int status = 200;

        public ListenerWorkerRequest(HttpListenerContext context)
            : base(context.Request.Url.AbsolutePath.TrimStart('/'), context.Request.Url.Query.TrimStart('?'), TextWriter.Null)
        {
            this.context = context;
            using (var buffer = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(buffer);
                this.body = buffer.ToArray();
            }
        }

        public override string GetHttpVerbName()
        {
            return this.context.Request.HttpMethod;
        }

        /// <summary>
        /// The path as ASP.NET expects it, with escaped characters (such as the braces of an id) decoded.
        /// </summary>
        public override string GetUriPath()
        {
            return Uri.UnescapeDataString(this.context.Request.Url.AbsolutePath);
        }

        /// <summary>
        /// The path up to the first segment with an extension (e.g. /a/B.svc); the rest is path info.
        /// </summary>
        public override string GetFilePath()
        {
            return this.SplitPath()[0];
        }

        public override string GetPathInfo()
        {
            return this.SplitPath()[1];
        }

        public override string GetFilePathTranslated()
        {
            return Path.Combine(HttpRuntime.AppDomainAppPath, this.GetFilePath().TrimStart('/'));
        }

        public override string GetRawUrl()
        {
            return this.context.Request.RawUrl;
        }

        private string[] SplitPath()
        {
            var path = this.GetUriPath();
            var dot = path.IndexOf('.');
            var end = dot < 0 ? -1 : path.IndexOf('/', dot);
            return end < 0 ? new[] { path, string.Empty } : new[] { path.Substring(0, end), path.Substring(end) };
        }

        public override string GetKnownRequestHeader(int index)
        {
            return this.context.Request.Headers[GetKnownRequestHeaderName(index)];
        }

        public override string GetUnknownRequestHeader(string name)
        {
            return this.context.Request.Headers[name];
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            var headers = new List<string[]>();
            foreach (string name in this.context.Request.Headers)
            {
                if (GetKnownRequestHeaderIndex(name) < 0)
                    headers.Add(new[] { name, this.context.Request.Headers[name] });
            }

            return headers.ToArray();
        }

        public override string GetRemoteAddress()
        {
            return this.context.Request.RemoteEndPoint.Address.ToString();
        }

        public override int GetLocalPort()
        {
            return this.context.Request.LocalEndPoint.Port;
        }

        public override string GetServerName()
        {
            return this.context.Request.Url.Host;
        }

        public override byte[] GetPreloadedEntityBody()
        {
            return this.body;
        }

        public override int GetPreloadedEntityBodyLength()
        {
            return this.body.Length;
        }

        public override int GetTotalEntityBodyLength()
        {
            return this.body.Length;
        }

        public override bool IsEntireEntityBodyIsPreloaded()
        {
            return true;
        }

        public override int ReadEntityBody(byte[] buffer, int size)
        {
            return 0;
        }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            this.status = statusCode;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            this.responseHeaders.Add(new KeyValuePair<string, string>(GetKnownResponseHeaderName(index), value));
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            this.responseHeaders.Add(new KeyValuePair<string, string>(name, value));
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            this.output.Write(data, 0, length);
        }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var file = File.OpenRead(filename))
            {
                file.Seek(offset, SeekOrigin.Begin);
                var data = new byte[length < 0 ? file.Length - offset : length];
                file.Read(data, 0, data.Length);
                this.output.Write(data, 0, data.Length);
            }
        }

        public override void FlushResponse(bool finalFlush)
        {
        }

        public override void EndOfRequest()
        {
            var response = this.context.Response;
            response.StatusCode = this.status;
            foreach (var header in this.responseHeaders)
            {
                if (string.Equals(header.Key, "Content-Length", StringComparison.OrdinalIgnoreCase))
                    continue;
                if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    response.ContentType = header.Value;
                else
                    response.AddHeader(header.Key, header.Value);
            }

            var data = this.output.ToArray();
            response.KeepAlive = false;
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.Close();
        }
    }
}
