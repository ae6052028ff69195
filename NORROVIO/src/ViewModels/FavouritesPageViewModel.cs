/*
 * Lets the user manage saved car-park favourites: it lists them, opens and closes each row's
 * delete area by swiping, deletes rows, and saves the edited list to the service. OnNavigatingTo
 * rebuilds FavouritesList from SessionManager favourites and clears HasPendingChanges. Any later
 * change to the collection sets HasPendingChanges again. Leaving the page goes through
 * HandleGoBack or OnBeforeNavigatingBack, which ask to save through a popup while changes are
 * pending. The popup buttons come back through FavouritesCommand with a string parameter. Leaving
 * itself happens when the NavigationBarClick message arrives, because OnNavigatedTo subscribes
 * that message to GoBackAsync.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Utilities;
using Newtonsoft.Json;
using Prism.Navigation;
using Xamarin.Forms;

namespace NORROVIO.ViewModels
{
    public class FavouritesPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts as Drag. OnNavigatedTo replaces it only when no For parameter is passed, or when
        /// For matches SearchFromFavourites.
        /// </summary>
        string headerCommandParameter = ApplicationConstants.FavoritesPageParam_Drag;
        ObservalCollectionExtension<ManageFavouriteModel> favouritesList;
        bool nofavorites;

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:NORROVIO.ViewModels.FavouritesPageViewModel"/> is swipe started.
        /// </summary>
        /// <value><c>true</c> if is swipe started; otherwise, <c>false</c>.</value>
        public bool IsSwipeStarted
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:NORROVIO.ViewModels.FavouritesPageViewModel"/> is drag started.
        /// </summary>
        /// <value><c>true</c> if is drag started; otherwise, <c>false</c>.</value>
        public bool IsDragStarted
        {
            get;
            set;
        }

        public ObservalCollectionExtension<ManageFavouriteModel> FavouritesList
        {
            get { return favouritesList; }
            set
            {
                favouritesList = value;
                RaisePropertyChanged(nameof(FavouritesList));
            }
        }

        /// <summary>
        /// Gets or sets the header command parameter.
        /// </summary>
        /// <value>The header command parameter.</value>
        public string HeaderCommandParameter
        {
            get { return headerCommandParameter; }
            set
            {
                headerCommandParameter = value;
                RaisePropertyChanged(nameof(HeaderCommandParameter));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:NORROVIO.ViewModels.FavouritesPageViewModel"/> no favorites.
        /// </summary>
        /// <value><c>true</c> if no favorites; otherwise, <c>false</c>.</value>
        public bool NoFavorites
        {
            get { return nofavorites; }
            set
            {
                nofavorites = value;
                RaisePropertyChanged(nameof(NoFavorites));
            }
        }

        /// <summary>
        /// Gets or sets the favourites command.
        /// </summary>
        /// <value>The favourites command.</value>
        public Command FavouritesCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the left swipe command.
        /// </summary>
        /// <value>The left swipe command.</value>
        public Command LeftSwipeCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the right swipe command.
        /// </summary>
        /// <value>The right swipe command.</value>
        public Command RightSwipeCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the delete command.
        /// </summary>
        /// <value>The delete command.</value>
        public Command DeleteCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the tap command.
        /// </summary>
        /// <value>The tap command.</value>
        public Command TapCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Set by any CollectionChanged on FavouritesList and by ExecuteDelete. Cleared when the
        /// page is navigated to and after a successful save, but not when the user discards
        /// changes.
        /// </summary>
        public bool HasPendingChanges
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FavouritesPageViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">Navigation service.</param>
        public FavouritesPageViewModel(INavigationService navigationService)
        : base(navigationService)
        {
            FavouritesCommand = new Command<string>(FavouritesCommandExecute);
            LeftSwipeCommand = new Command<ManageFavouriteModel>(OnLeftSwipeCommand);
            RightSwipeCommand = new Command<ManageFavouriteModel>(OnRightSwipeCommand);
            DeleteCommand = new Command<ManageFavouriteModel>(ExecuteDelete);
            TapCommand = new Command<ManageFavouriteModel>(OnNavigateCommand);
        }

        /// <summary>
        /// Returns true when changes were pending, meaning a save prompt was requested instead of
        /// leaving straight away. The prompt is skipped if a validation popup is already open.
        /// </summary>
        internal bool OnBeforeNavigatingBack()
        {
            if (HasPendingChanges)
            {
                SavePendingChanges();
            }
            return HasPendingChanges;
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            // Cleared before loading, so each visit starts with no pending changes; the listener
            // is only attached once the list is filled.
            HasPendingChanges = false;
            LoadFavouriteList();
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
            // Detaching the message and the collection handler here stops an old page instance
            // from reacting to navigation clicks or list edits after it is left.
            MessagingCenter.Unsubscribe<string>(this, ApplicationConstants.MessagingCenter_NavigationBarClick);
            if (FavouritesList != null)
            {
                FavouritesList.CollectionChanged -= OnCollectionChanged;
            }
        }

        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            HasPendingChanges = true;
        }

        /// <summary>
        /// async void, so callers don't wait for it. FavouritesList is replaced with an empty
        /// collection before any await, which means the view briefly shows an empty list while the
        /// service call runs.
        /// </summary>
        async void LoadFavouriteList()
        {
            FavouritesList = new ObservalCollectionExtension<ManageFavouriteModel>();

            // Service refresh runs only when some favourite has a CarParkCode but no CarPark
            // loaded yet. If every favourite is already resolved, or the list is empty, no call is
            // made.
            if (SessionManager.Instance.Favorites.Any(p => !string.IsNullOrEmpty(p.CarParkCode) && p.CarPark == null))
            {
                IsBusy = true;
                await ServiceHelper.GetFavouriteListAPI();
                IsBusy = false;
            }

            foreach (var item in SessionManager.Instance.Favorites)
            {
                CarParkModel favoritesCarPark = item.CarPark;

                // Favourites whose CarPark is still null after the refresh are left out of the
                // list. Saving sends only the listed rows, so those favourites are not sent.
                if (favoritesCarPark != null)
                {
                    // Address format example: title "Central", postcode parts "AB1" and "2CD" give
                    // "Central, AB1 | 2CD".
                    FavouritesList.Add(new ManageFavouriteModel
                    {
                        CarParkAddress = favoritesCarPark.CarParkTitle + ", " + favoritesCarPark.PostcodePart1 + " | " + favoritesCarPark.PostcodePart2,
                        CarPark = favoritesCarPark
                    });
                }
            }

            NoFavorites = FavouritesList.Count <= 0;
            // Re-attach collection change listener after initial load
            FavouritesList.CollectionChanged += OnCollectionChanged;

        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Leaving the page (back with nothing to save, OK after saving, discarding) is sent as
            // this message; the page goes back when it arrives.
            MessagingCenter.Unsubscribe<string>(this, ApplicationConstants.MessagingCenter_NavigationBarClick);
            MessagingCenter.Subscribe<string>(this, ApplicationConstants.MessagingCenter_NavigationBarClick, sender => NavigationService.GoBackAsync());

            if (parameters.ContainsKey(ApplicationConstants.NavigationParameter_For))
            {
                // The match ignores case. When For is present but has some other value,
                // HeaderCommandParameter keeps its current value.
                if (string.Compare(parameters.GetValue<string>(ApplicationConstants.NavigationParameter_For), ApplicationConstants.NavigationParameter_SearchFromFavourites, true) == 0)
                {
                    HeaderCommandParameter = ApplicationConstants.FavoritesPageParam_Drag;
                }
            }
            else
            {
                HeaderCommandParameter = ApplicationConstants.FavoritesPageParam_Swipe;
            }
        }

        /// <summary>
        /// Favouriteses the command execute.
        /// </summary>
        /// <param name="obj">Object.</param>
        void FavouritesCommandExecute(string obj)
        {
            // Drag and Swipe both mean "leave the page". OK and DiscardChanges close the popup and
            // then send the message that makes the page go back. Cancel only closes the popup and
            // stays on the page. Unknown values are ignored.
            switch (obj)
            {
                case ApplicationConstants.FavoritesPageParam_Drag:
                    HandleGoBack();
                    break;

                case ApplicationConstants.FavoriteCommandParam_Save:
                    SaveFavourite();
                    break;

                case ApplicationConstants.FavoritesPageParam_Swipe:
                    HandleGoBack();
                    break;

                case ApplicationConstants.FavoriteCommandParam_Cancel:
                    CloseValidatorAlert();
                    break;

                case ApplicationConstants.FavoriteCommandParam_OK:
                case ApplicationConstants.FavoriteCommandParam_DiscardChanges:
                    CloseValidatorAlert();
                    MessagingCenter.Send(ApplicationConstants.FavoritesPageParam_Drag, ApplicationConstants.MessagingCenter_NavigationBarClick);
                    break;
                default:
                    break;
            }
        }

        async void OnNavigateCommand(ManageFavouriteModel selectedFavourite)
        {
            // The chosen car park is handed over through SessionManager rather than as a
            // navigation parameter.
            SessionManager.Instance.FindCarPark = selectedFavourite.CarPark;
            await NavigationService.NavigateAsync(new Uri(ApplicationConstants.FindParkingPageUrl, UriKind.Relative), NavigationPageParameters);
        }

        /// <summary>
        /// With nothing to save, it sends the same message that OnNavigatedTo turns into
        /// GoBackAsync. Otherwise it only shows the save prompt, and leaving waits for the user's
        /// answer.
        /// </summary>
        public void HandleGoBack()
        {
            if (HasPendingChanges)
            {
                SavePendingChanges();
            }
            else
            {
                MessagingCenter.Send(ApplicationConstants.FavoritesPageParam_Drag, ApplicationConstants.MessagingCenter_NavigationBarClick);
            }
        }

        /// <summary>
        /// Does nothing unless changes are pending. The request is built from FavouritesList in its
        /// current order, so deletions and row order are both carried into the saved list.
        /// </summary>
        async void SaveFavourite()
        {
            if (HasPendingChanges)
            {
                IsBusy = true;

                List<FavoriteModel> favourites = new List<FavoriteModel>();

                foreach (var favorite in FavouritesList)
                {
                    favourites.Add(new FavoriteModel { CarParkCode = favorite.CarPark.CarParkCode, CarPark = favorite.CarPark });
                }

                ServiceHelperAPIResponseModel saveFavoritesAPIResponse =
                    await ServiceHelper.GetAccountDetailService(JsonConvert.SerializeObject(Extensions.ToList(favourites)));

                // Session favourites and HasPendingChanges are updated only on success. The
                // success popup's OK button returns FavoriteCommandParam_OK through
                // FavouritesCommand, which then navigates back.
                if (saveFavoritesAPIResponse.HelperResponseState == ServiceResponseState.Success)
                {
                    IsBusy = false;
                    SessionManager.Instance.Favorites = new ObservableCollection<FavoriteModel>(favourites);
                    HasPendingChanges = false;
                    await PopupHelper.ValidateAlertPopup(ApplicationConstants.FavoriteSaveSuccessMsg, ApplicationConstants.FavoriteValidateOKIcon, FavouritesCommand, ApplicationConstants.FavoriteCommandParam_OK, null, null, ApplicationConstants.FavoriteCommandParam_OK, null, null);
                }
                else
                {
                    // On failure, HasPendingChanges stays true, so trying to leave again brings
                    // the save prompt back.
                    IsBusy = false;
                    PopupHelper.ServiceNotAvailableAlert(ApplicationConstants.GenericServiceNotAvailableMsg, BaseViewModelCommand);
                }
            }
        }

        async void SavePendingChanges()
        {
            // Checking for an open validation popup stops a second prompt from stacking when back
            // is pressed again while one is showing.
            if (PopupHelper.validateAlertPopup == null)
            {
                // The buttons map to Save, DiscardChanges and Cancel, which
                // FavouritesCommandExecute handles.
                await PopupHelper.ValidateAlertPopup(ApplicationConstants.FavouriteSaveConfirmMsg, ApplicationConstants.FavouriteSaveConfirmIcon, FavouritesCommand, ApplicationConstants.FavoriteCommandParam_Save, ApplicationConstants.FavoriteCommandParam_DiscardChanges, null, ApplicationConstants.FavoriteCommandParam_Cancel, ApplicationConstants.FavoriteCommandParam_DiscardChanges, null, ApplicationConstants.FavAddConfirmMsg);
            }
        }


        void OnLeftSwipeCommand(ManageFavouriteModel obj)
        {
            obj.IsSwiped = false;
        }

        void OnRightSwipeCommand(ManageFavouriteModel obj)
        {

            // Only one row can be open at a time: every row is closed before the chosen one is
            // marked as swiped.
            foreach (var favourite in FavouritesList)
            {
                favourite.IsSwiped = false;
            }
            obj.IsSwiped = true;
        }

        /// <summary>
        /// Executes the delete.
        /// </summary>
        /// <param name="obj">Object.</param>
        public void ExecuteDelete(ManageFavouriteModel obj)
        {
            // The Contains check turns a repeated or stale delete into a no-op, so
            // HasPendingChanges and NoFavorites change only when a row is really removed.
            if (FavouritesList.Contains(obj))
            {
                FavouritesList.Remove(obj);
                HasPendingChanges = true;
                NoFavorites = FavouritesList.Count <= 0;
            }
        }

        /// <summary>
        /// Processes the swiping.
        /// </summary>
        /// <param name="fav">Fav.</param>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        public void ProcessSwiping(ManageFavouriteModel fav, GestureStatus status, double x, double y)
        {
            // Swipe widths range from 0 (closed) to 100 (delete area fully shown). Running moves
            // the row with the finger, Completed snaps it open or closed, and Canceled closes it.
            switch (status)
            {
                case GestureStatus.Running:
                    // A gesture counts as a swipe once it is mostly horizontal and more than 10
                    // units long; after that it keeps counting. For example, x = -8 is ignored,
                    // and x = -30 with y = 5 starts a swipe.
                    if (IsSwipeStarted || (Math.Abs(x) > Math.Abs(y) && Math.Abs(x) > 10))
                    {
                        // An open row can't open further and a closed row can't close further.
                        // With x = 0 neither test is true, so the row width is left as it is.
                        if (x < 0 && fav.IsSwiped || x > 0 && !fav.IsSwiped)
                        {
                            // Can't move DeleteIcon more than its width
                            return;
                        }
                        IsSwipeStarted = true;
                        // Opening one row closes every other row, so at most one delete area
                        // shows.
                        ResetSwipe(fav);

                        if (x < 0)
                            fav.SwipeWidth = Math.Abs(x) < 100 ? Math.Abs(x) : 100;
                        else
                        {
                            var width = fav.SwipeWidth - x;
                            if (fav.IsSwiped)
                            {
                                // On an open row, a right drag measures from fully open: x = 20
                                // gives 80, and x = 130 gives -30, which is clamped to 0.
                                width = 100 - x;
                            }
                            fav.SwipeWidth = width < 0 ? 0 : width;
                        }
                    }
                    break;
                case GestureStatus.Completed:
                    if (!IsSwipeStarted)
                    {
                        return;
                    }

                    if (fav.IsSwiped)
                    {
                        // An open row closes only if dragged below 60. For example, width 50
                        // closes it, while 80 snaps back to 100.
                        if (fav.SwipeWidth < 60)
                        {
                            fav.SwipeWidth = 0;
                            fav.IsSwiped = false;
                        }
                        else
                        {
                            fav.SwipeWidth = 100;
                        }
                    }
                    else
                    {
                        // A closed row opens once dragged past 40. For example, width 45 opens it
                        // fully, and 30 snaps back to 0.
                        if (fav.SwipeWidth > 40)
                        {
                            fav.SwipeWidth = 100;
                            fav.IsSwiped = true;
                        }
                        else
                        {
                            fav.SwipeWidth = 0;
                        }
                    }
                    IsSwipeStarted = false;
                    break;
                case GestureStatus.Canceled:
                    if (!IsSwipeStarted)
                        return;
                    IsSwipeStarted = false;
                    fav.SwipeWidth = 0;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Resets the swipe.
        /// </summary>
        /// <param name="fav">Fav.</param>
        public void ResetSwipe(ManageFavouriteModel fav = null)
        {
            // Uses the backing field directly, so it expects FavouritesList to have been loaded.
            // Passing null, the default, matches no row and closes all of them.
            foreach (var item in favouritesList)
            {
                if (item != fav)
                {
                    item.SwipeWidth = 0;
                    item.IsSwiped = false;
                }
            }
        }
    }
}
