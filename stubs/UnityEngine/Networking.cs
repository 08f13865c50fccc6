// Stand-in for the Unity engine (UnityEngine.Networking.UnityWebRequest): HTTP requests over HttpClient.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal void Finish() => isDone = true;
    }

    public class UnityWebRequest
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }
        static readonly HttpClient client = new HttpClient();
        public string url, method;
        public UploadHandler uploadHandler;
        public Result result { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url, string method, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Post(string url, string postData, string contentType) =>
            new UnityWebRequest(url, "POST", new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData)) { contentType = contentType });

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            result = Result.InProgress;
            // The request runs on a thread-pool task and marks the operation done from that
            // thread. Unity completes requests on the main thread. The response body and status
            // code are not kept, unlike Unity's downloadHandler and responseCode.
            Task.Run(async () =>
            {
                try
                {
                    var m = new HttpRequestMessage(new HttpMethod(method), url);
                    if (uploadHandler != null)
                    {
                        m.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                        if (uploadHandler.contentType != null) m.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                    }
                    using HttpResponseMessage r = await client.SendAsync(m);
                    int code = (int)r.StatusCode;
                    if (code >= 400) { error = "HTTP/1.1 " + code + " " + r.ReasonPhrase; result = Result.ProtocolError; }
                    else result = Result.Success;
                }
                catch (Exception e)
                {
                    error = e.Message;
                    result = Result.ConnectionError;
                }
                op.Finish();
            });
            return op;
        }
    }
}
