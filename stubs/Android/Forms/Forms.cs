// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init, which puts a headless Android platform
// under Xamarin.Forms: Device.PlatformServices (runtime platform "Android", the main looper for
// BeginInvokeOnMainThread and StartTimer, Android's named font sizes, sizes for native controls,
// "[launcher] open <uri>" for Device.OpenUri), Device.Info (a 1080x1920 phone at density 3), the
// system styles, an animation ticker on the main looper, and the renderers, cells and image
// handlers that assemblies export with [assembly: ExportRenderer] and the like.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AContext = global::Android.Content.Context;
using ABundle = global::Android.OS.Bundle;
using ALooper = global::Android.OS.Looper;

namespace Xamarin.Forms
{
    public static class Forms
    {
        private static readonly AndroidPlatformServices PlatformServices = new AndroidPlatformServices();
        private static readonly AndroidDeviceInfo DeviceInfo = new AndroidDeviceInfo();

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Sets Xamarin.Forms up on this (the main) thread for the activity: platform services, device
        /// information, system resources and the exported renderers.
        /// </summary>
        public static void Init(AContext activity, ABundle bundle)
        {
            ALooper.MainLooper.BindToCurrentThread();
            Device.PlatformServices = PlatformServices;
            Device.Info = DeviceInfo;
            // Always a phone in this stub, unlike Xamarin.Forms on Android, which picks Phone or
            // Tablet from the screen's smallest width.
            Device.SetIdiom(TargetIdiom.Phone);
            if (!IsInitialized)
            {
                DependencyService.Register<ISystemResourcesProvider, AndroidSystemResourcesProvider>();
                Registrar.RegisterAll(new[]
                {
                    typeof(ExportRendererAttribute),
                    typeof(ExportCellAttribute),
                    typeof(ExportImageSourceHandlerAttribute),
                });
            }
            IsInitialized = true;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }

        public ExportRendererAttribute(Type handler, Type target, Type[] supportedVisuals) : base(handler, target, supportedVisuals)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportCellAttribute : HandlerAttribute
    {
        public ExportCellAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportImageSourceHandlerAttribute : HandlerAttribute
    {
        public ExportImageSourceHandlerAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class AndroidPlatformServices : IPlatformServices
    {
        private static readonly HttpClient Http = new HttpClient();

        public bool IsInvokeRequired => ALooper.MainLooper.HasThread && !ALooper.MainLooper.IsCurrentThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light in this stub, unlike Xamarin.Forms on Android, which reports Dark when the
        /// device's night mode is on.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action)
        {
            ALooper.MainLooper.Post(action);
        }

        public Ticker CreateTicker()
        {
            return new LooperTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input ?? string.Empty));
                var text = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                    text.Append(b.ToString("x2", CultureInfo.InvariantCulture));
                return text.ToString();
            }
        }

        /// <summary>Android's sizes in sp.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Header: return 14;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            // Every name gives Color.Default in this stub, unlike Xamarin.Forms on Android, which
            // looks up the Android system colours it knows by name.
            return Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await Http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
                return null;
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            // In this stub this is a folder named by an environment variable, else one in the temp
            // folder, in both cases with a .forms subfolder; Xamarin.Forms on Android wraps .NET
            // isolated storage instead.
            return new AppDataStorage();
        }

        public void OpenUriAction(Uri uri)
        {
            // Only writes a console line in this stub, unlike Xamarin.Forms on Android, which
            // starts an activity to view the URI.
            Console.Out.WriteLine($"[launcher] open {uri}");
        }

