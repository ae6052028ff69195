// Stand-in for Xamarin.Essentials: Launcher.OpenAsync, which PostQRCodePageViewModel calls with a
// web address. Opening another app is outside this program, so it prints what it was asked to
// open to Console.Out.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            Console.Out.WriteLine($"[launcher] open {uri}");
            return Task.CompletedTask;
        }

        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            return OpenAsync(uri.OriginalString);
        }
    }
}
