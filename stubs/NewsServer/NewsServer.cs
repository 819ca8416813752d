// Replacement for the game's news web server (not the real server): answers
// GET /aww/web/news/list.php?lang=JA|EN with the NewsInfo JSON held for that language in its data
// folder (news_JA.json, news_EN.json). Usage: NewsServer PORT [DATA_FOLDER]
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace NewsServer
{
    public sealed class Server : IDisposable
    {
        public const string NewsPath = "/aww/web/news/list.php";

        readonly HttpListener listener = new HttpListener();
        readonly string dataFolder;

        public Server(int port, string dataFolder)
        {
            this.dataFolder = dataFolder;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static string DefaultDataFolder { get { return Path.Combine(AppContext.BaseDirectory, "data"); } }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string lang = request.QueryString["lang"];
            string file = lang == "JA" || lang == "EN" ? Path.Combine(dataFolder, "news_" + lang + ".json") : null;
            int status = 200;
            string body;
            if (request.HttpMethod != "GET" || request.Url.AbsolutePath != NewsPath) { status = 404; body = "not found"; }
            else if (file == null || !File.Exists(file)) { status = 400; body = "unknown lang"; }
            else body = File.ReadAllText(file);
            Console.WriteLine("[NewsServer] " + request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + status);
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = status == 200 ? "application/json; charset=utf-8" : "text/plain";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose() { listener.Close(); }

        public static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: NewsServer PORT [DATA_FOLDER]");
                return 2;
            }
            using (new Server(port, args.Length > 1 ? args[1] : DefaultDataFolder))
            {
                Console.WriteLine("[NewsServer] listening on http://127.0.0.1:" + port + NewsPath);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
