/*
 * Loads, lists, adds, activates and removes the customer's saver IDs through ServiceHelper calls,
 * and exposes the result as bindable properties and commands for a Prism/Xamarin.Forms page. Each
 * successful load or apply response rebuilds SaversList from entries whose Status is 1, mirrors
 * them into SessionManager.Instance.CustomerDetail.Promotions, and then recomputes the three
 * visibility flags. Adding a saver is a two-step flow: AddSaverIDDetailsAsync validates the typed
 * ID, and if the service answers 3 the ID is kept in ValidatedSaverID for AddSaverIDActivation to
 * submit with an activation code. Popup buttons route back through SaverIDCommand, whose string
 * parameter picks the follow-up action in SaverIDAction. IsBusy and three separate popup-busy
 * flags keep service calls and each kind of popup from starting twice.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Utilities;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NORROVIO.ViewModels.Account.PaymentDetail
{
    /// <summary>
    /// View model for the saver ID page. All service responses and popup button presses return to
    /// it through async void handlers, so the busy flags are its only guard against running the
    /// same work twice.
    /// </summary>
    public class SaverIDPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field for SaverID. AddSaverIDDetailsAsync sets it from the command parameter
        /// before its empty-text check runs.
        /// </summary>
        string saverID;
        public string SaverID
        {
            get
            {
                return saverID;
            }
            set
            {
                saverID = value;
                RaisePropertyChanged(nameof(SaverID));
            }
        }

        string saverName;
        public string SaverName
        {
            get
            {
                return saverName;
            }
            set
            {
                saverName = value;
                RaisePropertyChanged(nameof(SaverName));
            }
        }

        /// <summary>
        /// True whenever SaversList holds at least one saver. InitializeSaverIDVisiblity sets it to
        /// the opposite of HasNoSaverID.
        /// </summary>
        bool hasSaverID;
        public bool HasSaverID
        {
            get
            {
                return hasSaverID;
            }
            set
            {
                hasSaverID = value;
                RaisePropertyChanged(nameof(HasSaverID));
            }
        }

        bool hasNoSaverID;
        public bool HasNoSaverID
        {
            get
            {
                return hasNoSaverID;
            }
            set
            {
                hasNoSaverID = value;
                RaisePropertyChanged(nameof(HasNoSaverID));
            }
        }

        /// <summary>
        /// Set by InitializeSaverIDVisiblity only when SaversList holds exactly one saver, so it
        /// can be true together with HasSaverID.
        /// </summary>
        bool hasOneSaver;
        public bool HasOneSaver
        {
            get
            {
                return hasOneSaver;
            }
            set
            {
                hasOneSaver = value;
                RaisePropertyChanged(nameof(HasOneSaver));
            }
        }

        /// <summary>
        /// Set to true by SaversListCollectionChanged. Nothing in this class resets it to false.
        /// </summary>
        public bool HasPendingChanges { get; set; }

        /// <summary>
        /// Holds the ID that the validate service answered 3 for. AddSaverIDActivation submits this
        /// value instead of whatever ID its parameter carries.
        /// </summary>
        public string ValidatedSaverID { get; set; }

        /// <summary>
        /// Replaced with a new instance on every rebuild, so code holding the old collection does
        /// not see later changes.
        /// </summary>
        ObservalCollectionExtension<SaversModel> saversList;
        public ObservalCollectionExtension<SaversModel> SaversList
        {
            get
            {
                return saversList;
            }
            set
            {
                saversList = value;
                RaisePropertyChanged(nameof(SaversList));
            }
        }

        string customerId;
        public string CustomerId
        {
            get
            {
                return customerId;
            }
            set
            {
                customerId = value;
                RaisePropertyChanged(nameof(CustomerId));
            }
        }

        /// <summary>
        /// Set while the remove confirmation popup is open. SaverIDAction clears it when that popup
        /// is confirmed or dismissed.
        /// </summary>
        public bool IsPopupBusy { get; set; }
        /// <summary>
        /// Guards the information and verification popups. It is shared by SaverIDInformationAlert
        /// and SaverIDVerificationAlert, so only one of them can be open at a time.
        /// </summary>
        public bool IsInfoPopupBusy { get; set; }
        /// <summary>
        /// Guards the add and activation popups opened by SaverIDAlert and SaverIDActivationAlert.
        /// </summary>
        public bool IsActionPopupBusy { get; set; }

        /// <summary>
        /// The saver chosen for removal. SaverIDRemove stores it, and SaverIDRemoveAction reads it
        /// after the user confirms.
        /// </summary>
        SaversModel SelectedSaversItem { get; set; }

        /// <summary>
        /// Receives the string button parameters from every popup this class opens and hands them
        /// to SaverIDAction.
        /// </summary>
        public Command SaverIDCommand { get; set; }
        public Command SaverIDRemoveCommand { get; set; }
        public Command AddSaverIDCommand { get; set; }
        public Command AddSaverIDActivationCommand { get; set; }

        /// <summary>
        /// GetSaverIDDetails is async void, so it runs until its first await and then lets the
        /// constructor go on to create the commands while the load is still pending.
        /// </summary>
        public SaverIDPageViewModel(INavigationService navigationService)
           : base(navigationService)
        {
            GetSaverIDDetails();
            SaverIDCommand = new Command<string>(SaverIDAction);
            SaverIDRemoveCommand = new Command<SaversModel>(SaverIDRemove);
            AddSaverIDCommand = new Command(AddSaverIDDetailsAsync);
            AddSaverIDActivationCommand = new Command<SaverCommandParameter>(AddSaverIDActivation);
        }

        /// <summary>
        /// GoBackAsync is not awaited, so the MessagingCenter message is sent without waiting for
        /// the navigation to finish.
        /// </summary>
        public void HandleGoBackButton()
        {
            NavigationService.GoBackAsync();
            MessagingCenter.Send<string>(Constants.ClearRetainView, Constants.PaymentDetailRetainView);
        }

        /// <summary>
        /// Loads the customer's savers when the page is created. A null response shows the
        /// service-error alert and leaves SaversList unset.
        /// </summary>
        async void GetSaverIDDetails()
        {
            if (IsBusy)
                return;
            IsBusy = true;

            // The service call below reads the customerId field, so this assignment must happen
            // first.
            CustomerId = SessionManager.Instance.CustomerDetail.CustomerId;

            GetSaverIDResponse response = await ServiceHelper.GetSaverIDService(customerId);

            if (response != null)
            {
                // Runs before SaversList is rebuilt and before the session promotions are added
                // again from the response.
                ClearPromotionsCache();

                SaversList = new ObservalCollectionExtension<SaversModel>();

                foreach (var saverIDDetails in response.Data)
                {
                    // Only entries with Status 1 are shown and mirrored into the session. Every
                    // other entry is skipped.
                    if (saverIDDetails.Status == 1)
                    {
                        // The end date comes from the first promotion of the first carpark, so
                        // each kept entry needs at least one carpark holding at least one
                        // promotion, or the indexing throws.
                        SaversList.Add(new SaversModel
                        {
                            SaverId = saverIDDetails.SaverId,
                            SaverName = saverIDDetails.Name,
                            Description = saverIDDetails.Description,
                            SaverCustomerEntitlementEndDate = saverIDDetails.Carparks[0].Promotions[0].SaverCalculatedCustomerEntitlementEndDate
                        });
                        // The handler is attached after the Add, so only later changes to the
                        // collection, including later Adds in this loop, set HasPendingChanges.
                        SaversList.CollectionChanged += SaversListCollectionChanged;

                        SessionManager.Instance.CustomerDetail.Promotions.Add(new CustomerPromotion()
                        {
                            SaverReferenceId = saverIDDetails.Id,
                            VoucherCode = saverIDDetails.SaverId,
                            PromotionName = saverIDDetails.Name,
                            SaverCalculatedCustomerEntitlementEndDate = saverIDDetails.Carparks[0].Promotions[0].SaverCalculatedCustomerEntitlementEndDate
                        });
                    }
                }

                // Runs after the loop so that the flags reflect the final count of active savers.
                InitializeSaverIDVisiblity();
            }
            else
            {
                PopupHelper.ServiceNotAvailableAlert(CommonResources.ErrorMessageTitleServiceError, BaseViewModelCommand);
            }

            // Cleared on both the success and the failure path, which lets a later load go ahead.
            IsBusy = false;
        }

        /// <summary>
        /// Dispatches popup button parameters. Dismiss cases close the validator popup and clear
        /// the matching busy flags so that the same popup can open again.
        /// </summary>
        void SaverIDAction(string command)
        {
            switch (command)
            {
                // Reopens the add-saver popup, subject to the IsActionPopupBusy guard in
                // SaverIDAlert.
                case Constants.SaverIDRetry:
                    SaverIDAlert();
                    break;
                case Constants.SaverIDRemoveCommand:
                    // Clears IsPopupBusy before the removal runs, so the next remove request can
                    // open a new confirmation.
                    IsPopupBusy = false;
                    SaverIDRemoveAction();
                    break;
                case Constants.SaverIDDismissInfo:
                    CloseValidatorAlert();
                    IsInfoPopupBusy = false;
                    IsPopupBusy = false;
                    break;
                case Constants.SaverIDGotoPolicy:
                    SaverIDInformationAlert(Constants.SaverIDGotoPolicy);
                    break;
                // Accepted but does nothing here.
                case Constants.SaverIDAddNewSaverId:
                    break;
                case Constants.SaverIDLearnMore:
                    SaverIDInformationAlert(Constants.SaverIDLearnMore);
                    break;
                case Constants.SaverIDGotoHelp:
                    SaverIDInformationAlert(Constants.SaverIDGotoHelp);
                    break;
                // Each of these four dismissals clears both the info and the remove-popup flags,
                // whichever popup was actually showing.
                case Constants.SaverIDDismissPopLost:
                case Constants.SaverIDDismissPopNeedHelp:
                case Constants.SaverIDDismissInformation:
                case Constants.SaverIDDismissVerification:
                    IsInfoPopupBusy = false;
                    IsPopupBusy = false;
                    CloseValidatorAlert();
                    break;
                // Closes the add or activation popup and clears IsActionPopupBusy, so SaverIDAlert
                // or SaverIDActivationAlert can open it again.
                case Constants.SaverIDDismissAction:
                    NORROVIO.Helper.PopupHelper.CloseSaverID();
                    IsActionPopupBusy = false;
                    break;

            }
        }

        /// <summary>
        /// Validates a newly typed saver ID in order: null parameter, empty text, the
        /// NumberNewRegex pattern, then a duplicate against SaversList. Each failure shows a
        /// verification alert, clears IsBusy and returns. Only an ID that passes every check is
        /// sent to the validate service.
        /// </summary>
        async void AddSaverIDDetailsAsync(object obj)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            SaverCommandParameter temp = (SaverCommandParameter)obj;
            if(obj == null)
            {
                SaverIDVerificationAlert(CommonResources.SaverIDEmptyText);
                IsBusy = false;
                return;
            }
            // The trimmed-down check uses Convert.ToString, so a null SaverID becomes an empty
            // string and takes the empty-text branch.
            SaverID = Convert.ToString(temp.SaverID);
            if (string.IsNullOrEmpty(SaverID))
            {
                SaverIDVerificationAlert(CommonResources.SaverIDEmptyText);
                IsBusy = false;
                return;
            }
            {
                // The pattern text comes from CommonResources and is built into a new Regex on
                // every call.
                Regex r = new Regex(CommonResources.NumberNewRegex);
                if (!r.IsMatch(temp.SaverID))
                {
                    SaverIDVerificationAlert(CommonResources.SaverIDEmptyInValid);
                    IsBusy = false;
                    return;
                }
                // The duplicate check compares the raw typed text with the stored SaverId, so it
                // is case-sensitive, even though the service receives the upper-cased ID.
                if (SaversList.Any(x => x.SaverId == temp.SaverID))
                {
                    SaverIDVerificationAlert(CommonResources.SaverIDIsAlreadyAddedToListError);
                    IsBusy = false;
                    return;
                }
            }
            // The ID is upper-cased before it is sent. The second argument is null here, where the
            // activation step passes a code.
            var saverValidationResponseModel = await ServiceHelper.ValidateSaverService(temp.SaverID.ToUpper(), null);

            if (saverValidationResponseModel != null)
            {
                // The result code picks the outcome. 1 applies the saver straight away, 3 moves on
                // to the activation-code popup, 5 and 8 report maximum usage, 9 reports the
                // activation start date, 10 reports not eligible, and 0 shows nothing. Every other
                // value shows the invalid-ID alert. A null response shows no alert at all.
                switch (saverValidationResponseModel.VerifySaverResult)
                {
                    case 0:
                        break;
                    case 1:
                        PopupHelper.CloseSaverID();
                        // ApplySaverIDAction is async void, so the apply runs on after this method
                        // has already cleared IsActionPopupBusy and IsBusy.
                        ApplySaverIDAction(temp.SaverID, customerId);
                        break;
                    case 2:
                        SaverIDVerificationAlert(CommonResources.SaverIDInValid);
                        break;
                    case 3:
                        // Stored before the popup changes, because SaverIDActivationAlert shows
                        // this value and AddSaverIDActivation submits it.
                        ValidatedSaverID = temp.SaverID;
                        // The add popup is awaited closed, and its busy flag cleared, before the
                        // activation popup opens. Otherwise the IsActionPopupBusy guard in
                        // SaverIDActivationAlert would block the new popup.
                        await PopupHelper.CloseSaverID();
                        IsActionPopupBusy = false;
                        SaverIDActivationAlert();
                        break;
                    case 4:
                        SaverIDVerificationAlert(CommonResources.SaverIDInValid);
                        break;
                    case 5:
                        SaverIDVerificationAlert(CommonResources.SaverIDReachedMaxUsageErrorText);
                        break;
                    case 6:
                        SaverIDVerificationAlert(CommonResources.SaverIDInValid);
                        break;
                    case 7:
                        SaverIDVerificationAlert(CommonResources.SaverIDInValid);
                        break;
                    case 8:
                        SaverIDVerificationAlert(CommonResources.SaverIDReachedMaxUsageErrorText);
                        break;
                    case 9:
                        // Appends the activation start date, converted to local time and formatted
                        // with a leading space, to the resource text.
                        SaverIDVerificationAlert(CommonResources.SaverIDActivationStartDateText + saverValidationResponseModel.ActivationStartDate.ToLocalTime().ToString(" dd MMM yyyy h:mm tt"));
                        break;
                    case 10:
                        SaverIDVerificationAlert(CommonResources.SaverIDNotEligible);
                        break;
                    default:
                        SaverIDVerificationAlert(CommonResources.SaverIDInValid);
                        break;
                }
            }

            // Reached on every validate outcome, including a null response, and frees both the
            // popup and the busy guards.
            IsActionPopupBusy = false;
            IsBusy = false;
        }

        /// <summary>
        /// Applies a saver that needs no activation code by passing an empty code. Result 1 with
        /// data rebuilds the list the same way the initial load does. Results 2 and 7 show the
        /// invalid-ID alert. Result 0, any other value, or a null response shows the service-error
        /// alert.
        /// </summary>
        async void ApplySaverIDAction(string saverID, string customerId)
        {
            // Uses the ID as it was typed, without the upper-casing applied in the validate call.
            var applySaverIDResponse = await ServiceHelper.ApplySaverService(saverID, string.Empty, customerId);

            if (applySaverIDResponse != null)
            {
                switch (applySaverIDResponse.VerifySaverResult)
                {
                    case 0:
                        PopupHelper.ServiceNotAvailableAlert(CommonResources.ErrorMessageTitleServiceError, BaseViewModelCommand);
                        break;
                    case 1:
                        // A success result with null or empty Data is treated as a service error,
                        // and the current list is kept.
                        if (applySaverIDResponse.Data != null && applySaverIDResponse.Data.Count > 0)
                        {
                            ClearPromotionsCache();

                            SaversList = new ObservalCollectionExtension<SaversModel>();

                            // Same filter and mirroring as GetSaverIDDetails, including the
                            // first-carpark and first-promotion indexing.
                            foreach (var saverIDDetails in applySaverIDResponse.Data)
                            {
                                if (saverIDDetails.Status == 1)
                                {
                                    SaversList.Add(new SaversModel
                                    {
                                        SaverId = saverIDDetails.SaverId,
                                        SaverName = saverIDDetails.Name,
                                        Description = saverIDDetails.Description,
                                        SaverCustomerEntitlementEndDate = saverIDDetails.Carparks[0].Promotions[0].SaverCalculatedCustomerEntitlementEndDate
                                    });
                                    SaversList.CollectionChanged += SaversListCollectionChanged;

                                    SessionManager.Instance.CustomerDetail.Promotions.Add(new CustomerPromotion()
                                    {
                                        SaverReferenceId = saverIDDetails.Id,
                                        VoucherCode = saverIDDetails.SaverId,
                                        PromotionName = saverIDDetails.Name,
                                        SaverCalculatedCustomerEntitlementEndDate = saverIDDetails.Carparks[0].Promotions[0].SaverCalculatedCustomerEntitlementEndDate
                                    });
                                }
                            }

                            InitializeSaverIDVisiblity();
                        }
                        else
                        {
                            PopupHelper.ServiceNotAvailableAlert(CommonResources.ErrorMessageTitleServiceError, BaseViewModelCommand);
                        }
                        break;
                    case 2:
                    case 7:
                        SaverIDVerificationAlert(CommonResources.SaverIDInValid);
                        break;
                    default:
                        PopupHelper.ServiceNotAvailableAlert(CommonResources.ErrorMessageTitleServiceError, BaseViewModelCommand);
                        break;
                }
            }
            else
            {
                PopupHelper.ServiceNotAvailableAlert(CommonResources.ErrorMessageTitleServiceError, BaseViewModelCommand);
            }
        }

        /// <summary>
        /// Second step of adding a saver. It takes the activation code from the popup parameter and
        /// the ID from ValidatedSaverID, checks both for empty text and the code against
        /// ActivationCodeRegEx, and then calls the apply service with both values upper-cased.
        /// </summary>
        async void AddSaverIDActivation(SaverCommandParameter obj)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // Overwrites the parameter's ID, so the submitted ID is always the one the validate
            // service accepted, or empty if none was stored yet.
            obj.SaverID = ValidatedSaverID;

            if (string.IsNullOrEmpty(obj.SaverID))
            {
                SaverIDVerificationAlert(CommonResources.SaverIDEmptyText);
                IsBusy = false;
                return;
            }

            // An empty code is rejected before the pattern check, so the user sees the empty-code
            // message rather than the format message.
            if (string.IsNullOrEmpty(obj.ActivationCode))
            {
                SaverIDVerificationAlert(CommonResources.SaverIDActivationCodeEmptyError);
                IsBusy = false;
                return;
            }

            // A code that fails the pattern shows the format alert, and no service call is made.
            Regex r = new Regex(CommonResources.ActivationCodeRegEx);
            if (!r.IsMatch(obj.ActivationCode))
            {
                SaverIDVerificationAlert(CommonResources.SaverIDAlreadyInValidFormat);
                IsBusy = false;
                return;
            }

            var applySaverIDResponse = await ServiceHelper.ApplySaverService(obj.SaverID.ToUpper(), obj.ActivationCode.ToUpper(), customerId);

            if (applySaverIDResponse != null)
            {
                // IsBusy is cleared before the result is handled, so the alerts below and
                // SaverSuccessVerification start with the guard already released.
                IsBusy = false;
                switch (applySaverIDResponse.VerifySaverResult)
                {
                    case 0:
                        SaverIDVerificationAlert(CommonResources.ErrorMessageVerifyOTPService);
                        break;
                    case 1:
                        SaverSuccessVerification(applySaverIDResponse);
                        break;
                    case 2:
                        SaverIDVerificationAlert(CommonResources.SaverIDInValid);
                        break;
                    case 4:
                        SaverIDVerificationAlert(CommonResources.SaverIDInValid);
                        break;
                    case 5:
                        SaverIDVerificationAlert(CommonResources.SaverIDReachedMaxUsageErrorText);
                        break;
                    case 6:
                        SaverIDVerificationAlert(CommonResources.SaverIDInValid);
                        break;
                    case 7:
                        SaverIDVerificationAlert(CommonResources.SaverIDInValid);
                        break;
                    case 8:
                        SaverIDVerificationAlert(CommonResources.SaverIDReachedMaxUsageErrorText);
                        break;
                    case 10:
                        SaverIDVerificationAlert(CommonResources.SaverIDNotEligible);
                        break;
                    default:
                        SaverIDVerificationAlert(CommonResources.SaverIDInValid);
                        break;

                }
            }
            else
            {
                IsBusy = false;
                PopupHelper.ServiceNotAvailableAlert(CommonResources.ErrorMessageTitleServiceError, BaseViewModelCommand);
            }
        }

        /// <summary>
        /// Rebuilds SaversList and the session promotions from a successful activation, then clears
        /// all four busy flags and closes the saver popup. It returns true when Data is present. A
        /// null Data shows the service-error alert and returns false. The caller does not await it,
        /// so the bool is not used.
        /// </summary>
        async Task<bool> SaverSuccessVerification(ApplySaverIDResponse result)
        {
            // Unlike ApplySaverIDAction, only null Data is rejected here. An empty list still
            // rebuilds SaversList, leaving it empty and showing the no-saver state.
            if (result.Data != null)
            {
                ClearPromotionsCache();

                SaversList = new ObservalCollectionExtension<SaversModel>();

                foreach (var saverIDDetails in result.Data)
                {
                    if (saverIDDetails.Status == 1)
                    {
                        SaversList.Add(new SaversModel
                        {
                            SaverId = saverIDDetails.SaverId,
                            SaverName = saverIDDetails.Name,
                            Description = saverIDDetails.Description,
                            SaverCustomerEntitlementEndDate = saverIDDetails.Carparks[0].Promotions[0].SaverCalculatedCustomerEntitlementEndDate
                        });
                        SaversList.CollectionChanged += SaversListCollectionChanged;

                        SessionManager.Instance.CustomerDetail.Promotions.Add(new CustomerPromotion()
                        {
                            SaverReferenceId = saverIDDetails.Id,
                            VoucherCode = saverIDDetails.SaverId,
                            PromotionName = saverIDDetails.Name,
                            SaverCalculatedCustomerEntitlementEndDate = saverIDDetails.Carparks[0].Promotions[0].SaverCalculatedCustomerEntitlementEndDate
                        });
                    }
                }

                InitializeSaverIDVisiblity();

                // All the popup flags are reset here because the activation popup and any
                // verification popups are being closed together.
                IsActionPopupBusy = false;
                IsBusy = false;
                IsInfoPopupBusy = false;
                IsPopupBusy = false;
                PopupHelper.CloseSaverID();
                return true;
            }

            // IsActionPopupBusy stays set on this path, so the activation popup can only be
            // reopened after a dismiss clears it.
            PopupHelper.ServiceNotAvailableAlert(CommonResources.ErrorMessageTitleServiceError, BaseViewModelCommand);
            return false;
        }

        /// <summary>
        /// Derives the three visibility flags from the list count. For example, a count of 0 gives
        /// HasNoSaverID only, a count of 1 gives HasSaverID and HasOneSaver, and a count of 3 gives
        /// HasSaverID alone.
        /// </summary>
        void InitializeSaverIDVisiblity()
        {
            if (this.SaversList.Count > 0)
            {
                HasSaverID = true;
                HasNoSaverID = false;
                HasOneSaver = false;
            }
            else
            {
                HasSaverID = false;
                HasNoSaverID = true;
                HasOneSaver = false;
            }
            
            // Checked after the branches, so for a count of 1 it overrides the false that the
            // first branch set.
            if(this.saversList.Count == 1)
            {
                HasOneSaver = true;
            }
        }

        /// <summary>
        /// Asks for confirmation before removing a saver. The Yes button sends SaverIDRemoveCommand
        /// and the back button sends SaverIDDismissInfo, both through SaverIDCommand.
        /// </summary>
        async void SaverIDRemove(SaversModel obj)
        {
            // Stored before the busy check, so a tap made while a confirmation is already open
            // changes which saver the open confirmation will remove.
            SelectedSaversItem = obj;

            if (IsPopupBusy)
                return;
            IsPopupBusy = true;
            await PopupHelper.ValidateAlertPopup(CommonResources.SaverIDRemoveHeaderQuestion,
                                                 CommonResources.SaverIDRemoveQuestion,
                                                 SaverIDCommand,
                                                 CommonResources.SaverIDRemoveBackText,
                                                 CommonResources.SaverIDRemoveYesText,
                                                 null,
                                                 Constants.SaverIDDismissInfo,
                                                 Constants.SaverIDRemoveCommand);
        }

        /// <summary>
        /// Removes SelectedSaversItem through the service. On a response with Data, it removes the
        /// item from SaversList, which also sets HasPendingChanges through the handler, then
        /// removes the matching session promotion and recomputes the flags.
        /// </summary>
        async void SaverIDRemoveAction()
        {
            if (IsBusy)
                return;
            IsBusy = true;

            // The confirmation popup is closed before the service call, so it does not stay on
            // screen while the call runs.
            CloseValidatorAlert();

            GetSaverIDResponse response = await ServiceHelper.RemoveSaverService(SelectedSaversItem, CustomerId);

            if (response != null && response.Data != null)
            {
                SaversList.Remove(SelectedSaversItem);

                // Matches on VoucherCode, which the rebuild loops fill from SaverId, and only the
                // first match is removed.
                CustomerPromotion promotion = SessionManager.Instance.CustomerDetail.Promotions.FirstOrDefault(promo => promo.VoucherCode == SelectedSaversItem.SaverId);
                if (promotion != null)
                {
                    SessionManager.Instance.CustomerDetail.Promotions.Remove(promotion);
                }

                InitializeSaverIDVisiblity();
            }
            else
            {
                PopupHelper.ServiceNotAvailableAlert(CommonResources.ErrorMessageTitleServiceError, BaseViewModelCommand);

            }

            IsBusy = false;
        }

        /// <summary>
        /// Shows the learn-more, policy or help text, depending on the parameter. Any other
        /// parameter still sets IsInfoPopupBusy but opens no popup, so a dismiss must clear the
        /// flag.
        /// </summary>
        async void SaverIDInformationAlert(string commandParameter)
        {
            if (IsInfoPopupBusy)
                return;
            IsInfoPopupBusy = true;

            switch (commandParameter)
            {
                case Constants.SaverIDLearnMore:
                    await PopupHelper.ValidateAlertPopup(CommonResources.SaverIDLearnMoreInformation,
                                                         CommonResources.SaverIDClear,
                                                         SaverIDCommand,
                                                         CommonResources.SaverIDOK,
                                                         null,
                                                         null,
                                                         Constants.SaverIDDismissInformation);
                    break;
                case Constants.SaverIDGotoPolicy:
                    await PopupHelper.ValidateAlertPopup(CommonResources.SaverIDPolicyInformation,
                                                         CommonResources.SaverIDClear,
                                                         SaverIDCommand,
                                                         CommonResources.SaverIDOK,
                                                         null,
                                                         null,
                                                         Constants.SaverIDDismissInformation);
                    break;
                case Constants.SaverIDGotoHelp:
                    await PopupHelper.ValidateAlertPopup(CommonResources.SaverIDHelpInformation,
                                                         CommonResources.SaverIDClear,
                                                         SaverIDCommand,
                                                         CommonResources.SaverIDOK,
                                                         null,
                                                         null,
                                                         Constants.SaverIDDismissInformation);
                    break;
            }
        }

        /// <summary>
        /// Opens the add-saver popup. Its submission goes to AddSaverIDCommand and its dismissal
        /// goes to SaverIDDismissAction through SaverIDCommand.
        /// </summary>
        async void SaverIDAlert()
        {
            if (IsActionPopupBusy)
                return;
            IsActionPopupBusy = true;
            await PopupHelper.SaverIDAlert(null,
                null,
                null,
                CommonResources.SaverIDAlertButtonText,
                null,
                Constants.SaverIDLearnMore,
                null,
                CommonResources.SaverIDAddNewSaverId,
                CommonResources.SaverIDAlertTitle,
                SaverIDCommand,
                AddSaverIDCommand,
                null,
                Constants.SaverIDDismissAction,
                false,
                true);
        }

        /// <summary>
        /// Opens the same popup in its activation form. It passes ValidatedSaverID and a help
        /// parameter, and sends submissions to AddSaverIDActivationCommand, so the entered code
        /// reaches AddSaverIDActivation.
        /// </summary>
        async void SaverIDActivationAlert()
        {
            if (IsActionPopupBusy)
                return;
            IsActionPopupBusy = true;
            await PopupHelper.SaverIDAlert(null,
                ValidatedSaverID,
                null,
                CommonResources.SaverIDAlertButtonText,
                null,
                Constants.SaverIDLearnMore,
                Constants.SaverIDGotoHelp,
                CommonResources.SaverIDActivationPopupremindMeLater,
                CommonResources.SaverIDAlertTitle,
                SaverIDCommand,
                AddSaverIDActivationCommand,
                null,
                Constants.SaverIDDismissAction,
                true,
                true);
        }

        /// <summary>
        /// Attached to SaversList by each rebuild loop, so any change after the first Add,
        /// including a removal, marks the page as having pending changes.
        /// </summary>
        void SaversListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            HasPendingChanges = true;
        }

        #region Command Methods

        /// <summary>
        /// Shows a one-button alert whose dismissal sends SaverIDDismissVerification. If an info or
        /// verification popup is already open, the new message is dropped without being shown.
        /// </summary>
        async void SaverIDVerificationAlert(string alertText)
        {
            if (IsInfoPopupBusy)
                return;
            IsInfoPopupBusy = true;

            await PopupHelper.ValidateAlertPopup(alertText,
                                                 CommonResources.SaverIDClear,
                                                 SaverIDCommand,
                                                 CommonResources.SaverIDOK,
                                                 null,
                                                 null,
                                                 Constants.SaverIDDismissVerification);
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Public, so the page can close the validate popup as well. It is also called on every
        /// dismiss path in SaverIDAction and before a removal.
        /// </summary>
        public void CloseValidatorAlert()
        {
            PopupHelper.CloseValidateAlertPopup();
        }

        #endregion
    }
}
