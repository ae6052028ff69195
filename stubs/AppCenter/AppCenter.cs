// Stand-in for Microsoft.AppCenter: AppCenter.Start(appSecret, typeof(Analytics), typeof(Crashes)),
// as App.OnStart calls it. Nothing is sent anywhere: it prints the services it was asked to start.
using System;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>Starts the given App Center services; here it only prints their names.</summary>
        public static void Start(string appSecret, params Type[] services)
        {
            var names = (services ?? Array.Empty<Type>()).Where(t => t != null).Select(t => t.Name);
            Console.Out.WriteLine("[appcenter] start " + string.Join(", ", names));
        }
    }
}
