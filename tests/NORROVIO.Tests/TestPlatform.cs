/*
 * Sets up the Xamarin.Forms platform hooks and the database that app code reaches through
 * DependencyService, once per test process. Init forces a lazy value whose factory sets
 * Device.PlatformServices and registers FileSQLite as ISQLite. It must run before app code looks
 * up either of them, and later calls do nothing.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using NORROVIO.DB;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace NORROVIO.Tests
{
    /// <summary>
    /// The least of a platform that Xamarin.Forms' DependencyService needs in a test, and a local
    /// SQLite file behind ISQLite, as the phone gives the app's tables.
    /// </summary>
    public static class TestPlatform
    {
        /// <summary>
        /// Lazy&lt;T&gt; runs its factory only once even when parallel tests call Init together;
        /// the bool it returns means nothing.
        /// </summary>
        private static readonly Lazy<bool> started = new Lazy<bool>(() =>
        {
            Device.PlatformServices = new Services();
            DependencyService.Register<ISQLite, FileSQLite>();
            return true;
        });

        public static void Init() => _ = started.Value;

        private class FileSQLite : ISQLite
        {
            private static SQLiteAsyncConnection connection;

            /// <summary>
            /// The connection is static and created on the first call, so every FileSQLite instance
            /// in the process shares one database file. The new Guid in the file name gives each
            /// test process a fresh, empty database in the temp folder.
            /// </summary>
            public SQLiteAsyncConnection GetConnection() =>
                connection ??= new SQLiteAsyncConnection(
                    Path.Combine(Path.GetTempPath(), $"norrovio-tests-{Guid.NewGuid():N}.db3"), storeDateTimeAsTicks: true);
        }

        private class Services : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public string RuntimePlatform => Device.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            /// <summary>
            /// Runs the action at once on the calling thread, and IsInvokeRequired is false, so
            /// main-thread work stays synchronous in tests.
            /// </summary>
            public void BeginInvokeOnMainThread(Action action) => action();
            /// <summary>
            /// There is no ticker, and StartTimer never calls its callback, so Forms animations and
            /// Device timers do not run here.
            /// </summary>
            public Ticker CreateTicker() => null;
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => input;
            public string GetMD5Hash(string input) => input;
            public Color GetNamedColor(string name) => Color.Default;
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
            /// <summary>
            /// Fetching streams by URI and isolated storage throw NotSupportedException, so app
            /// code that uses them fails under this platform.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) { }
            public void QuitApplication() { }
            public void StartTimer(TimeSpan interval, Func<bool> callback) { }
        }
    }
}
