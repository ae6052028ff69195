// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Remote configuration tags of the static documents.
    /// </summary>
    public static class ServiceEndpointConstants
    {
        /// <summary>
        /// All five tags share the doc/about/ prefix and differ only in their last segment, so
        /// moving that folder means editing each of them.
        /// </summary>
        public const string RemoteConfigContentTag = "doc/about/contactus";
        public const string RemoteConfigGuestModeTermsTag = "doc/about/guestterms";
        public const string RemoteConfigPrivacyTag = "doc/about/privacypolicy";
        public const string RemoteConfigStaticDataTag = "doc/about/aboutus";
        public const string RemoteConfigTermsTag = "doc/about/terms";
    }
}
