// Stand-in for Microsoft.AppCenter.Crashes: Crashes.TrackError(ex), which the app calls in its
// catch blocks to report a handled error. Nothing is sent anywhere: it prints the error's type and
// message (and any properties) to Console.Error.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            var line = exception == null
                ? "[appcenter] error: (no exception)"
                : $"[appcenter] error: {exception.GetType().FullName}: {exception.Message}";
            if (properties != null && properties.Count > 0)
                line += " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
            Console.Error.WriteLine(line);
        }
    }
}
