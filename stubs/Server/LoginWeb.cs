// Part of the server stand-in: the login and data web server (plain HTTP on localhost). POST answers the
// form that the client's TwilightSparkle posts (commfunction login / removesession); GET serves
// data/<file> and cutiemarks/<file> from the data folder.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace Server
{
    sealed class LoginWeb
    {
        readonly StandIn server;
        readonly HttpListener listener = new HttpListener();
        Thread loop;

        public LoginWeb(StandIn server)
        {
            this.server = server;
        }

        public void Start(int port)
        {
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            loop = new Thread(Loop) { IsBackground = true, Name = "stand-in web" };
            loop.Start();
        }

        public void Stop()
        {
            try { listener.Close(); } catch (Exception) { }
        }

        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Handle(context); }
                catch (Exception e) { server.Log("web: " + e.Message); }
                finally { context.Response.Close(); }
            }
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/');
            if (request.HttpMethod == "POST")
            {
                string body;
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                Text(context, 200, Post(HttpUtility.ParseQueryString(body)));
                return;
            }
            int slash = path.IndexOf('/');
            string folder = slash < 0 ? string.Empty : path.Substring(0, slash);
            string file = slash < 0 ? string.Empty : path.Substring(slash + 1);
            string full = Path.Combine(server.DataDirectory, folder, file);
            // Only a plain file name inside data/ or cutiemarks/.
            if ((folder == "data" || folder == "cutiemarks") && file.Length > 0 && Path.GetFileName(file) == file && File.Exists(full))
            {
                byte[] bytes = File.ReadAllBytes(full);
                context.Response.StatusCode = 200;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                server.Log("web: GET /" + path + " (" + bytes.Length + " bytes)");
                return;
            }
            server.Log("web: " + request.HttpMethod + " /" + path + ": not found");
            Text(context, 404, "not found");
        }

        /// <summary>The answer to a posted form, in the format TwilightSparkle.WebAuth parses.</summary>
        string Post(NameValueCollection form)
        {
            string function = form["commfunction"];
            string user = form["username"] ?? string.Empty;
            if (function == "login")
            {
                Account account = server.FindAccount(user);
                string hash = (form["passhash"] ?? string.Empty).ToLowerInvariant();
                if (account == null || account.PassHash != hash)
                {
                    server.Log("web: login of '" + user + "' refused");
                    return "authresponse:\nfalse\nwrong user name or password";
                }
                string session = Guid.NewGuid().ToString("N");
                lock (server.Sessions) server.Sessions[session] = account;
                server.Log("web: '" + account.Name + "' logged in (version " + form["version"] + ")");
                return "authresponse:\ntrue\n" + session + "\n" + account.Access + "\nLocal stand-in;localhost;" + server.GamePort;
            }
            if (function == "removesession")
            {
                string session = form["session"] ?? string.Empty;
                lock (server.Sessions) server.Sessions.Remove(session);
                server.Log("web: session of '" + user + "' removed");
                return "removed";
            }
            server.Log("web: unknown commfunction '" + function + "'");
            return "failed: unknown commfunction";
        }

        static void Text(HttpListenerContext context, int status, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
