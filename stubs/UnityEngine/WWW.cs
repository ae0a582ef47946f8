// Stand-in for the Unity engine (UnityEngine): WWW, a real HTTP GET through HttpClient (honouring http_proxy). Not the real engine.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        readonly string address;
        readonly Task task;
        byte[] body = new byte[0];
        string failure;

        // Requests not yet ended.
        internal static int inFlight;

        public WWW(string url)
        {
            address = url;
            System.Threading.Interlocked.Increment(ref inFlight);
            task = Task.Run(() => Fetch());
        }

        async Task Fetch()
        {
            try
            {
                HttpClientHandler handler = new HttpClientHandler();
                string proxy = Environment.GetEnvironmentVariable("http_proxy");
                if (!string.IsNullOrEmpty(proxy))
                {
                    handler.Proxy = new WebProxy(proxy);
                    handler.UseProxy = true;
                }
                using (HttpClient client = new HttpClient(handler))
                {
                    client.Timeout = Timeout;
                    using (HttpResponseMessage response = await client.GetAsync(address).ConfigureAwait(false))
                    {
                        body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (!response.IsSuccessStatusCode)
                        {
                            failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref inFlight);
            }
        }

        public bool isDone
        {
            get { return task.IsCompleted; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        // Blocks the frame loop until the request ends (it times out after 10 s).
        internal void WaitUntilDone()
        {
            task.Wait();
        }

        public string error
        {
            get { return isDone ? failure : null; }
        }

        public string text
        {
            get { return isDone ? Encoding.UTF8.GetString(body) : ""; }
        }

        /// <summary>
        /// Does nothing in this stub, so a running request goes on to its end, unlike Unity's WWW,
        /// which aborts it.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
