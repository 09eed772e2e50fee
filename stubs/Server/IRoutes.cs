// Backend stand-in: a service area's routes; every implementation in this assembly is added to the
// route table at start.
namespace RenraRix.Server
{
    public interface IRoutes
    {
        void Add(RouteTable routes);
    }
}
