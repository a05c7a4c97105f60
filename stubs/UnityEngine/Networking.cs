// Stand-in for Unity: UnityWebRequest, fetching http and file URLs for real.
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class AsyncOperation
    {
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class DownloadHandler
    {
        internal byte[] data = Array.Empty<byte>();
        public string text => Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(data);
                return t;
            }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Requests here give up after 30 seconds. A UnityWebRequest has no timeout unless one is
        /// set.
        /// </summary>
        static readonly HttpClient client = new() { Timeout = TimeSpan.FromSeconds(30) };
        string url;
        public DownloadHandler downloadHandler = new();
        public bool isNetworkError, isHttpError;
        public string error;

        public static UnityWebRequest Get(string uri) => new() { url = uri };

        internal static UnityWebRequest Get(string uri, DownloadHandler handler) => new() { url = uri, downloadHandler = handler };

        // Fetches now; the operation it returns has finished.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile)
                {
                    downloadHandler.data = File.ReadAllBytes(uri.LocalPath);
                }
                else
                {
                    using var response = client.GetAsync(uri).Result;
                    downloadHandler.data = response.Content.ReadAsByteArrayAsync().Result;
                    if ((int)response.StatusCode >= 400)
                    {
                        isHttpError = true;
                        error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.GetBaseException().Message;
            }
            return new UnityWebRequestAsyncOperation();
        }

        public void Dispose()
        {
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => UnityWebRequest.Get(uri, new DownloadHandlerTexture());
    }
}
