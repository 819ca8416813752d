// Stand-in for Unity: UnityWebRequest does a real HTTP GET. UNITY_WEB_BASE_URL, when set, replaces
// the request's scheme and host, so the news request reaches the news server replacement.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal string body = "";
        public string text { get { return body; } }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string url;
        public DownloadHandler downloadHandler = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }
        public bool isDone { get; private set; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }

        /// <summary>The address the request goes to, after UNITY_WEB_BASE_URL.</summary>
        public static string Resolve(string uri)
        {
            string baseUrl = Environment.GetEnvironmentVariable("UNITY_WEB_BASE_URL");
            if (string.IsNullOrEmpty(baseUrl)) return uri;
            Uri u = new Uri(uri);
            return baseUrl.TrimEnd('/') + u.PathAndQuery;
        }

        // The request runs on a worker; the coroutine that yields it resumes once it has ended.
        public AsyncOperation Send()
        {
            Task task = Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await client.GetAsync(Resolve(url)))
                    {
                        responseCode = (long)response.StatusCode;
                        downloadHandler.body = await response.Content.ReadAsStringAsync();
                        if (isHttpError) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e.InnerException?.Message ?? e.Message;
                }
                isDone = true;
            });
            return new AsyncOperation { doneCheck = () => task.Wait(TimeSpan.FromSeconds(15)) || isDone };
        }

        public void Dispose() { }
    }
}
