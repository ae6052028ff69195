// generated-constants
namespace NORROVIO
{
    /// <summary>
    /// Names and command parameters of the toggle, vehicle and payment pages.
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// These two equal property names, the form in which a PropertyChanged event names the
        /// property that changed.
        /// </summary>
        public const string IsCheckedPropertyName = "IsChecked";
        public const string TextPropertyName = "Text";
        /// <summary>
        /// Image file names for the off and on states of a toggle.
        /// </summary>
        public const string ToggleNotSelectedImageName = "toggle_off.png";
        public const string ToggleSelectedImageName = "toggle_on.png";
        /// <summary>
        /// From here most values are phrases with spaces rather than identifiers, so any exact
        /// comparison with them depends on case and spacing.
        /// </summary>
        public const string AddAnotherVehicle = "Add another vehicle";
        public const string AddNewCard = "Add new card";
        public const string AlertConfirmButton = "Alert confirm button";
        public const string AlertLearnMore = "Alert learn more";
        /// <summary>
        /// Taken from NavigationConstants.OkCommand, which must itself be a const for this line to
        /// compile.
        /// </summary>
        public const string AlertOkButton = Utilities.NavigationConstants.OkCommand;
        public const string AppNavigateToParkingTab = "App navigate to parking tab";
        public const string AutoPayEnableConfirm = "Auto pay enable confirm";
        public const string ChangeCard = "Change card";
        public const string ChangeVehicle = "Change vehicle";
        public const string EditVehicleParameterName = "Edit vehicle parameter name";
        public const string GoBack = "Go back";
        /// <summary>
        /// NavigationParameterMyAccountPage and OriginPage equal their own names, unlike the
        /// phrase-valued entries around them.
        /// </summary>
        public const string NavigationParameterMyAccountPage = "NavigationParameterMyAccountPage";
        public const string OriginPage = "OriginPage";
        public const string PreviousSelectedPaymentItem = "Previous selected payment item";
        public const string ReturnToParkingTab = "Return to parking tab";
        public const string SelectedVehicle = "Selected vehicle";
    }
}
