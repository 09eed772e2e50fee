// Compile stand-in for the Android.App members of Mono.Android that 002 calls: it does nothing and is not Android.
using System;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public enum NotificationImportance
    {
        High = 4
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { }
    }

    public class Application
    {
        /// <summary>
        /// This stub always returns null, whereas Android's Application.Context gives the running
        /// application's context.
        /// </summary>
        public static Context Context => null;
    }

    public class Activity : Context
    {
        public View CurrentFocus { get; }
        public Window Window { get; }
        public Intent Intent { get; }
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
    }

    public class ActionBar : Java.Lang.Object
    {
    }

    public abstract class Service : Context
    {
    }

    public class AppOpsManager : Java.Lang.Object
    {
    }

    public class Notification : Java.Lang.Object
    {
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
    }

    public sealed class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { }
    }

    public class NotificationManager : Java.Lang.Object
    {
        /// <summary>
        /// Returns null here, so chained calls such as CreateNotificationChannel would throw,
        /// whereas Android returns the context's notification manager.
        /// </summary>
        public static NotificationManager FromContext(Context context) => null;
        public void CreateNotificationChannel(NotificationChannel channel) { }
        public void Notify(int id, Notification notification) { }
    }

    public class TaskStackBuilder : Java.Lang.Object
    {
        public static TaskStackBuilder Create(Context context) => null;
        public TaskStackBuilder AddParentStack(Java.Lang.Class sourceActivityClass) => this;
        public TaskStackBuilder AddNextIntent(Intent nextIntent) => this;
        public PendingIntent GetPendingIntent(int requestCode, PendingIntentFlags flags) => null;
    }
}
