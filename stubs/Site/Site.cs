// Stand-in for the program's data hosts and site: one HttpListener on loopback serves the
// address list, the site's status, its update file and its points API, from site.json.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;

namespace Site
{
    public static class StandInSite
    {
        public static void Main(String[] args)
        {
            Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/");
            Thread.Sleep(Timeout.Infinite);
        }

        // Starts serving on prefix and returns at once; stopping the listener ends it.
        public static HttpListener Start(String prefix)
        {
            JObject site = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "site.json")));
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Stand-in site listening on " + prefix);

            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await listener.GetContextAsync();
                    }
                    catch (Exception) when (!listener.IsListening)
                    {
                        return;
                    }
                    Answer(site, context);
                }
            });
            return listener;
        }

        private static void Answer(JObject site, HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            String path = request.Url.AbsolutePath;
            byte[] body = null;

            if (request.HttpMethod == "GET" && path == new Uri(ba.bq.aK()).AbsolutePath)
            {
                body = Json(new JObject { [ba.bq.aN()] = site["addresses"] });
            }
            else if (request.HttpMethod == "GET" && path == "/")
            {
                body = Json(new JObject
                {
                    ["connection"] = true,
                    ["text"] = site["text"],
                    ["version"] = site["version"],
                    ["dlfile"] = site["dlfile"],
                    [ba.bq.h()] = site["dlname"]
                });
            }
            else if (request.HttpMethod == "GET" && path == (String)site["dlfile"])
            {
                body = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, path.TrimStart('/')));
            }
            else if (request.HttpMethod == "POST" && path == ba.bq.ar())
            {
                body = Json(Points(site, request));
            }

            context.Response.StatusCode = body == null ? 404 : 200;
            if (body != null)
            {
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            context.Response.Close();
        }

        private static JObject Points(JObject site, HttpListenerRequest request)
        {
            String form;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                form = reader.ReadToEnd();
            }

            String login = HttpUtility.ParseQueryString(form)[ba.bq.aS()] ?? "";

            JToken account = login == "" ? null : site["logins"][login];
            if (account == null)
            {
                return new JObject { ["status"] = "error", [ba.bq.aY()] = "Unknown login: " + login };
            }
            return new JObject { ["status"] = ba.bq.at(), ["result"] = account["points"], [ba.bq.aW()] = account["pending"] };
        }

        private static byte[] Json(JObject json)
        {
            return Encoding.UTF8.GetBytes(json.ToString());
        }
    }
}
