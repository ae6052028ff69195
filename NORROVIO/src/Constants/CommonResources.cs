// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Texts, regular expressions and popup buttons of the saver-id page.
    /// </summary>
    public static class CommonResources
    {
        /// <summary>
        /// Matches one or more ASCII letters or digits and nothing else: ^ and $ anchor the whole
        /// input and + requires at least one character, so AB12 matches while AB-12 does not; in
        /// .NET, $ also matches before a final newline, and letters outside A to Z are rejected.
        /// </summary>
        public const string ActivationCodeRegEx = "^[A-Za-z0-9]+$";
        public const string ErrorMessageTitleServiceError = "The service is not available. Please try again later.";
        public const string ErrorMessageVerifyOTPService = "We could not check your saver id. Please try again.";
        /// <summary>
        /// Same pattern as ActivationCodeRegEx, kept as its own constant.
        /// </summary>
        public const string NumberNewRegex = "^[A-Za-z0-9]+$";
        public const string SaverIDActivationCodeEmptyError = "Please enter the activation code.";
        public const string SaverIDActivationPopupremindMeLater = "Activate";
        /// <summary>
        /// Ends with no colon or trailing space, so whatever places the start date after it has to
        /// supply the separator.
        /// </summary>
        public const string SaverIDActivationStartDateText = "This Saver ID can be used from";
        public const string SaverIDAddNewSaverId = "Add";
        public const string SaverIDAlertButtonText = "info_icon.png";
        public const string SaverIDAlertTitle = "Cancel";
        public const string SaverIDAlreadyInValidFormat = "Please enter a valid activation code: letters and digits only.";
        public const string SaverIDClear = "alert_icon.png";
        public const string SaverIDEmptyInValid = "Please enter a valid Saver ID: letters and digits only.";
        public const string SaverIDEmptyText = "Please enter a Saver ID.";
        /// <summary>
        /// The help, learn-more and policy values are full sentences to be shown as they stand.
        /// </summary>
        public const string SaverIDHelpInformation = "Need help with a Saver ID? Contact Customer Services, who can tell you which savers your account can use.";
        public const string SaverIDInValid = "This Saver ID is not recognised.";
        public const string SaverIDIsAlreadyAddedToListError = "This Saver ID has already been added.";
        public const string SaverIDLearnMoreInformation = "A Saver ID gives you a discount on parking. Some need an activation code, which your employer or the offer gives you.";
        public const string SaverIDNotEligible = "You are not eligible for this Saver ID.";
        public const string SaverIDOK = "OK";
        public const string SaverIDPolicyInformation = "Saver IDs are subject to the terms of the offer that issued them.";
        /// <summary>
        /// The error texts from here up to SaverIDIsAlreadyAddedToListError each name one case in
        /// which a Saver ID is refused.
        /// </summary>
        public const string SaverIDReachedMaxUsageErrorText = "This Saver ID has reached its maximum usage.";
        public const string SaverIDRemoveBackText = "Back";
        public const string SaverIDRemoveHeaderQuestion = "Remove this Saver ID?";
        public const string SaverIDRemoveQuestion = "alert_icon.png";
        public const string SaverIDRemoveYesText = "Remove";
    }
}
