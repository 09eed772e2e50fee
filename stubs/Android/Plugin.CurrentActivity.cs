// Compile stand-in for Plugin.CurrentActivity's Android members that 002's MainActivity calls: it does nothing and is not Android.
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

        class CurrentActivityImplementation : ICurrentActivity
        {
            public void Init(Activity activity, Bundle bundle) { }
        }
    }
}
