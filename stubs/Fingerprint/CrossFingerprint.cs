// Stand-in for Plugin.Fingerprint: CrossFingerprint.Current, the device's fingerprint sensor as the
// app calls it (IsAvailableAsync(false), AuthenticateAsync(config)). What the sensor and the user
// would answer comes from the NORROVIO_FINGERPRINT environment variable, read at each call:
// unset or "ok" = available and authenticates; "unavailable" = no sensor; "fail", "cancel",
// "fallback", "toomany" = that outcome. Each authentication prints one line to Console.Out.
using System;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; } = new EnvironmentFingerprint();
    }

    internal sealed class EnvironmentFingerprint : IFingerprint
    {
        private const string Variable = "NORROVIO_FINGERPRINT";

        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
        {
            // This stub ignores the argument and answers from the variable alone;
            // Plugin.Fingerprint asks the device's sensor.
            return Task.FromResult(Setting() != "unavailable");
        }

        /// <summary>
        /// This stub shows no dialog: the outcome comes straight from the variable, and
        /// CancelTitle, FallbackTitle and AllowAlternativeAuthentication are ignored, whereas
        /// Plugin.Fingerprint prompts the user with them.
        /// </summary>
        public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration config)
        {
            if (config == null)
                throw new ArgumentNullException(nameof(config));

            var setting = Setting();
            var result = new FingerprintAuthenticationResult();
            switch (setting)
            {
                case "":
                case "ok":
                    result.Status = FingerprintAuthenticationResultStatus.Succeeded;
                    break;
                case "unavailable":
                    result.Status = FingerprintAuthenticationResultStatus.NotAvailable;
                    result.ErrorMessage = "This device has no fingerprint sensor.";
                    break;
                case "fail":
                    result.Status = FingerprintAuthenticationResultStatus.Failed;
                    result.ErrorMessage = "The fingerprint was not recognised.";
                    break;
                case "cancel":
                    result.Status = FingerprintAuthenticationResultStatus.Canceled;
                    result.ErrorMessage = "The user cancelled.";
                    break;
                case "fallback":
                    result.Status = FingerprintAuthenticationResultStatus.FallbackRequested;
                    result.ErrorMessage = "The user chose the fallback.";
                    break;
                case "toomany":
                    result.Status = FingerprintAuthenticationResultStatus.TooManyAttempts;
                    result.ErrorMessage = "Too many attempts.";
                    break;
                default:
                    result.Status = FingerprintAuthenticationResultStatus.UnknownError;
                    result.ErrorMessage = $"Unrecognised {Variable} value '{setting}'.";
                    break;
            }

            Console.Out.WriteLine($"[fingerprint] {config.Title}: {config.Reason} -> {result.Status}");
            return Task.FromResult(result);
        }

        private static string Setting()
        {
            return (Environment.GetEnvironmentVariable(Variable) ?? string.Empty).Trim().ToLowerInvariant();
        }
    }
}
