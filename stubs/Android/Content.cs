// Stand-in for Mono.Android's Android.Content: Context (what activities, receivers and renderers
// get: ContentResolver, ApplicationInfo, PackageName, PackageManager, Resources, GetSystemService,
// StartActivity), Intent, ActivityFlags, BroadcastReceiver and ClipData. Starting an intent that
// names an activity of the app creates that activity on the main looper; one that names nothing
// of the app (another app's screen: settings, a browser) prints "[android] start <action> <data>".
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm";
        public const string NotificationService = "notification";
        public const string LayoutInflaterService = "layout_inflater";
        public const string InputMethodService = "input_method";
        public const string LocationService = "location";

        public virtual ContentResolver ContentResolver => ContentResolver.Phone;

        public virtual ApplicationInfo ApplicationInfo => ApplicationInfo.Installed;

        public virtual string PackageName => Runtime.AppPackage.PackageName;

        public virtual PackageManager PackageManager => PackageManager.Phone;

        public virtual Resources Resources => Resources.Phone;

        public virtual Context ApplicationContext => Application.Context;

        /// <summary>
        /// The system service of that name: AlarmService, NotificationService, InputMethodService,
        /// LocationService (one per phone) or LayoutInflaterService (one per context); null otherwise.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case AlarmService:
                    return AlarmManager.Phone;
                case NotificationService:
                    return NotificationManager.Phone;
                case InputMethodService:
                    return Views.InputMethods.InputMethodManager.Phone;
                case LocationService:
                    return Locations.LocationManager.Phone;
                case LayoutInflaterService:
                    return new Views.LayoutInflater(this);
                default:
                    return null;
            }
        }

        /// <summary>Starts the activity the intent names (on the main looper), or prints another app's screen.</summary>
        public virtual void StartActivity(Intent intent)
        {
            ActivityThread.StartActivity(intent);
        }
    }

    public class ContextWrapper : Context
    {
    }

    /// <summary>Reads and writes the phone's settings (Settings.System).</summary>
    public sealed class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Phone = new ContentResolver();

        private ContentResolver()
        {
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000,
        NewTask = 0x10000000,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";

        private readonly Dictionary<string, object> _extras = new Dictionary<string, object>();
        private readonly List<string> _categories = new List<string>();
        private Type _componentType;
        private string _className;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        /// <summary>An explicit intent for the app's activity or receiver class.</summary>
        public Intent(Context packageContext, Type type)
        {
            _componentType = type ?? throw new ArgumentNullException(nameof(type));
        }

        /// <summary>A copy of another intent, extras included.</summary>
        public Intent(Intent o)
        {
            if (o == null)
                throw new ArgumentNullException(nameof(o));
            Action = o.Action;
            Data = o.Data;
            Flags = o.Flags;
            _componentType = o._componentType;
            _className = o._className;
            _categories.AddRange(o._categories);
            foreach (var pair in o._extras)
                _extras[pair.Key] = pair.Value;
        }

        public string Action { get; set; }

        public Net.Uri Data { get; private set; }

        public string DataString => Data?.ToString();

        public ActivityFlags Flags { get; set; }

        public ICollection<string> Categories => _categories;

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent AddCategory(string category)
        {
            if (!_categories.Contains(category))
                _categories.Add(category);
            return this;
        }

        /// <summary>Names the component by class name (the .NET full name of the app's class).</summary>
        public Intent SetClassName(Context packageContext, string className)
        {
            _className = className;
            _componentType = null;
            return this;
        }

        public Intent SetClassName(string packageName, string className)
        {
            _className = className;
            _componentType = null;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, bool value)
        {
            _extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name)
        {
            return _extras.TryGetValue(name, out var value) ? value as string : null;
        }

        public bool GetBooleanExtra(string name, bool defaultValue)
        {
            return _extras.TryGetValue(name, out var value) && value is bool b ? b : defaultValue;
        }

        /// <summary>The class the intent names, if any (by type, or by class name among loaded assemblies).</summary>
        internal Type ComponentType
        {
            get
            {
                if (_componentType != null || string.IsNullOrEmpty(_className))
                    return _componentType;
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var type = assembly.GetType(_className, false, true);
                    if (type != null)
                        return _componentType = type;
                }
                return null;
            }
        }

        internal bool HasComponent => _componentType != null || !string.IsNullOrEmpty(_className);

        /// <summary>Same action, data, component and categories (extras don't count), as PendingIntent matches.</summary>
        internal bool FilterEquals(Intent other)
        {
            return other != null
                && Action == other.Action
                && DataString == other.DataString
                && ComponentType == other.ComponentType
                && _categories.OrderBy(c => c).SequenceEqual(other._categories.OrderBy(c => c));
        }

        /// <summary>Takes the other intent's extras in place of this one's (PendingIntentFlags.UpdateCurrent).</summary>
        internal void ReplaceExtras(Intent other)
        {
            _extras.Clear();
            foreach (var pair in other._extras)
                _extras[pair.Key] = pair.Value;
        }

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null)
                parts.Add("act=" + Action);
            if (_categories.Count > 0)
                parts.Add("cat=[" + string.Join(",", _categories) + "]");
            if (Data != null)
                parts.Add("dat=" + Data);
            if (Flags != 0)
                parts.Add("flg=0x" + ((int)Flags).ToString("x"));
            if (HasComponent)
                parts.Add("cmp=" + (ComponentType?.FullName ?? _className));
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }

    /// <summary>Receives a broadcast (an alarm's PendingIntent): created for each delivery, on the main thread.</summary>
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; } = true;

        public bool Exported { get; set; }
    }

    /// <summary>What a drag carries (ReorderListAdapter starts drags with an empty plain text).</summary>
    public sealed class ClipData : Java.Lang.Object
    {
        private ClipData(string label, string text)
        {
            Label = label;
            Text = text;
        }

        internal string Label { get; }

        internal string Text { get; }

        public static ClipData NewPlainText(string label, string text)
        {
            return new ClipData(label, text);
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x0080,
        ScreenLayout = 0x0100,
        UiMode = 0x0200,
        ScreenSize = 0x0400,
        SmallestScreenSize = 0x0800,
    }

    [Flags]
    public enum ApplicationInfoFlags
    {
        Debuggable = 0x2,
    }

    public sealed class ApplicationInfo : Java.Lang.Object
    {
        internal static ApplicationInfo Installed => new ApplicationInfo();

        private ApplicationInfo()
        {
        }

        /// <summary>Debuggable when the app's assembly was built without optimisation (a Debug build).</summary>
        public ApplicationInfoFlags Flags => Runtime.AppPackage.Debuggable ? ApplicationInfoFlags.Debuggable : 0;
    }

    public sealed class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Phone = new PackageManager();

        private PackageManager()
        {
        }

        /// <summary>The intent that opens the app's launcher activity (MainLauncher = true); null for another package.</summary>
        public Intent GetLaunchIntentForPackage(string packageName)
        {
            if (packageName != Runtime.AppPackage.PackageName)
                return null;
            var launcher = ActivityThread.LauncherActivity;
            if (launcher == null)
                return null;
            var intent = new Intent(Application.Context, launcher);
            intent.SetAction(Intent.ActionMain);
            intent.AddCategory(Intent.CategoryLauncher);
            return intent;
        }
    }
}

namespace Android.Content.Res
{
    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2,
    }

    public sealed class Configuration : Java.Lang.Object
    {
        internal Configuration()
        {
        }

        /// <summary>The phone is held upright.</summary>
        public Orientation Orientation => Orientation.Portrait;
    }

    /// <summary>The phone's resources: a 1080x1920 screen at density 3 (xxhdpi), held in portrait.</summary>
    public sealed class Resources : Java.Lang.Object
    {
        internal static readonly Resources Phone = new Resources();

        private Resources()
        {
        }

        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();

        public Configuration Configuration { get; } = new Configuration();

        public class NotFoundException : Java.Lang.Throwable
        {
            public NotFoundException(string name) : base(name)
            {
            }
        }
    }
}
