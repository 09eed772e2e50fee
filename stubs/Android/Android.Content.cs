// Compile stand-in for the Android.Content members of Mono.Android that 002 calls: it does nothing and is not Android.
using System;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        NewTask = 268435456
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string ClipboardService = "clipboard";
        public const string InputMethodService = "input_method";
        public const string LocationService = "location";
        public Res.AssetManager Assets { get; }
        public Context ApplicationContext { get; }
        public PM.ApplicationInfo ApplicationInfo { get; }
        public string PackageName { get; }
        public Res.Resources Resources { get; }
        /// <summary>
        /// Returns null for every name, whereas Android returns the named system service, such as
        /// the clipboard or input method manager.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => null;
        public void StartActivity(Intent intent) { }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionInsert = "android.intent.action.INSERT";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ExtraText = "android.intent.extra.TEXT";
        public Intent() { }
        public Intent(string action) { }
        public Intent(Context packageContext, Type type) { }
        /// <summary>
        /// Gives null here, whereas Android builds a chooser intent that wraps the target.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title) => null;
        public Intent SetAction(string action) => this;
        public Intent SetType(string type) => this;
        public Intent SetData(Android.Net.Uri data) => this;
        public Intent AddFlags(ActivityFlags flags) => this;
        public Intent SetFlags(ActivityFlags flags) => this;
        public Intent PutExtra(string name, string value) => this;
        public Intent PutExtra(string name, long value) => this;
        public string GetStringExtra(string name) => null;
    }

    public class ClipData : Java.Lang.Object
    {
        public static ClipData NewPlainText(string label, string text) => null;
    }

    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip { get; set; }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public int Uid { get; set; }
    }
}

namespace Android.Content.Res
{
    public sealed class AssetManager : Java.Lang.Object
    {
    }

    public class Resources : Java.Lang.Object
    {
        public static Resources System => null;
        public Android.Util.DisplayMetrics DisplayMetrics { get; }
        public int GetIdentifier(string name, string defType, string defPackage) => 0;
    }

    public class ColorStateList : Java.Lang.Object
    {
        public static ColorStateList ValueOf(Android.Graphics.Color color) => null;
    }
}
