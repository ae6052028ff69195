// Stand-in for AndroidX as the Android head uses it: NotificationCompat.Builder (AndroidX.Core.App),
// and from AndroidX.Biometric the fingerprint dialog fragment the app derives from and
// BiometricManager, whose answer is the phone's fingerprint sensor as the Plugin.Fingerprint
// stand-in reads it: NORROVIO_FINGERPRINT = "unavailable" means no sensor, anything else (or unset)
// means one with a fingerprint enrolled (read at each call).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            private readonly string _channelId;
            private readonly List<Notification.Action> _actions = new List<Notification.Action>();
            private string _title;
            private string _text;
            private int _smallIcon;
            private bool _autoCancel;
            private PendingIntent _contentIntent;

            public Builder(Context context, string channelId)
            {
                _channelId = channelId;
            }

            public Builder SetContentTitle(string title)
            {
                _title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _text = text;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                _autoCancel = autoCancel;
                return this;
            }

            public Builder SetSmallIcon(int icon)
            {
                _smallIcon = icon;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                _contentIntent = intent;
                return this;
            }

            public Builder AddAction(int icon, string title, PendingIntent intent)
            {
                _actions.Add(new Notification.Action(icon, title, intent));
                return this;
            }

            public Notification Build()
            {
                return new Notification(_channelId, _title, _text, _smallIcon, _autoCancel, _contentIntent, _actions.ToArray());
            }
        }
    }
}

namespace AndroidX.Biometric
{
    /// <summary>The dialog shown while the fingerprint sensor waits for a finger.</summary>
    public class FingerprintDialogFragment : Java.Lang.Object
    {
        /// <summary>The fragment's view: the dialog draws its own, so none.</summary>
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }
    }

    public sealed class BiometricManager : Java.Lang.Object
    {
        public const int BiometricSuccess = 0;
        public const int BiometricErrorNoHardware = 12;

        private BiometricManager()
        {
        }

        public static BiometricManager From(Context context)
        {
            return new BiometricManager();
        }

        /// <summary>BiometricSuccess, or BiometricErrorNoHardware when NORROVIO_FINGERPRINT is "unavailable".</summary>
        public int CanAuthenticate()
        {
            var setting = Environment.GetEnvironmentVariable("NORROVIO_FINGERPRINT");
            return string.Equals(setting?.Trim(), "unavailable", StringComparison.OrdinalIgnoreCase)
                ? BiometricErrorNoHardware
                : BiometricSuccess;
        }
    }
}
