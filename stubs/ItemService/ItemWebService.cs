// Stand-in for the host platform's item web service (REST over HTTPS): login, items by id and by path, children,
// search, create, update and delete over the in-memory databases. Listens on the loopback addresses of the host
// name it is given, with a self-signed certificate made at start for this run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Mono.Security.Interface;
using Newtonsoft.Json;
using Sitecore;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Globalization;
using Sitecore.Services.Core.Model;

namespace Stubs.ItemService
{
    /// <summary>
    /// Serves https://{host}/sitecore/api/ssc/... on a thread of its own, one request per connection; every item
    /// call needs the cookie that a login with the accepted user and password hands out.
    /// </summary>
    public sealed class ItemWebService : IDisposable
    {
        private const string ApiPath = "/sitecore/api/ssc/";

        private const string AuthCookie = ".AspNet.Cookies";

        private readonly List<TcpListener> listeners = new List<TcpListener>();

        private readonly HashSet<string> tokens = new HashSet<string>();

        private readonly string userName;

        private readonly string password;

        /// <param name="host">host:port, as the endpoint item's Host field holds it.</param>
        /// <param name="userName">The account the service accepts, domain\name.</param>
        /// <param name="password">Its password.</param>
        public ItemWebService(string host, string userName, string password)
        {
            this.userName = userName;
            this.password = password;
            var hostName = host.Split(':')[0];
            this.Certificate = CreateCertificate(hostName);
            foreach (var address in Dns.GetHostAddresses(hostName).Where(IPAddress.IsLoopback))
            {
                var listener = new TcpListener(address, int.Parse(host.Split(':')[1], CultureInfo.InvariantCulture));
                listener.Start();
                this.listeners.Add(listener);
                new Thread(() => this.Serve(listener)) { IsBackground = true }.Start();
            }

            if (this.listeners.Count == 0)
                throw new ArgumentException("The host does not name this machine: " + host, "host");
        }

        /// <summary>
        /// The certificate made for this run.
        /// </summary>
        public X509Certificate2 Certificate { get; private set; }

        /// <summary>
        /// Makes this process trust the run's certificate, as a host machine trusts its own server: a validation
        /// callback accepts it besides what the system trusts. Mono's HttpClient asks that callback only when its
        /// TLS settings say so.
        /// </summary>
        public void TrustCertificate()
        {
            var hash = this.Certificate.GetCertHashString();
            MonoTlsSettings.DefaultSettings.UseServicePointManagerCallback = true;
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => errors == SslPolicyErrors.None || certificate.GetCertHashString() == hash;
        }

        public void Dispose()
        {
            foreach (var listener in this.listeners)
                listener.Stop();
        }

        private static X509Certificate2 CreateCertificate(string hostName)
        {
            var key = new RSACryptoServiceProvider(2048);
            var builder = new Mono.Security.X509.X509CertificateBuilder(3)
            {
                SerialNumber = Guid.NewGuid().ToByteArray(),
                IssuerName = "CN=" + hostName,
                SubjectName = "CN=" + hostName,
                NotBefore = DateTime.UtcNow.AddDays(-1),
                NotAfter = DateTime.UtcNow.AddDays(1),
                SubjectPublicKey = key,
                Hash = "SHA256",
            };
            builder.SerialNumber[0] &= 0x7F;
            var pkcs12 = new Mono.Security.X509.PKCS12 { Password = "run" };
            pkcs12.AddCertificate(new Mono.Security.X509.X509Certificate(builder.Sign(key)));
            pkcs12.AddPkcs8ShroudedKeyBag(key);
            return new X509Certificate2(pkcs12.GetBytes(), "run");
        }

        private void Serve(TcpListener listener)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    // Stopped.
                    return;
                }

