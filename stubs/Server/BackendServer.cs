// Backend stand-in: the ASP.NET Core server that dispatches the route table against the store.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace RenraRix.Server
{
    public sealed class BackendServer : IDisposable
    {
        readonly WebApplication app;

        BackendServer(WebApplication app, Store store, string url)
        {
            this.app = app;
            Store = store;
            Url = url;
        }

        /// <summary>
        /// Base address with a trailing slash, e.g. "http://127.0.0.1:5080/".
        /// </summary>
        public string Url { get; }

        public Store Store { get; }

        /// <summary>
        /// Starts on 127.0.0.1 at the port (0: a free one) with the store loaded from seed.json.
        /// </summary>
        public static BackendServer Start(int port)
        {
            var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            var app = builder.Build();
            foreach (var route in RouteTable.Discover().Routes)
            {
                var handler = route.Handler;
                app.MapMethods("/" + route.Path, new[] { route.Method }, context => Answer(context, store, handler));
            }
            app.MapFallback(context =>
            {
                Console.WriteLine("[server] no route: " + context.Request.Method + " " + context.Request.Path);
                context.Response.StatusCode = StatusCodes.Status404NotFound;
                return Task.CompletedTask;
            });
            app.StartAsync().GetAwaiter().GetResult();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return new BackendServer(app, store, address.TrimEnd('/') + "/");
        }

        static async Task Answer(HttpContext context, Store store, RouteHandler handler)
        {
            string text;
            byte[] content = null;
            IFormCollection form = null;
            if (context.Request.HasFormContentType)
            {
                // A form post (a photo upload) carries its JSON input in the "Data" field; a form
                // without one (the outside OAuth and card APIs) is read as an object of its fields.
                form = await context.Request.ReadFormAsync();
                text = form.ContainsKey("Data") ? form["Data"].ToString() : null;
            }
            else
            {
                using (var bytes = new MemoryStream())
                using (var reader = new StreamReader(bytes))
                {
                    await context.Request.Body.CopyToAsync(bytes);
                    content = bytes.ToArray();
                    bytes.Position = 0;
                    text = await reader.ReadToEndAsync();
                }
            }
            JsonNode body = null;
            try
            {
                body = form != null && text == null ? Form(form) : string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text);
            }
            catch (System.Text.Json.JsonException)
            {
                // Some calls post plain text; their input travels in the path.
            }
            string reply;
            byte[] file = null;
            string contentType = "application/json";
            try
            {
                lock (store)
                {
                    var request = new RouteRequest(body, context.Request.RouteValues, context.Request.Query, store, context.Request.Headers, context.Request.Scheme + "://" + context.Request.Host + "/", form?.Files, content);
                    var result = handler(request);
                    context.Response.StatusCode = request.StatusCode;
                    reply = result == null ? "null" : result.ToJsonString();
                    // A page route (path ending in .html) answers its text as the page itself.
                    if (context.Request.Path.Value.EndsWith(".html", StringComparison.OrdinalIgnoreCase) && result is JsonValue page)
                    {
                        reply = page.GetValue<string>();
                        contentType = "text/html";
                    }
                    // A stored file (an attempt's photo or video) answers its bytes.
                    if (request.ContentType != null && result is JsonValue data)
                    {
                        file = Convert.FromBase64String(data.GetValue<string>());
                        contentType = request.ContentType;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[server] " + context.Request.Path + ": " + ex.Message);
                context.Response.StatusCode = StatusCodes.Status500InternalServerError;
                return;
            }
            context.Response.ContentType = contentType;
            if (file != null)
            {
                await context.Response.Body.WriteAsync(file);
                return;
            }
            await context.Response.WriteAsync(reply);
        }

        /// <summary>
        /// A form post (the outside OAuth token APIs take one) as an object of its fields.
        /// </summary>
        static JsonObject Form(IFormCollection fields)
        {
            var form = new JsonObject();
            foreach (var field in fields)
            {
                form[field.Key] = field.Value.ToString();
            }
            return form;
        }

        /// <summary>
        /// Blocks until the process is asked to stop (Ctrl+C, SIGTERM).
        /// </summary>
        public void WaitForShutdown()
        {
            app.WaitForShutdown();
        }

        public void Dispose()
        {
            app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)app).Dispose();
        }
    }
}
