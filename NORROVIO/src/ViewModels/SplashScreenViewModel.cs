/*
 * Chooses the first page after startup: a pending reset-password flag in the session sends the
 * user to the login page with a reset parameter set to true; otherwise first-time users go to the
 * tutorial and everyone else to the main page. Navigation goes through the Prism navigation
 * service handed to the base class, using relative page-name URIs.
 */
using System;
using Prism.Commands;
using Prism.Navigation;
using NORROVIO.Utilities;
using NORROVIO.Models;
using NORROVIO.Views;
using Xamarin.Forms;

namespace NORROVIO.ViewModels
{
    public class SplashScreenViewModel : BaseViewModel
    {
        //==========================================================================================
        // Constructor
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SplashScreenViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">Navigation service.</param>
        public SplashScreenViewModel(INavigationService navigationService) : base(navigationService)
        {

        }

        #endregion

        //==========================================================================================
        // Methods
        #region Methods

        /// <summary>
        /// Redirects to the appropriate page after manual startup.
        /// </summary>
        public void InitApplicationPage()
        {
            // The reset case is checked before the first-time check, so it wins even for a
            // first-time user.
            if (SessionManager.Instance.IsResetPassword)
            {
                NavigationParameters navParams = new NavigationParameters();
                navParams.Add(AppResources.ResetPasswordKey, true);
                NavigationService.NavigateAsync(new Uri(AppResources.LoginPageName, UriKind.Relative), navParams);
                // Cleared once navigation has been requested so a later call falls through to the
                // tutorial or main page; because NavigateAsync is not awaited, this runs before
                // navigation finishes.
                SessionManager.Instance.IsResetPassword = false;
            }
            else
            {
                if (App.IsFirstTimeUser)
                {
                    NavigationService.NavigateAsync(new Uri(AppResources.TutorialPageName, UriKind.Relative));
                }
                else
                {
                    NavigationService.NavigateAsync(new Uri(AppResources.MainPageName, UriKind.Relative));
                }
            }
        }

        #endregion

    }
}
