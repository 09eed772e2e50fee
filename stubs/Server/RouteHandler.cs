// Backend stand-in: one route's handler: the request (input, path values, store) in, the JSON reply out.
using System.Text.Json.Nodes;

namespace RenraRix.Server
{
    public delegate JsonNode RouteHandler(RouteRequest request);
}
