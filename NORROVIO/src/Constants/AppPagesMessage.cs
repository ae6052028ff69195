// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Messages of the edit-details page's checks.
    /// </summary>
    public static class AppPagesMessage
    {
        public const string ALERTNOTSAVED = "Your changes have not been saved.";
        public const string VALIDATIONERROR = "Please enter a valid e-mail address.";
        /// <summary>
        /// The single-field texts end with a space, which lets several of them follow
        /// VALIDATIONFIELDERROR in one string without extra separators; VALIDATIONERROR and
        /// VALIDATIONERROR_MOBILE have no trailing space.
        /// </summary>
        public const string VALIDATIONERROR_FIRSTNAME = "Please enter your first name. ";
        public const string VALIDATIONERROR_HOUSENAME = "Please enter a house name. ";
        public const string VALIDATIONERROR_HOUSENUMBER = "Please enter a house number. ";
        public const string VALIDATIONERROR_LASTNAME = "Please enter your last name. ";
        public const string VALIDATIONERROR_MOBILE = "Please enter a valid mobile number.";
        public const string VALIDATIONERROR_NOTSAVED = "Your changes were not saved. ";
        public const string VALIDATIONERROR_POSTCODE = "Please enter a valid postcode. ";
        public const string VALIDATIONERROR_TOWNCITY = "Please enter a town or city. ";
        /// <summary>
        /// Ends with a colon and a space, ready for field messages to be appended.
        /// </summary>
        public const string VALIDATIONFIELDERROR = "Please check these details: ";
    }
}
