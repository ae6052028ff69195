// The host program: the phone's part and no more.
// AndroidHost: starts the app as Android does (the activity marked MainLauncher, with an Intent whose
// data is the link the app was opened with) on the Android stand-in, owns the phone's main thread and
// its looper, and runs the commands of the Interpreter there.
//
// Threads: the host has one main thread of its own, made by Start. The launcher activity is started
// on it, Xamarin.Forms.Forms.Init (inside MainActivity) runs on it, and every command runs on it;
// between commands it keeps running the main looper, as a phone keeps running while nobody touches
// it. Start and Run may be called from any thread (a test's pool thread, the program's main thread):
// Run hands the command to the main thread and waits for its output. Xamarin.Forms is global to the
// process, so Start starts the app once per process; later calls return the same host (Current).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace NORROVIO.Host
{
    /// <summary>
    /// The phone: <c>AndroidHost.Start("ncpparkpass://reset/abc")</c> starts the app, then
    /// <c>host.Run("show")</c>, <c>host.Run("tap Sign in")</c>… return what the command prints.
    /// </summary>
    public sealed class AndroidHost
    {
        private static readonly object StartGate = new object();
        private static AndroidHost _current;

        /// <summary>The host started in this process, or null before Start.</summary>
        public static AndroidHost Current => _current;

        /// <summary>The data of the Intent the app was started with (null: started from the launcher).</summary>
        public string StartData { get; }

        /// <summary>What the start printed: errors thrown by the app while starting, else empty.</summary>
        public string StartOutput { get; private set; } = "";

        /// <summary>True once `quit` has run.</summary>
        public bool HasQuit => _interpreter?.HasQuit == true;

        /// <summary>How long Start waits for the app to show its first page.</summary>
        public static TimeSpan StartCap = TimeSpan.FromSeconds(60);

        /// <summary>How long Start waits, once the app's activity is up and quiet, for a page that does not come.</summary>
        public static TimeSpan NoPageCap = TimeSpan.FromSeconds(5);

        /// <summary>How long Run waits for a command before giving up.</summary>
        public static TimeSpan CommandCap = TimeSpan.FromMinutes(5);

        private readonly BlockingCollection<Job> _jobs = new BlockingCollection<Job>();
        private readonly List<string> _background = new List<string>();
        private Thread _thread;
        private Interpreter _interpreter;

        private AndroidHost(string data) => StartData = data;

        /// <summary>
        /// Starts the app once per process: the activity marked MainLauncher in NORROVIO.Droid (the
        /// splash screen), with <paramref name="data"/> as the Intent's data when given, then runs the
        /// main looper until the app shows a page and settles. Later calls return the same host; they
        /// throw when asked for another start link.
        /// </summary>
        public static AndroidHost Start(string data = null)
        {
            lock (StartGate)
            {
                if (_current != null)
                {
                    if (!string.Equals(_current.StartData ?? "", data ?? "", StringComparison.Ordinal))
                        throw new InvalidOperationException("The app was already started with '" + _current.StartData + "'; Xamarin.Forms allows one start a process.");
                    return _current;
                }

                var host = new AndroidHost(data);
                var started = new ManualResetEventSlim();
                Exception failure = null;
                host._thread = new Thread(() => host.MainThread(started, e => failure = e))
                {
                    IsBackground = true,
                    Name = "main",
                };
                host._thread.Start();
                started.Wait();
                if (failure != null)
                    throw new InvalidOperationException("The app did not start: " + failure.Message, failure);
                _current = host;
                return host;
            }
        }

        /// <summary>
        /// Runs one command (see Interpreter: show, type, tap, pick, toggle, back, web, wait, quit) on the
        /// host's main thread and returns what it prints, lines joined by "\n", without a final newline.
        /// </summary>
        public string Run(string commandLine)
        {
            if (Thread.CurrentThread == _thread)
                return RunHere(commandLine);
            var job = new Job(commandLine);
            _jobs.Add(job);
            if (!job.Done.Wait(CommandCap))
                throw new TimeoutException("The command '" + commandLine + "' did not finish within " + CommandCap);
            if (job.Failure != null)
                throw new InvalidOperationException(job.Failure.Message, job.Failure);
            return job.Output;
        }

        private string RunHere(string commandLine)
        {
            var output = _interpreter.Run(commandLine);
            if (_background.Count == 0)
                return output;
            // What the app threw between commands comes first.
            var lines = _background.ToList();
            _background.Clear();
            if (output.Length > 0)
                lines.Add(output);
            return string.Join("\n", lines);
        }

        // ---------------------------------------------------------------- the main thread

        private void MainThread(ManualResetEventSlim started, Action<Exception> fail)
        {
            var phone = new Phone();
            try
            {
                HttpWatch.Start();
                _interpreter = new Interpreter(phone);
                StartOutput = Boot(phone);
            }
            catch (Exception e)
            {
                fail(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                started.Set();
                return;
            }
            started.Set();

            while (true)
            {
                if (_jobs.TryTake(out var job))
                {
                    try
                    {
                        job.Output = RunHere(job.CommandLine);
                    }
                    catch (Exception e)
                    {
                        job.Failure = e;
                    }
                    job.Done.Set();
                    continue;
                }

                try
                {
                    phone.RunFor(TimeSpan.FromMilliseconds(20));
                }
                catch (Exception e)
                {
                    Interpreter.AppError(_background, e);
                }
            }
        }

        /// <summary>Starts the launcher activity and runs the looper until the first page has settled.</summary>
        private string Boot(Phone phone)
        {
            var output = new List<string>();
            var launcher = FindLauncher();
            var intent = new Intent(Android.App.Application.Context, launcher);
            if (!string.IsNullOrEmpty(StartData))
                intent.SetData(Android.Net.Uri.Parse(StartData));
            new Instrumentation().StartActivitySync(intent);

            // The splash screen waits two seconds and then starts MainActivity, which loads the app;
            // wait for its first page (or, once a Forms activity is on top, until it has been quiet
            // for NoPageCap without showing one).
            var clock = System.Diagnostics.Stopwatch.StartNew();
            var lastRan = TimeSpan.Zero;
            while (Xamarin.Forms.Application.Current?.MainPage == null && clock.Elapsed < StartCap)
            {
                try
                {
                    if (phone.RunPending())
                        lastRan = clock.Elapsed;
                    else if (CrossCurrentActivity.Current?.Activity is FormsAppCompatActivity && clock.Elapsed - lastRan > NoPageCap)
                        break;
                    else
                        Thread.Sleep(2);
                }
                catch (Exception e)
                {
                    Interpreter.AppError(output, e);
                    lastRan = clock.Elapsed;
                }
            }
            if (Xamarin.Forms.Application.Current?.MainPage == null)
                output.Add("error: the app showed no page (Application.Current.MainPage is " + (Xamarin.Forms.Application.Current == null ? "not loaded" : "null") + " after " + (int)clock.Elapsed.TotalSeconds + " s)");
            _interpreter.Settle(output);
            return string.Join("\n", output);
        }

        /// <summary>The activity marked [Activity(MainLauncher = true)] in the NORROVIO.Droid assembly.</summary>
        private static Type FindLauncher()
        {
            var assembly = Assembly.Load(new AssemblyName("NORROVIO.Droid"));
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            foreach (var type in types.OrderBy(t => t.FullName, StringComparer.Ordinal))
            {
                foreach (var attribute in type.GetCustomAttributesData())
                {
                    if (attribute.AttributeType.FullName != "Android.App.ActivityAttribute")
                        continue;
                    if (attribute.NamedArguments.Any(a => a.MemberName == "MainLauncher" && a.TypedValue.Value is bool b && b))
                        return type;
                }
            }
            throw new InvalidOperationException("NORROVIO.Droid has no activity marked [Activity(MainLauncher = true)]");
        }

        private sealed class Job
        {
            public readonly string CommandLine;
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public string Output;
            public Exception Failure;

            public Job(string commandLine) => CommandLine = commandLine;
        }

        /// <summary>The phone's side of the commands, on the Android stand-in.</summary>
        private sealed class Phone : IPhone
        {
            public bool RunPending() => Looper.MainLooper.RunPending();

            public void RunFor(TimeSpan time) => Looper.MainLooper.RunFor(time);

            public string NativeUrl(VisualElement element) => NativeWebView(element)?.Url;

            public bool AppClosed => CrossCurrentActivity.Current?.Activity == null;

            public bool SendToWebPage(VisualElement element, string data)
            {
                var web = NativeWebView(element);
                if (web == null)
                    return false;
                foreach (var bridge in web.JavascriptInterfaces.Values)
                {
                    if (bridge == null)
                        continue;
                    foreach (var method in bridge.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                    {
                        if (!IsExportedAs(method, "invokeAction"))
                            continue;
                        // A page's script calls the bridge on a WebView thread on a phone; here it comes on
                        // the main thread, which the app's code handles alike.
                        method.Invoke(bridge, new object[] { data });
                        return true;
                    }
                }
                throw new InvalidOperationException("the web page's JavaScript interfaces have no method exported as invokeAction");
            }

            private static bool IsExportedAs(MethodInfo method, string name)
            {
                foreach (var attribute in method.GetCustomAttributesData())
                {
                    if (attribute.AttributeType.FullName != "Java.Interop.ExportAttribute")
                        continue;
                    if (attribute.ConstructorArguments.Any(a => a.Value as string == name)
                        || attribute.NamedArguments.Any(a => a.MemberName == "Name" && a.TypedValue.Value as string == name))
                        return true;
                }
                return false;
            }

            /// <summary>The Android.Webkit.WebView that the element's renderer made, or null.</summary>
            private static Android.Webkit.WebView NativeWebView(VisualElement element)
            {
                object renderer = Platform.GetRenderer(element);
                if (renderer == null)
                    return null;
                for (var type = renderer.GetType(); type != null; type = type.BaseType)
                {
                    var control = type.GetProperty("Control", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    if (control != null && control.GetIndexParameters().Length == 0)
                        return control.GetValue(renderer) as Android.Webkit.WebView;
                }
                return null;
            }

            public bool PressBack()
            {
                var activity = CrossCurrentActivity.Current?.Activity;
                if (activity == null)
                    return false;
                if (activity is FormsAppCompatActivity forms)
                {
                    forms.OnBackPressed();
                    return true;
                }
                var back = activity.GetType().GetMethod("OnBackPressed", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
                if (back == null)
                    return false;
                back.Invoke(activity, null);
                return true;
            }
        }
    }
}
