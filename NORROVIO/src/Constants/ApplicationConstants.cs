// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// The favourites page's command parameters, navigation keys, messages and routes.
    /// </summary>
    public static class ApplicationConstants
    {
        public const string FavAddConfirmMsg = "Unsaved changes";
        /// <summary>
        /// These values are plain words such as Cancel and Save rather than name-like tokens, so if
        /// one is also shown as a button caption, rewording it changes the parameter too.
        /// </summary>
        public const string FavoriteCommandParam_Cancel = "Cancel";
        public const string FavoriteCommandParam_DiscardChanges = "Discard changes";
        public const string FavoriteCommandParam_OK = "OK";
        public const string FavoriteCommandParam_Save = "Save";
        public const string FavoriteSaveSuccessMsg = "Your favourites have been saved.";
        public const string FavoriteValidateOKIcon = "alert_icon.png";
        public const string FavoritesPageParam_Drag = "FavoritesDrag";
        public const string FavoritesPageParam_Swipe = "FavoritesSwipe";
        public const string FavouriteSaveConfirmMsg = "Do you want to save the changes to your favourites?";
        public const string FavouriteSaveConfirmIcon = "alert_icon.png";
        /// <summary>
        /// FindParkingPageUrl copies a route from AppConstants and GenericServiceNotAvailableMsg a
        /// text from AppResources; a const can only take a constant value, so both sources must be
        /// const for this to compile.
        /// </summary>
        public const string FindParkingPageUrl = AppConstants.NAVIGATE_HOMEPAGE;
        public const string GenericServiceNotAvailableMsg = NORROVIO.AppResources.ServiceError;
        public const string MessagingCenter_NavigationBarClick = "NavigationBarClick";
        public const string NavigationParameter_For = "For";
        public const string NavigationParameter_SearchFromFavourites = "SearchFromFavourites";
    }
}