        /// <summary>Calls back on the main looper every interval until the callback returns false.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));
            var millis = Math.Max(1, (long)interval.TotalMilliseconds);
            void Tick()
            {
                if (callback())
                    ALooper.MainLooper.PostDelayed(Tick, millis);
            }
            ALooper.MainLooper.PostDelayed(Tick, millis);
        }

        public void QuitApplication()
        {
            global::Android.App.ActivityThread.FinishAll();
        }

        /// <summary>The size the native control would take for the element (device-independent units).</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            double width, height;
            switch (view)
            {
                case Label label:
                    var text = label.FormattedText?.ToString() ?? label.Text ?? string.Empty;
                    width = TextWidth(text, label.FontSize);
                    var lines = Math.Max(1, text.Split('\n').Length);
                    if (!double.IsInfinity(widthConstraint) && widthConstraint > 0 && width > widthConstraint)
                    {
                        lines = Math.Max(lines, (int)Math.Ceiling(width / widthConstraint));
                        width = widthConstraint;
                    }
                    height = lines * LineHeight(label.FontSize);
                    break;
                case Button button:
                    width = TextWidth(button.Text ?? string.Empty, button.FontSize) + 32;
                    height = Math.Max(48, LineHeight(button.FontSize) + 24);
                    break;
                case Entry entry:
                    width = Math.Max(100, TextWidth(entry.Text ?? entry.Placeholder ?? string.Empty, entry.FontSize) + 16);
                    height = Math.Max(48, LineHeight(entry.FontSize) + 24);
                    break;
                case Editor _:
                case SearchBar _:
                case Picker _:
                case DatePicker _:
                case TimePicker _:
                    width = 100;
                    height = 48;
                    break;
                case Switch _:
                    width = 52;
                    height = 32;
                    break;
                case CheckBox _:
                    width = height = 32;
                    break;
                case ActivityIndicator _:
                    width = height = 48;
                    break;
                case WebView _:
                case ListView _:
                case Xamarin.Forms.Maps.Map _:
                    width = double.IsInfinity(widthConstraint) ? 360 : widthConstraint;
                    height = double.IsInfinity(heightConstraint) ? 640 : heightConstraint;
                    break;
                case Image _:
                case ImageButton _:
                    width = height = 24;
                    break;
                default:
                    width = height = 40;
                    break;
            }
            return new SizeRequest(new Size(width, height), new Size(Math.Min(width, 40), height));
        }

        private static double TextWidth(string text, double fontSize)
        {
            var longest = text.Split('\n').Max(line => line.Length);
            return Math.Ceiling(longest * fontSize * 0.5);
        }

        private static double LineHeight(double fontSize)
        {
            return Math.Ceiling((fontSize > 0 ? fontSize : 14) * 1.2);
        }
    }

    /// <summary>The phone: portrait 1080x1920 pixels at density 3, i.e. 360x640 units.</summary>
    internal sealed class AndroidDeviceInfo : DeviceInfo
    {
        public AndroidDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        /// <summary>
        /// The screen is fixed in this stub, unlike Xamarin.Forms on Android, which reads the
        /// display's metrics. 1080x1920 pixels divided by the scaling factor 3 gives the 360x640
        /// units.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    /// <summary>The system styles (Device.Styles) with Android's text sizes.</summary>
    internal sealed class AndroidSystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            resources[Device.Styles.TitleStyleKey] = LabelStyle(24);
            resources[Device.Styles.SubtitleStyleKey] = LabelStyle(16);
            resources[Device.Styles.BodyStyleKey] = LabelStyle(16);
            resources[Device.Styles.ListItemTextStyleKey] = LabelStyle(16);
            resources[Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14);
            resources[Device.Styles.CaptionStyleKey] = LabelStyle(12);
            return resources;
        }

        private static Style LabelStyle(double fontSize)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fontSize });
            return style;
        }
    }

    /// <summary>Animation frames every 16 ms on the main looper while animations run.</summary>
    internal sealed class LooperTicker : Ticker
    {
        private readonly object _token = new object();
        private bool _enabled;

        protected override void EnableTimer()
        {
            if (_enabled)
                return;
            _enabled = true;
            ALooper.MainLooper.PostDelayed(Frame, 16, _token);
        }

        protected override void DisableTimer()
        {
            _enabled = false;
            ALooper.MainLooper.RemoveCallbacks(_token);
        }

        private void Frame()
        {
            if (!_enabled)
                return;
            SendSignals(-1);
            if (_enabled)
                ALooper.MainLooper.PostDelayed(Frame, 16, _token);
        }
    }

    /// <summary>The app's private storage folder (NORROVIO_DATA_DIR, else norrovio-data in the temp folder).</summary>
    internal sealed class AppDataStorage : IIsolatedStorageFile
    {
        private readonly string _root;

        public AppDataStorage()
        {
            var setting = Environment.GetEnvironmentVariable("NORROVIO_DATA_DIR");
            _root = Path.Combine(string.IsNullOrWhiteSpace(setting) ? Path.Combine(Path.GetTempPath(), "norrovio-data") : setting.Trim(), ".forms");
            Directory.CreateDirectory(_root);
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        private string Full(string path) => Path.Combine(_root, path);
    }
}
