/*
 * Receives Firebase Cloud Messaging events. New registration tokens are saved to
 * Settings.DeviceToken. Incoming data messages become local notifications only when a user name,
 * password and first name are all saved. The message's "alert" data value becomes the notification
 * text. Tapping the notification opens MainActivity through a task stack, and on Android 8.0 and
 * later a high-importance channel named after the app is created before posting.
 */
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using Firebase.Messaging;
using RenraRix;
using RenraRix.Common;
using RenraRix.Droid;
using RenraRix.Helpers;
using System;
using System.Collections.Generic;

namespace Mobile.Droid.Services
{
    [Service(Exported = true)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        const string TAG = "FirebaseMsgService";
        public string ContentTitle
        {
            get { return ServiceHelper.AppNameForMessage; }
        }

        public override void OnNewToken(string p0)
        {
            // When this check fails, the token is only logged and Settings.DeviceToken keeps its
            // earlier value.
            if (p0.IsNotNullAndEmpty())
            {
                Android.Util.Log.Info(TAG, "New Token : " + p0);
                Settings.DeviceToken = p0;
            }
            else
            {
                Android.Util.Log.Info(TAG, "Error:  New token not generate");
            }
        }

        public override void OnMessageReceived(RemoteMessage message)
        {
            try
            {
                Android.Util.Log.Info(TAG, "FCM Message Received!");
                // If any of the three saved values is missing, the message is dropped without a
                // notification.
                if (!string.IsNullOrEmpty(Settings.UserName)
                    && !string.IsNullOrEmpty(Settings.Password)
                    && !string.IsNullOrEmpty(Settings.FirstName))
                {
                    var dic = new Dictionary<string, string>();
                    foreach (var coll in message.Data)
                    {
                        dic.Add(coll.Key, coll.Value);
                    }

                    // A message without an "alert" key throws KeyNotFoundException here; the catch
                    // below hands it to ExceptionHelper, so nothing is shown.
                    SendNotification(dic["alert"]);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        protected void SendNotification(string messagebody)
        {
            try
            {
                var r = new Random();
                // A value from 0 to 9998 serves as both the PendingIntent request code and the
                // notification id. Separate messages therefore usually show as separate
                // notifications, but a repeated value replaces the earlier one.
                int pendingIntentId = r.Next(9999);

                // The channel id is the app name followed by " Channel".
                string chanel_id = $"{ContentTitle} Channel";

                var intent = new Intent(ApplicationContext, typeof(MainActivity));
                intent.PutExtra("NotificationData", "Notification");
                // The task stack adds MainActivity's declared parent activities, so Back from the
                // opened activity follows them.
                var stackBuilder = Android.App.TaskStackBuilder.Create(this);
                stackBuilder.AddParentStack(Java.Lang.Class.FromType(typeof(MainActivity)));
                stackBuilder.AddNextIntent(intent);
                var pendingIntent = stackBuilder.GetPendingIntent(pendingIntentId, PendingIntentFlags.UpdateCurrent);

                var notificationBuilder = new NotificationCompat.Builder(this, chanel_id)

                                    .SetContentTitle(ContentTitle)
                                    .SetContentText(messagebody)
                                    .SetAutoCancel(true)
                                    .SetContentIntent(pendingIntent)
                                    .SetSmallIcon(Resource.Mipmap.ic_launcher_round);

                var notificationManager = NotificationManager.FromContext(this);

                // Notification channels exist only from API 26, so older devices post without one.
                if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.O)
                {
                    NotificationChannel notificationChannel = new NotificationChannel(chanel_id, ContentTitle, NotificationImportance.High);
                    notificationManager.CreateNotificationChannel(notificationChannel);
                    notificationBuilder.SetChannelId(chanel_id);
                }

                notificationManager.Notify(pendingIntentId, notificationBuilder.Build());
            }
            catch (Exception e)
            {
            }
        }
    }
}
