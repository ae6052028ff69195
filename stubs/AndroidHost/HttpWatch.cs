// The host program: how many of the app's HTTP requests are under way, so that a command is not
// done while the app still waits for an answer (Settle keeps running the looper until it comes).
// It listens to the events .NET's HttpClient raises for each request (HttpHandlerDiagnosticListener:
// System.Net.Http.HttpRequestOut.Start and .Stop, the stop coming also when a request fails).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace NORROVIO.Host
{
    internal static class HttpWatch
    {
        private static int _inFlight;

        /// <summary>Requests started and not yet answered (or failed).</summary>
        public static int InFlight => Volatile.Read(ref _inFlight);

        /// <summary>Starts listening; requests made before this are not counted.</summary>
        public static void Start() => DiagnosticListener.AllListeners.Subscribe(new Listeners());

        private sealed class Listeners : IObserver<DiagnosticListener>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(new Requests(), name => name.StartsWith("System.Net.Http.HttpRequestOut", StringComparison.Ordinal));
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }

        private sealed class Requests : IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                    Interlocked.Increment(ref _inFlight);
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                    Interlocked.Decrement(ref _inFlight);
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }
    }
}
