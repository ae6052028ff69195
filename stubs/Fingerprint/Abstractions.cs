// Stand-in for Plugin.Fingerprint: the abstractions the app uses when it asks for a fingerprint
// (LoginPinPageViewModel, TouchIDLandingViewModel, ConfirmPinPageViewModel): the request it builds
// with a title, a reason and the Cancel/Fallback titles, the result it reads (Authenticated,
// Status) and the statuses it compares against.
using System;
using System.Threading.Tasks;

namespace Plugin.Fingerprint.Abstractions
{
    public interface IFingerprint
    {
        /// <summary>Whether the device has a fingerprint sensor that can be used now.</summary>
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);

        /// <summary>Asks the user to authenticate with the request's title and reason.</summary>
        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration config);
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason)
        {
            Title = title;
            Reason = reason;
        }

        /// <summary>The dialog's title.</summary>
        public string Title { get; }

        /// <summary>Why the app asks, shown under the title.</summary>
        public string Reason { get; }

        public string CancelTitle { get; set; }

        public string FallbackTitle { get; set; }

        public bool AllowAlternativeAuthentication { get; set; }
    }

    public class FingerprintAuthenticationResult
    {
        /// <summary>True exactly when Status is Succeeded.</summary>
        public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;

        public FingerprintAuthenticationResultStatus Status { get; set; }

        public string ErrorMessage { get; set; }
    }

    public enum FingerprintAuthenticationResultStatus
    {
        Unknown,
        Succeeded,
        FallbackRequested,
        Failed,
        Canceled,
        TooManyAttempts,
        UnknownError,
        NotAvailable,
        Denied,
    }
}
