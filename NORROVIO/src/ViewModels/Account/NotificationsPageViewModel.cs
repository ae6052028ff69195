/*
 * Loads the user's notification preferences from NotificationTable into a bindable collection.
 * When the table returns no rows, it first builds four default rows and inserts them. The
 * constructor wires NotificationsPageCommand and starts the load without awaiting it, so
 * NotificationsList stays null until GetNotifications completes. Save writes the whole current
 * list back with UpdateAll and then shows a confirmation popup that is wired to the same command.
 * Cancel closes that alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NORROVIO.DB;
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Resources;
using Prism.Navigation;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace NORROVIO.ViewModels.Account
{
    public class NotificationsPageViewModel : BaseViewModel
    {
        #region Public Properties


        /// <summary>
        /// Replaced as a whole once loading finishes; the setter's change notification is what lets
        /// the bound view pick up the new collection.
        /// </summary>
        private ObservalCollectionExtension<NotificationsModel> notificationsList;
        public ObservalCollectionExtension<NotificationsModel> NotificationsList
        {
            get { return notificationsList; }
            set
            {
                notificationsList = value;
                RaisePropertyChanged(nameof(NotificationsList));
            }
        }

        private NotificationsModel selectedNotification;
        public NotificationsModel SelectedNotification
        {
            get { return selectedNotification; }
            set
            {
                selectedNotification = value;
                RaisePropertyChanged(nameof(SelectedNotification));
            }
        }


        /// <summary>
        /// The string parameter selects the action; any value other than Save or Cancel falls
        /// through the switch and does nothing.
        /// </summary>
        public Command<string> NotificationsPageCommand { get; set; }

        #endregion

        #region Constructor

        public NotificationsPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            NotificationsPageCommand = new Command<string>(NotificationsPageCommandTapped);
            // The returned Task is not awaited, so the constructor returns before the list exists.
            LoadNotifications();
        }

        #endregion

        #region Public Methods


        /// <summary>
        /// Matches the parameter by exact string equality against the resource constants. The
        /// confirmation popup shown after saving receives this same command together with
        /// AppResources.Cancel.
        /// </summary>
        void NotificationsPageCommandTapped(string param)
        {
            switch (param)
            {
                case AppResources.Save:
                   SaveButtonTapped();
                    break;
                case AppResources.Cancel:
                    CancelButtonTapped();
                    break;
            }
        }

        /// <summary>
        /// Delegates to the base class to close the alert popup.
        /// </summary>
        private void CancelButtonTapped()
        {
            CloseValidatorAlert();
        }

        private async void SaveButtonTapped()
        {
            // Hands UpdateAll a snapshot of every item currently in the list, with whatever flag
            // values the models hold at this moment.
            NotificationTable.Instance.UpdateAll(NotificationsList.ToList());
            // Success message and title; the popup's buttons route back through
            // NotificationsPageCommand.
            await PopupHelper.ValidateAlertPopup(AppResources.NotificationSettingsSaveSuccessMessage,
                AppResources.UpdateSucessfullTitle,
     NotificationsPageCommand, AppResources.Ok, null, null, AppResources.Cancel, null, null, null);
        }

        #endregion

        #region Private Methods

        private async Task LoadNotifications()
        {
            // The source is either the stored rows or the freshly seeded defaults.
            var notifications = await GetSavedNotifications();
            NotificationsList = new ObservalCollectionExtension<NotificationsModel>(notifications);
        }

        /// <summary>
        /// Returns stored notification settings, or seeds defaults when the table is empty.
        /// </summary>
        private async Task<List<NotificationsModel>> GetSavedNotifications()
        {
            var notificationList = await NotificationTable.Instance.GetNotifications();
            // An empty table is treated as first use, so the defaults below are created.
            if (notificationList.Count == 0)
            {
                // Only ParkingEnd starts with SMS on and SMS enabled; the other three start with
                // both channels off and only email enabled.
                notificationList = new List<NotificationsModel>();
                notificationList.Add(new NotificationsModel()
                {
                    NotificationsType = AppResources.ParkingEnd,
                    Sms = true,
                    Email = false,
                    IsEnableSms = true,
                    IsEnableEmail = true
                });
                notificationList.Add(new NotificationsModel()
                {
                    NotificationsType = AppResources.ParkingReminder,
                    Sms = false,
                    Email = false,
                    IsEnableSms = false,
                    IsEnableEmail = true
                });
                notificationList.Add(new NotificationsModel()
                {
                    NotificationsType = AppResources.Payment_Reminder,
                    Sms = false,
                    Email = false,
                    IsEnableSms = false,
                    IsEnableEmail = true
                });
                notificationList.Add(new NotificationsModel()
                {
                    NotificationsType = AppResources.VehicleReminder,
                    Sms = false,
                    Email = false,
                    IsEnableSms = false,
                    IsEnableEmail = true
                });
                // Persisting the defaults means the next load finds four rows and skips this
                // branch.
                NotificationTable.Instance.InsertAll(notificationList);
            }

            return notificationList;
        }

        #endregion
    }
}
