/*
 * Fetches one URL with a GET request inside a coroutine; the caller must drive load(), for example
 * through StartCoroutine, and once the request finishes each LoadComplete subscriber gets this
 * loader plus the response text, error and raw bytes.
 */
using System.Collections;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace SelbeRio.Interface.DRM.Helpers
{
    /// <summary>
    /// Loads a URL in a coroutine and reports the answer through LoadComplete.
    /// </summary>
    public class HTTPLoader
    {
        public class HTTPResult
        {
            public string content;
            public string error;
            public byte[] data;

            public HTTPResult(string content, string error, byte[] data)
            {
                this.content = content;
                this.error = error;
                this.data = data;
            }
        }

        public event UnityAction<HTTPLoader, HTTPResult> LoadComplete;

        private readonly string url;

        public HTTPLoader(string url)
        {
            this.url = url;
        }

        public IEnumerator load()
        {
            UnityWebRequest request = UnityWebRequest.Get(url);
            yield return request.SendWebRequest();
            if (LoadComplete != null)
            {
                // The result is built whether or not the request failed; error is null on success,
                // so listeners should check it before using content.
                LoadComplete(this, new HTTPResult(request.downloadHandler.text, request.error, request.downloadHandler.data));
            }
        }
    }
}
