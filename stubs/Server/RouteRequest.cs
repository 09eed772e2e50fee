// Backend stand-in: what a handler gets: the posted JSON, the path and query values, the store.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace RenraRix.Server
{
    public class RouteRequest
    {
        readonly RouteValueDictionary values;
        readonly IQueryCollection query;
        readonly IHeaderDictionary headers;

        public RouteRequest(JsonNode body, RouteValueDictionary values, IQueryCollection query, Store store, IHeaderDictionary headers = null, string baseUrl = null, IFormFileCollection files = null, byte[] content = null)
        {
            Body = body;
            Content = content;
            BaseUrl = baseUrl;
            Files = files;
            this.values = values;
            this.query = query;
            this.headers = headers;
            Store = store;
        }

        /// <summary>
        /// The posted JSON, or null when the body is empty or not JSON.
        /// </summary>
        public JsonNode Body { get; }

        public Store Store { get; }

        /// <summary>
        /// The bytes of a body that is not a form (a file put at an upload address), or null.
        /// </summary>
        public byte[] Content { get; }

        /// <summary>
        /// The files of a form post (a photo upload), or null.
        /// </summary>
        public IFormFileCollection Files { get; }

        /// <summary>
        /// The reply's HTTP status (an outside API's error reply sets it); 200 unless set.
        /// </summary>
        public int StatusCode { get; set; } = 200;

        /// <summary>
        /// The content type of a stored file the handler answers (its bytes in base64); null for JSON.
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// This server's address as the client reached it, with a trailing slash, e.g.
        /// "http://127.0.0.1:5080/" (for replies that hand the client its service addresses).
        /// </summary>
        public string BaseUrl { get; }

        /// <summary>
        /// The object inside the client's input wrapper, e.g. Input("MakePaymentDetail").
        /// </summary>
        public JsonObject Input(string wrapper)
        {
            return (Body as JsonObject)?[wrapper] as JsonObject;
        }

        /// <summary>
        /// A path value of the route template ({name}) or a query value.
        /// </summary>
        public string Value(string name)
        {
            if (values.TryGetValue(name, out var value) && value != null)
            {
                return value.ToString();
            }
            return query.TryGetValue(name, out var fromQuery) ? fromQuery.ToString() : null;
        }

        /// <summary>
        /// A request header's value, or null.
        /// </summary>
        public string Header(string name)
        {
            return headers != null && headers.TryGetValue(name, out var value) ? value.ToString() : null;
        }
    }
}
