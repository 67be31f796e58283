// Stand-in for UnityEngine.Networking.UnityWebRequest: reads file:// URLs and plain paths from disk; there is
// no network, so http(s) requests fail. The operation completes during the next frame (at EngineHost.Ticking),
// so a coroutine yielding it resumes a frame or two later.
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        public string url;
        public DownloadHandler downloadHandler = new DownloadHandler();
        // Null on success, as in Unity.
        public string error { get; private set; }

        public UnityWebRequest(string url) => this.url = url;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            int sentFrame = Time.frameCount;
            Action<float, float> tick = null;
            tick = (scaled, unscaled) =>
            {
                if (Time.frameCount == sentFrame)
                {
                    return;
                }
                EngineHost.Ticking -= tick;
                Load();
                op.Complete();
            };
            EngineHost.Ticking += tick;
            return op;
        }

        void Load()
        {
            string path = url ?? "";
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = new Uri(path).LocalPath;
            }
            else if (path.Contains("://"))
            {
                error = "Cannot resolve destination host";
                return;
            }
            if (File.Exists(path))
            {
                downloadHandler.data = File.ReadAllBytes(path);
            }
            else
            {
                error = "Cannot connect to destination host";
            }
        }

        public void Dispose()
        {
        }
    }
}
