// Stand-in for Mono.Android's Android.App: Activity and its [Activity]/[IntentFilter] attributes,
// Application.Context, Instrumentation (how the host program starts the launcher activity),
// PendingIntent, AlarmManager and NotificationManager.
// Activities live on one stack; the top one is CrossCurrentActivity.Current.Activity. Starting an
// activity creates it and calls OnCreate(null), OnStart and OnResume; the one below gets OnPause and
// OnStop, and is finished when its [Activity] says NoHistory. When the last activity finishes the
// app is closed ("[android] app closed"). Alarms go off for real on the main looper when
// SystemClock.ElapsedRealtime() reaches their time (setting one prints "[alarm] in <minutes> min"); a posted notification prints
// "[notification] <title>: <text>" and is kept in NotificationManager.Posted.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Icon { get; set; }

        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public bool NoHistory { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }

        public LaunchMode LaunchMode { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions ?? new string[0];
        }

        public string[] Actions { get; }

        public string[] Categories { get; set; }

        public string DataScheme { get; set; }

        public string DataHost { get; set; }

        public bool AutoVerify { get; set; }
    }

    /// <summary>The app process: Application.Context is the process-wide context.</summary>
    public class Application : ContextWrapper
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : ContextWrapper
    {
        private readonly IBinder _windowToken = new Android.OS.Binder();

        public Intent Intent { get; set; }

        public LayoutInflater LayoutInflater => new LayoutInflater(this);

        public bool IsFinishing { get; internal set; }

        /// <summary>The view the activity shows (SetContentView), inside the window's content frame.</summary>
        internal View ContentView { get; private set; }

        internal IBinder WindowToken => _windowToken;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>The back button: finishes the activity.</summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void Finish()
        {
            ActivityThread.Finish(this);
        }

        /// <summary>Inflates the layout resource and shows it.</summary>
        public void SetContentView(int layoutResID)
        {
            var frame = new Widget.FrameLayout(this);
            ContentView = LayoutInflater.Inflate(layoutResID, frame, true);
            var metrics = Resources.DisplayMetrics;
            frame.Layout(0, 0, metrics.WidthPixels, metrics.HeightPixels);
        }

        public override void StartActivity(Intent intent)
        {
            ActivityThread.StartActivity(intent);
        }

        internal void PerformCreate()
        {
            OnCreate(null);
        }

        internal void PerformStart()
        {
            OnStart();
        }

        internal void PerformResume()
        {
            OnResume();
        }

        internal void PerformPause()
        {
            OnPause();
        }

        internal void PerformStop()
        {
            OnStop();
        }

        internal void PerformDestroy()
        {
            OnDestroy();
        }
    }

    /// <summary>Starts activities the way the system does when asked by the test or host program.</summary>
    public class Instrumentation : Java.Lang.Object
    {
        /// <summary>
        /// Creates the activity the intent names (by class, class name, or an [IntentFilter] that
        /// matches its action and data) on the calling thread, which becomes the main thread, and
        /// returns it once OnCreate, OnStart and OnResume have run.
        /// </summary>
        public Activity StartActivitySync(Intent intent)
        {
            if (intent == null)
                throw new ArgumentNullException(nameof(intent));
            Looper.MainLooper.BindToCurrentThread();
            var type = ActivityThread.Resolve(intent)
                ?? throw new InvalidOperationException("Unable to resolve activity for: " + intent);
            return ActivityThread.Launch(type, intent);
        }
    }

    /// <summary>The system's side of activities: the stack, launching and finishing.</summary>
    internal static class ActivityThread
    {
        private static readonly List<Activity> Stack = new List<Activity>();

        internal static Activity Top => Stack.Count > 0 ? Stack[Stack.Count - 1] : null;

        /// <summary>The app's activity marked MainLauncher = true.</summary>
        internal static Type LauncherActivity => Runtime.AppPackage.TypesDerivedFrom(typeof(Activity))
            .FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

        internal static void StartActivity(Intent intent)
        {
            if (intent == null)
                throw new ArgumentNullException(nameof(intent));
            var type = Resolve(intent);
            if (type == null)
            {
                Console.Out.WriteLine(intent.Data != null
                    ? $"[android] start {intent.Action} {intent.DataString}"
                    : $"[android] start {intent.Action}");
                return;
            }
            Looper.MainLooper.Post(() => Launch(type, intent));
        }

        /// <summary>The app's activity class the intent names or whose intent filter matches it; null for another app.</summary>
        internal static Type Resolve(Intent intent)
        {
            var type = intent.ComponentType;
            if (type != null)
                return typeof(Activity).IsAssignableFrom(type) ? type : null;
            if (intent.HasComponent || intent.Action == null)
                return null;
            if (intent.Action == Intent.ActionMain && intent.Categories.Contains(Intent.CategoryLauncher))
                return LauncherActivity;
            foreach (var candidate in Runtime.AppPackage.TypesDerivedFrom(typeof(Activity)))
            {
                foreach (var filter in candidate.GetCustomAttributes<IntentFilterAttribute>())
                {
                    if (Matches(filter, intent))
                        return candidate;
                }
            }
            return null;
        }

        internal static Activity Launch(Type type, Intent intent)
        {
            if (intent.Flags.HasFlag(ActivityFlags.ClearTop))
            {
                var existing = Stack.FindIndex(a => a.GetType() == type);
                if (existing >= 0)
                {
                    foreach (var above in Stack.Skip(existing).Reverse().ToList())
                        Finish(above, closeWhenEmpty: false);
                }
            }

            var previous = Top;
            previous?.PerformPause();

            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            Stack.Add(activity);
            activity.PerformCreate();
            if (!activity.IsFinishing)
            {
                activity.PerformStart();
                activity.PerformResume();
            }

            if (previous != null && Stack.Contains(previous))
            {
                previous.PerformStop();
                if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                    Finish(previous);
            }
            return activity;
        }

        internal static void Finish(Activity activity)
        {
            Finish(activity, closeWhenEmpty: true);
        }

        /// <summary>Finishes every activity (Device's QuitApplication).</summary>
        internal static void FinishAll()
        {
            foreach (var activity in Stack.AsEnumerable().Reverse().ToList())
                Finish(activity);
        }

        private static void Finish(Activity activity, bool closeWhenEmpty)
        {
            var index = Stack.IndexOf(activity);
            if (index < 0)
                return;
            var wasTop = index == Stack.Count - 1;
            activity.IsFinishing = true;
            Stack.RemoveAt(index);
            if (wasTop)
            {
                activity.PerformPause();
                activity.PerformStop();
            }
            activity.PerformDestroy();
            if (wasTop && Top != null)
            {
                Top.PerformStart();
                Top.PerformResume();
            }
            if (closeWhenEmpty && Stack.Count == 0)
                Console.Out.WriteLine("[android] app closed");
        }

        private static bool Matches(IntentFilterAttribute filter, Intent intent)
        {
            if (!filter.Actions.Contains(intent.Action))
                return false;
            if (filter.DataScheme == null)
                return intent.Data == null;
            var data = intent.DataString;
            if (data == null || !System.Uri.TryCreate(data, UriKind.Absolute, out var uri))
                return false;
            if (!string.Equals(uri.Scheme, filter.DataScheme, StringComparison.OrdinalIgnoreCase))
                return false;
            return filter.DataHost == null || string.Equals(uri.Host, filter.DataHost, StringComparison.OrdinalIgnoreCase);
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        Mutable = 0x02000000,
        Immutable = 0x04000000,
        UpdateCurrent = 0x08000000,
        CancelCurrent = 0x10000000,
        NoCreate = 0x20000000,
        OneShot = 0x40000000,
    }

    /// <summary>
    /// An intent kept by the system to be sent later (by an alarm or a notification). Asking again
    /// for one with the same request code and an intent that differs only in extras gives the same
    /// PendingIntent: UpdateCurrent replaces its extras, CancelCurrent cancels it and makes a new one.
    /// </summary>
    public sealed class PendingIntent : Java.Lang.Object
    {
        private static readonly List<PendingIntent> Active = new List<PendingIntent>();

        private readonly bool _broadcast;
        private readonly int _requestCode;

        private PendingIntent(bool broadcast, int requestCode, Intent intent)
        {
            _broadcast = broadcast;
            _requestCode = requestCode;
            Intent = new Intent(intent);
        }

        internal Intent Intent { get; }

        internal bool Cancelled { get; private set; }

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return Get(true, requestCode, intent, flags);
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return Get(false, requestCode, intent, flags);
        }

        public void Cancel()
        {
            lock (Active)
                Active.Remove(this);
            Cancelled = true;
        }

        /// <summary>Sends the intent: a broadcast to the receiver class it names, or starts the activity.</summary>
        internal void Send()
        {
            if (Cancelled)
                return;
            var intent = new Intent(Intent);
            if (!_broadcast)
            {
                ActivityThread.StartActivity(intent);
                return;
            }
            var receiverType = intent.ComponentType;
            if (receiverType == null || !typeof(BroadcastReceiver).IsAssignableFrom(receiverType))
                return;
            var receiver = (BroadcastReceiver)Activator.CreateInstance(receiverType);
            receiver.OnReceive(Application.Context, intent);
        }

        private static PendingIntent Get(bool broadcast, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            if (intent == null)
                throw new ArgumentNullException(nameof(intent));
            lock (Active)
            {
                var existing = Active.FirstOrDefault(p => p._broadcast == broadcast && p._requestCode == requestCode && p.Intent.FilterEquals(intent));
                if (existing != null)
                {
                    if (flags.HasFlag(PendingIntentFlags.CancelCurrent))
                    {
                        Active.Remove(existing);
                        existing.Cancelled = true;
                    }
                    else
                    {
                        if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
                            existing.Intent.ReplaceExtras(intent);
                        return existing;
                    }
                }
                if (flags.HasFlag(PendingIntentFlags.NoCreate))
                    return null;
                var created = new PendingIntent(broadcast, requestCode, intent);
                Active.Add(created);
                return created;
            }
        }
    }

    public enum AlarmType
    {
        RtcWakeup = 0,
        Rtc = 1,
        ElapsedRealtimeWakeup = 2,
        ElapsedRealtime = 3,
    }

    /// <summary>Schedules PendingIntents; an alarm set again for the same PendingIntent replaces the earlier one.</summary>
    public sealed class AlarmManager : Java.Lang.Object
    {
        internal static readonly AlarmManager Phone = new AlarmManager();

        private AlarmManager()
        {
        }

        /// <summary>Sends the operation when the clock of that type reaches triggerAtMillis (on the main looper).</summary>
        public void SetExact(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            if (operation == null)
                throw new ArgumentNullException(nameof(operation));
            var due = triggerAtMillis;
            if (type == AlarmType.Rtc || type == AlarmType.RtcWakeup)
                due = triggerAtMillis - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + SystemClock.ElapsedRealtime();
            Looper.MainLooper.RemoveCallbacks(operation);
            Looper.MainLooper.PostAtTime(operation.Send, due, operation);
            Console.Out.WriteLine($"[alarm] in {(due - SystemClock.ElapsedRealtime()) / 60000} min");
        }
    }

    /// <summary>A notification as built by NotificationCompat.Builder.</summary>
    public sealed class Notification : Java.Lang.Object
    {
        internal Notification(string channelId, string contentTitle, string contentText, int smallIcon, bool autoCancel,
            PendingIntent contentIntent, IReadOnlyList<Action> actions)
        {
            ChannelId = channelId;
            ContentTitle = contentTitle;
            ContentText = contentText;
            SmallIcon = smallIcon;
            AutoCancel = autoCancel;
            ContentIntent = contentIntent;
            Actions = actions;
        }

        public string ChannelId { get; }

        public string ContentTitle { get; }

        public string ContentText { get; }

        public int SmallIcon { get; }

        public bool AutoCancel { get; }

        public PendingIntent ContentIntent { get; }

        /// <summary>The buttons under the notification.</summary>
        public IReadOnlyList<Action> Actions { get; }

        public sealed class Action : Java.Lang.Object
        {
            internal Action(int icon, string title, PendingIntent actionIntent)
            {
                Icon = icon;
                Title = title;
                ActionIntent = actionIntent;
            }

            public int Icon { get; }

            public string Title { get; }

            public PendingIntent ActionIntent { get; }
        }
    }

    public sealed class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Phone = new NotificationManager();

        /// <summary>Every notification posted, oldest first.</summary>
        public static readonly List<Notification> Posted = new List<Notification>();

        private NotificationManager()
        {
        }

        /// <summary>Shows the notification (printed as "[notification] title: text"); the same id replaces the one shown.</summary>
        public void Notify(int id, Notification notification)
        {
            if (notification == null)
                throw new ArgumentNullException(nameof(notification));
            lock (Posted)
                Posted.Add(notification);
            Console.Out.WriteLine($"[notification] {notification.ContentTitle}: {notification.ContentText}");
        }
    }
}
