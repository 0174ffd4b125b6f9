// Stand-in for Unity's UnityWebRequest: GET requests handed on to HttpClient, which honours the http_proxy
// environment variable. SendWebRequest's AsyncOperation is done when the answer has arrived.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly string url;
        private Task<Tuple<byte[], string>> answer;

        private UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s);
        }

        public DownloadHandler downloadHandler => new DownloadHandler(answer.Result.Item1);

        /// <summary>
        /// Reading error or downloadHandler waits for the fetch to finish, while Unity's properties
        /// return at once.
        /// </summary>
        public string error => answer.Result.Item2;

        public AsyncOperation SendWebRequest()
        {
            var operation = new AsyncOperation();
            answer = Fetch();
            answer.ContinueWith(t => operation.isDone = true);
            return operation;
        }

        private async Task<Tuple<byte[], string>> Fetch()
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    string error = response.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    return Tuple.Create(body, error);
                }
            }
            catch (Exception e)
            {
                // A failed connection gives the exception's own message as error, not the error
                // text Unity would report.
                return Tuple.Create(new byte[0], e.Message);
            }
        }
    }

    public class DownloadHandler
    {
        internal DownloadHandler(byte[] data)
        {
            this.data = data;
        }

        public byte[] data { get; }

        public string text => Encoding.UTF8.GetString(data);
    }
}
