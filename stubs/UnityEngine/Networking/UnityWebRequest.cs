// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest: a real HTTP GET made with HttpClient in the background.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        /// <summary>The response body (also for an HTTP error status); null until the request is done.</summary>
        public byte[] data { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string url { get; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isDone { get; private set; }
        /// <summary>True when no answer came: connection failure, DNS, timeout. An HTTP error status is not one.</summary>
        public bool isNetworkError { get; private set; }
        /// <summary>True when the server answered with an HTTP status of 400 or more.</summary>
        public bool isHttpError { get; private set; }
        public string error { get; private set; }

        UnityWebRequestAsyncOperation _operation;

        UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        /// <summary>Releases the request with its download handler: the downloaded data is gone.</summary>
        public void Dispose()
        {
            downloadHandler.data = null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_operation == null)
            {
                _operation = new UnityWebRequestAsyncOperation(Task.Run(Fetch));
            }
            return _operation;
        }

        async Task Fetch()
        {
            try
            {
                using (HttpResponseMessage response = await Client.GetAsync(url).ConfigureAwait(false))
                {
                    downloadHandler.data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if ((int)response.StatusCode >= 400)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (TaskCanceledException)
            {
                isNetworkError = true;
                error = "Request timeout";
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
            isDone = true;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly Task _task;

        internal UnityWebRequestAsyncOperation(Task task)
        {
            _task = task;
        }

        // The request runs in the background from SendWebRequest on. Game time is not wall time (the frame
        // loop may run many frames in a millisecond), so the first poll waits for the answer (at most the
        // 10 s timeout): to the game the request ends within the frame it was polled, the same every run.
        public override bool isDone
        {
            get
            {
                _task.Wait();
                return true;
            }
        }
    }
}
