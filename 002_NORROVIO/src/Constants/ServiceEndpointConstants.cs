// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Remote configuration tags of the static documents.
    /// </summary>
    public static class ServiceEndpointConstants
    {
        public const string RemoteConfigContentTag = "RemoteConfigContentTag";
        public const string RemoteConfigGuestModeTermsTag = "RemoteConfigGuestModeTermsTag";
        public const string RemoteConfigPrivacyTag = "RemoteConfigPrivacyTag";
        public const string RemoteConfigStaticDataTag = "RemoteConfigStaticDataTag";
        public const string RemoteConfigTermsTag = "RemoteConfigTermsTag";
    }
}