                using (client)
                using (var stream = new SslStream(client.GetStream()))
                {
                    try
                    {
                        stream.AuthenticateAsServer(this.Certificate, false, SslProtocols.Tls12, false);
                        this.Answer(stream);
                    }
                    catch (Exception exception) when (exception is IOException || exception is AuthenticationException)
                    {
                        // The client went away or refused the certificate.
                    }
                }
            }
        }

        /// <summary>
        /// Reads one request (request line, headers, Content-Length body) and writes its answer.
        /// </summary>
        private void Answer(Stream stream)
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n", StringComparison.Ordinal))
            {
                var next = stream.ReadByte();
                if (next < 0)
                    return;
                head.Append((char)next);
            }

            var lines = head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            var headers = lines.Skip(1).Select(l => l.Split(new[] { ':' }, 2)).ToDictionary(h => h[0].Trim(), h => h[1].Trim(), StringComparer.OrdinalIgnoreCase);
            string length;
            var body = new byte[headers.TryGetValue("Content-Length", out length) ? int.Parse(length, CultureInfo.InvariantCulture) : 0];
            for (var read = 0; read < body.Length;)
                read += stream.Read(body, read, body.Length - read);

            var requestLine = lines[0].Split(' ');
            string cookie;
            headers.TryGetValue("Cookie", out cookie);
            int status;
            string setCookie = null;
            object result;
            try
            {
                result = this.Handle(requestLine[0], requestLine[1], cookie, Encoding.UTF8.GetString(body), out status, ref setCookie);
            }
            catch (Exception exception)
            {
                status = 500;
                result = exception.Message;
            }

            var content = result == null ? new byte[0] : Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(result));
            var response = new StringBuilder();
            response.Append("HTTP/1.1 " + status + " " + System.Web.HttpWorkerRequest.GetStatusDescription(status) + "\r\n");
            response.Append("Content-Type: application/json; charset=utf-8\r\nConnection: close\r\n");
            if (setCookie != null)
                response.Append("Set-Cookie: " + AuthCookie + "=" + setCookie + "; path=/\r\n");
            response.Append("Content-Length: " + content.Length + "\r\n\r\n");
            var bytes = Encoding.ASCII.GetBytes(response.ToString());
            stream.Write(bytes, 0, bytes.Length);
            stream.Write(content, 0, content.Length);
            stream.Flush();
        }

        /// <summary>
        /// Routes one call: auth/login, then item/{id}, item/{id}/children, item/?path=, item/search, and POST to
        /// item/{parent path}, PATCH and DELETE on item/{id}. Returns what is sent as JSON.
        /// </summary>
        private object Handle(string method, string target, string cookie, string body, out int status, ref string setCookie)
        {
            var path = target.Split('?')[0];
            var query = (target.Contains('?') ? target.Substring(target.IndexOf('?') + 1) : string.Empty)
                .Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(new[] { '=' }, 2))
                .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => p.Length > 1 ? Uri.UnescapeDataString(p[1]) : string.Empty, StringComparer.OrdinalIgnoreCase);
            status = 200;
            if (method == "POST" && path == ApiPath + "auth/login")
            {
                var login = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                if (!string.Equals(login["domain"] + "\\" + login["username"], this.userName, StringComparison.OrdinalIgnoreCase) || login["password"] != this.password)
                {
                    status = 403;
                    return null;
                }

                setCookie = Guid.NewGuid().ToString("N");
                lock (this.tokens)
                    this.tokens.Add(setCookie);
                return null;
            }

            if (!path.StartsWith(ApiPath + "item", StringComparison.Ordinal))
            {
                status = 404;
                return null;
            }

            lock (this.tokens)
            {
                if (cookie == null || !this.tokens.Any(t => cookie.Contains(AuthCookie + "=" + t)))
                {
                    status = 401;
                    return null;
                }
            }

            string value;
            var database = Database.GetDatabase(query.TryGetValue("database", out value) && value.Length > 0 ? value : "master");
            var language = query.TryGetValue("language", out value) && value.Length > 0 ? Language.Parse(value) : Context.Language;
            var rest = Uri.UnescapeDataString(path.Substring((ApiPath + "item").Length).TrimStart('/'));
            if (method == "GET" && rest == "search")
                return Search(database, language, query);
            if (method == "POST")
                return Create(database, language, rest, JsonConvert.DeserializeObject<ItemModel>(body), out status);
            var id = rest.Split('/')[0];
            var item = ID.IsID(id) ? database.GetItem(new ID(id), language) : rest.Length == 0 && query.TryGetValue("path", out value) ? database.GetItem(value, language) : null;
            if (item == null || (rest != id && rest != id + "/children"))
            {
                status = 404;
                return null;
            }

            switch (method)
            {
                case "GET":
                    return rest == id ? ToModel(item, null) : (object)item.Children.Select(c => ToModel(c, null)).ToList();
                case "PATCH":
                    foreach (var field in JsonConvert.DeserializeObject<ItemModel>(body).Where(f => f.Key != "ItemID"))
                        item[field.Key] = Convert.ToString(field.Value, CultureInfo.InvariantCulture);
                    status = 204;
                    return null;
                case "DELETE":
                    database.RemoveItem(item.Data);
                    status = 204;
                    return null;
                default:
                    status = 405;
                    return null;
            }
        }

        /// <summary>
        /// Items whose name is the term, a page of them, with the fields asked for (all when none are named).
        /// </summary>
        private static object Search(Database database, Language language, IDictionary<string, string> query)
        {
            string fields;
            var matches = Descendants(database.GetItem(Database.RootID, language)).Where(i => string.Equals(i.Name, query["term"], StringComparison.OrdinalIgnoreCase)).ToList();
            var pageSize = int.Parse(query["pageSize"], CultureInfo.InvariantCulture);
            var page = matches.Skip(int.Parse(query["page"], CultureInfo.InvariantCulture) * pageSize).Take(pageSize);
            var names = query.TryGetValue("fields", out fields) && fields.Length > 0 ? fields.Split(',') : null;
            return new Dictionary<string, object> { { "TotalCount", matches.Count }, { "Results", page.Select(i => ToModel(i, names)).ToList() } };
        }

        /// <summary>
        /// Creates the item under the parent path: ItemName and TemplateID (braces or none) name it, every other
        /// key is a field.
        /// </summary>
        private static object Create(Database database, Language language, string parentPath, ItemModel model, out int status)
        {
            var parent = database.GetItem(parentPath, language);
            status = parent == null ? 404 : 201;
            if (parent == null)
                return null;
            var item = new Item(database.AddItem(parent.Data, (string)model["ItemName"], new ID((string)model["TemplateID"]), null), language, database);
            foreach (var field in model.Where(f => f.Key != "ItemName" && f.Key != "TemplateID"))
                item[field.Key] = Convert.ToString(field.Value, CultureInfo.InvariantCulture);
            return null;
        }

        private static IEnumerable<Item> Descendants(Item item)
        {
            return item.Children.SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        /// <summary>
        /// The item as a flat object of strings: ItemID, ItemName, ItemPath, TemplateID, DisplayName and every
        /// field under its own name; only the named ones when names are given.
        /// </summary>
        internal static ItemModel ToModel(Item item, string[] names)
        {
            var model = new ItemModel
            {
                { "ItemID", item.ID.ToGuid().ToString("D") },
                { "ItemName", item.Name },
                { "ItemPath", item.FullPath },
                { "TemplateID", item.TemplateID.ToGuid().ToString("D") },
                { "DisplayName", item.DisplayName },
            };
            foreach (var name in item.FieldNames)
                model[name] = item[name];
            if (names == null)
                return model;
            var selected = new ItemModel();
            foreach (var field in model.Where(f => names.Contains(f.Key, StringComparer.OrdinalIgnoreCase)))
                selected.Add(field.Key, field.Value);
            return selected;
        }
    }
}
