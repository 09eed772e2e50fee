// Compile stand-in for the AndroidX members that 002 calls (Core, CardView): it does nothing and is not Android.
using Android.App;
using Android.Content;
using Android.Widget;

namespace AndroidX.Core.App
{
    public class NotificationCompat : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder(Context context, string channelId) { }
            public Builder SetContentTitle(string title) => this;
            public Builder SetContentText(string text) => this;
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetContentIntent(PendingIntent intent) => this;
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetChannelId(string channelId) => this;
            /// <summary>
            /// Builds nothing and returns null, whereas AndroidX returns the built notification.
            /// </summary>
            public Notification Build() => null;
        }
    }

    public sealed class NotificationManagerCompat : Java.Lang.Object
    {
        /// <summary>
        /// Returns null, unlike AndroidX, which returns a manager for the context.
        /// </summary>
        public static NotificationManagerCompat From(Context context) => null;
        public bool AreNotificationsEnabled() => false;
    }
}

namespace AndroidX.Core.View
{
    public class ViewCompat : Java.Lang.Object
    {
        public static void SetElevation(Android.Views.View view, float elevation) { }
    }
}

namespace AndroidX.Core.Widget
{
    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context) : base(context) { }
    }
}

namespace AndroidX.CardView.Widget
{
    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context) { }
    }
}
