// Stand-in for Prism's Prism.Navigation.NavigationMode: how a page was reached.
namespace Prism.Navigation
{
    public enum NavigationMode
    {
        Back,
        New
    }
}
