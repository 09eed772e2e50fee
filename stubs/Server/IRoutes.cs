// Backend stand-in: a service area's routes.
namespace RenraRix.Server
{
    /// <summary>
    /// A service area's routes; every implementation in this assembly is added to the route table
    /// at start.
    /// </summary>
    public interface IRoutes
    {
        void Add(RouteTable routes);
    }
}
