/*
 * Checks through Java reflection whether this app may post notifications. It finds
 * AppOpsManager.checkOpNoThrow and the OP_POST_NOTIFICATION field, then calls the method with that
 * op, the app's uid and its package name. A result of 0, which is AppOpsManager.MODE_ALLOWED,
 * means notifications are allowed. If any reflection step throws, the method returns true.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Java.Lang;
using Java.Lang.Reflect;

namespace RenraRix.Droid
{
    public class NotificationsUtils
    {
        private const string CHECK_OP_NO_THROW = "checkOpNoThrow";
        private const string OP_POST_NOTIFICATION = "OP_POST_NOTIFICATION";

        public static bool IsNotificationEnabled(Context context)
        {
            AppOpsManager _appOps = (AppOpsManager)context.GetSystemService("appops");
            ApplicationInfo appInfo = context.ApplicationInfo;
            string pkg = context.ApplicationContext.PackageName;
            int uid = appInfo.Uid;
            try {
                Class appOpsClazz = Class.ForName("android.app.AppOpsManager");
                // The lookup signature is checkOpNoThrow(int, int, String).
                Method checkOpNoThrowMethod = appOpsClazz.GetMethod(CHECK_OP_NO_THROW, Integer.Type, Integer.Type, new Java.Lang.String().Class);
                Field opPostNotificationValue = appOpsClazz.GetDeclaredField(OP_POST_NOTIFICATION);

                // The field is read as a static int, so the object passed to GetInt is not used.
                int value = opPostNotificationValue.GetInt(Integer.Type);
                return ((int)checkOpNoThrowMethod.Invoke(_appOps, value, uid, pkg) == 0);
            } catch (System.Exception e) {
            }
            // Reached only when reflection fails, in which case notifications are reported as
            // enabled.
            return true;
        }
    }
}
