// Replacement of the HTTP.Request client script (third-party, see README): an asynchronous HTTP
// request with headers over HttpClient; isDone turns true when the response (or a failure) is in.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace HTTP
{
    public class Request
    {
        // Each request on a connection of its own, as WWW's.
        static readonly HttpClient client = new HttpClient { DefaultRequestHeaders = { ConnectionClose = true } };

        readonly HttpRequestMessage message;
        volatile bool done;

        public Request(string method, string uri)
        {
            message = new HttpRequestMessage(new HttpMethod(method.ToUpperInvariant()), uri);
        }

        public bool isDone { get { return done; } }

        /// <summary>The answer; null until done, and when no answer came.</summary>
        public Response response { get; private set; }

        public void AddHeader(string name, string value) { message.Headers.TryAddWithoutValidation(name, value); }

        public void Send()
        {
            Task.Run(async () =>
            {
                try
                {
                    using (var answer = await client.SendAsync(message))
                        response = new Response(answer.ReasonPhrase, await answer.Content.ReadAsByteArrayAsync());
                }
                catch (HttpRequestException) { }
                catch (TaskCanceledException) { }
                finally { done = true; }
            });
        }
    }

    public class Response
    {
        public Response(string message, byte[] bytes) { this.message = message; this.bytes = bytes; }

        /// <summary>The status text, "OK" for 200.</summary>
        public string message { get; private set; }
        public byte[] bytes { get; private set; }
    }
}
