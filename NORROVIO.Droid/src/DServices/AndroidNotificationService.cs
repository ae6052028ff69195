/*
 * Schedules a local notification to appear after a delay and builds it when the delay runs out.
 * SendNotification packs the title, message, channel and optional action-button text into a
 * broadcast intent addressed to NotificationAlarmHandlerReceiver. It hands that intent to
 * AlarmManager as an exact wake-up alarm. When the alarm fires, the receiver reads the same extras
 * back and posts the notification, so the extra keys written on one side and read on the other
 * must stay identical.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;
using NORROVIO.DServices;
using NORROVIO.Services;

[assembly: Xamarin.Forms.Dependency(typeof(NORROVIO.Droid.DServices.AndroidNotificationService))]
namespace NORROVIO.Droid.DServices
{
    public class AndroidNotificationService : INotificationService
    {
        Context context = Application.Context;
        public bool SendNotification(string transactionId, string channelId, string notificationTitle, string notificationMessage, bool action, string actionText, int delay)
        {
            // The delay is given in minutes: 5 becomes 5 × 60 × 1000 = 300000 ms.
            int delayMilliSec = (delay * 60) * 1000;
            var intent = new Intent(context, typeof(NotificationAlarmHandlerReceiver));
            intent.PutExtra("transactionId", transactionId);
            intent.PutExtra("channelId", channelId);
            intent.PutExtra("notificationTitle", notificationTitle);
            intent.PutExtra("notificationMessage", notificationMessage);
            intent.PutExtra("action", action);
            intent.PutExtra("actionText", actionText);
            // Request code 0 with an intent that differs only in its extras yields the same
            // PendingIntent on every call. UpdateCurrent overwrites the extras, and the new alarm
            // replaces any still-pending one, so only one scheduled notification exists at a time.
            PendingIntent pending = PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.UpdateCurrent);
            var alarmManager = (AlarmManager)context.GetSystemService(global::Android.Content.Context.AlarmService);
            // ElapsedRealtimeWakeup counts time since boot, including sleep, and wakes the device
            // when due; nothing is scheduled if the alarm service could not be obtained.
            alarmManager?.SetExact(AlarmType.ElapsedRealtimeWakeup, SystemClock.ElapsedRealtime() + delayMilliSec, pending);
            return true;
        }

        public bool CancelNotification(string parentTransactionId)
        {
            return false;
        }
    }
    [BroadcastReceiver]
    public class NotificationAlarmHandlerReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            string channelId = intent.GetStringExtra("channelId");
            string notificationMessage = intent.GetStringExtra("notificationMessage");
            string notificationTitle = intent.GetStringExtra("notificationTitle");
            bool action = intent.GetBooleanExtra("action", false);
            string actionText = intent.GetStringExtra("actionText");

            // On Android 8 and later the channel id must name an existing channel for the
            // notification to be shown.
            NotificationCompat.Builder builder = new NotificationCompat.Builder(context, channelId)
                          .SetContentTitle(notificationTitle)
                          .SetContentText(notificationMessage)
                          .SetAutoCancel(true)
                          .SetSmallIcon(Resource.Mipmap.icon);

            //Performs on press of notification
            Intent notificationIntent = context.PackageManager.GetLaunchIntentForPackage(context.PackageName);
            // Tapping the notification opens the app's launcher activity; NewTask with ClearTop
            // clears any activities above an existing instance instead of stacking a new copy.
            notificationIntent.SetAction(intent.Action);
            notificationIntent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
            PendingIntent pendingIntent = PendingIntent.GetActivity(context, 0, notificationIntent, PendingIntentFlags.UpdateCurrent);
            builder.SetContentIntent(pendingIntent);

            //Performs action on button tap
            if (Convert.ToBoolean(action) && !string.IsNullOrEmpty(actionText))
            {
                // The button is added only when action is true and there is text for it. It also
                // just opens the app, and CancelCurrent discards any earlier pending intent
                // matching this launch intent before creating a fresh one.
                Intent newIntent = context.PackageManager.GetLaunchIntentForPackage(context.PackageName);
                PendingIntent newPendingIntent = PendingIntent.GetActivity(context, 0, newIntent, PendingIntentFlags.CancelCurrent);
                builder.AddAction(Resource.Mipmap.icon, actionText, newPendingIntent);
            }


            var notification = builder.Build();
            var notificationManager = context.GetSystemService(global::Android.Content.Context.NotificationService) as NotificationManager;
            // The fixed id 0 means each posted notification replaces the previous one.
            notificationManager.Notify(0, notification);
        }
    }

}
