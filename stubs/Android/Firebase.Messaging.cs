// Compile stand-in for the Firebase.Messaging members that 002 calls: it receives no message and is not Android.
using System.Collections.Generic;

namespace Firebase.Messaging
{
    public class RemoteMessage : Java.Lang.Object
    {
        public IDictionary<string, string> Data { get; }
    }

    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnNewToken(string p0) { }
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }
}
