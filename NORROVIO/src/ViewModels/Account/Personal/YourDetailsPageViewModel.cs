/*
 * Backs a personal-details screen by copying the signed-in customer's name, mobile, email, default
 * address and marketing choice out of SessionManager into bindable properties each time the page
 * is navigated to. While loading, it scores which details are present and exposes that score as a
 * text percentage, a 0–1 progress value and an all-complete flag. A single string-keyed command
 * either opens an edit page for one detail or changes the marketing choice. Marketing changes go
 * to the service first, and the local flag is set from the outcome, so the switch and the session
 * copy reflect what the service accepted.
 */
using NORROVIO.Utilities;
using Prism.Navigation;
using Prism.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using NORROVIO.Helper;
using Newtonsoft.Json;
using uz;
using NORROVIO.Models;

namespace NORROVIO.ViewModels.Account.Personal
{
    /// <summary>
    /// Loaded data lives in the bound properties and Customer, which OnNavigatingTo rebuilds from
    /// the session each time.
    /// </summary>
    public class YourDetailsPageViewModel : BaseViewModel
    {

        private bool isMarketingAllowed;
        /// <summary>
        /// Setting this also writes through to the session's account info, when there is one, and
        /// keeps the yes/no check pair and the marketing text consistent.
        /// </summary>
        public bool IsMarketingAllowed
        {
            get { return isMarketingAllowed; }
            set
            {
                isMarketingAllowed = value;
                if (SessionManager.Instance.CustomerDetail != null)
                {
                    SessionManager.Instance.CustomerDetail.MppAccountInfo.MarketingAllowed = value;
                }


                // YesChecked and NoChecked are always set as opposites, so exactly one option
                // shows as selected.
                if (isMarketingAllowed)
                {
                    YesChecked = true;
                    NoChecked = false;
                    MarketingText = afg.SG();
                }
                else
                {
                    YesChecked = false;
                    NoChecked = true;
                    MarketingText = afg.Sg();
                }

                RaisePropertyChanged(afg.SH());
            }
        }
        private string marketingText = string.Empty;
        public string MarketingText
        {
            get { return marketingText; }
            set { marketingText = value; RaisePropertyChanged(afg.JR()); }
        }
        private bool yesChecked;
        public bool YesChecked
        {
            get { return yesChecked; }
            set { yesChecked = value; RaisePropertyChanged(afg.fi()); }
        }
        private bool noChecked;
        public bool NoChecked
        {
            get { return noChecked; }
            set { noChecked = value; RaisePropertyChanged(afg.fK()); }
        }

        /// <summary>
        /// The four Is…Empty flags start true and are cleared by OnNavigatingTo when the matching
        /// detail is present.
        /// </summary>
        private bool isNameEmpty = true;
        public bool IsNameEmpty
        {
            get { return isNameEmpty; }
            set
            {
                isNameEmpty = value;
                RaisePropertyChanged(afg.iq());
            }
        }

        private bool isAddressEmpty = true;
        public bool IsAddressEmpty
        {
            get { return isAddressEmpty; }
            set
            {
                isAddressEmpty = value;
                RaisePropertyChanged(afg.iw());
            }
        }

        private bool isEmailEmpty = true;
        public bool IsEmailEmpty
        {
            get { return isEmailEmpty; }
            set
            {
                isEmailEmpty = value;
                RaisePropertyChanged(afg.iu());
            }
        }

        private bool isMobileEmpty = true;
        public bool IsMobileEmpty
        {
            get { return isMobileEmpty; }
            set
            {
                isMobileEmpty = value;
                RaisePropertyChanged(afg.@is());
            }
        }

        /// <summary>
        /// True only when the raw score reaches its maximum of 50, i.e. every scored detail is
        /// present.
        /// </summary>
        private bool allDetailsUpdated;
        public bool AllDetailsUpdated
        {
            get { return allDetailsUpdated; }
            set
            {
                allDetailsUpdated = value;
                RaisePropertyChanged(afg.io());
            }
        }

        /// <summary>
        /// Filled from the session in OnNavigatingTo and handed as a whole object to the name edit
        /// page.
        /// </summary>
        public CustomerModel Customer { get; set; }

        private string displayCustomerName;
        public string DisplayCustomerName
        {
            get { return displayCustomerName; }
            set
            {
                displayCustomerName = value;
                RaisePropertyChanged(afg.JA());
            }
        }

        private string mobileNumber;
        public string MobileNumber
        {
            get { return mobileNumber; }
            set
            {
                mobileNumber = value;
                RaisePropertyChanged(afg.hx());
            }
        }

        private string email;
        public string Email
        {
            get { return email; }
            set
            {
                email = value;
                RaisePropertyChanged(afg.Ew());
            }
        }

        private string address;
        public string Address
        {
            get { return address; }
            set
            {
                address = value;
                RaisePropertyChanged(afg.JL());
            }
        }

        /// <summary>
        /// Raw completion score from 0 to 50; the public properties double it so it reads as 0–100.
        /// </summary>
        private int completePercentage;
        public string CompletePercentageStr
        {
            // For example, a score of 35 is shown as "70" followed by the suffix string.
            get { return (completePercentage * 2).ToString() + afg.Sh(); }
            set
            {
                // A value that fails to parse leaves the score at 0.
                Int32.TryParse(value, out int mynumber);
                completePercentage = mynumber;
                RaisePropertyChanged(afg.im());
                // The property's getter always recomputes from completePercentage, so this
                // assignment serves to raise its change notification after the score is updated.
                completePercentageProgress = completePercentage;
            }
        }
        public double completePercentageProgress
        {
            // Scales the doubled score to 0–1 for a progress bar, e.g. 35 → 70 / 100 = 0.7.
            get { return Convert.ToDouble(completePercentage) * 2 / 100; }
            set
            {
                value = completePercentage * 2 / 100;
                RaisePropertyChanged(afg.@in());
            }
        }
        public Command YourDetailCommand
        {
            get;
            set;
        }
        public YourDetailsPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            // The command parameter is a string key that OnYourDetailCommand matches to one
            // action.
            YourDetailCommand = new Command<string>(OnYourDetailCommand);
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // The score is reset and Customer replaced so values from an earlier visit do not
            // carry over.
            completePercentage = 0;
            Customer = new CustomerModel();

            if (SessionManager.Instance.CustomerDetail != null)
            {

                Customer.FirstName = SessionManager.Instance.CustomerDetail.MppAccountInfo.FirstName;
                Customer.LastName = SessionManager.Instance.CustomerDetail.MppAccountInfo.LastName;
                Customer.MobileNumber = SessionManager.Instance.CustomerDetail.MppAccountInfo.MobileNumber;
                Customer.Email = SessionManager.Instance.CustomerDetail.MppAccountInfo.Email;
                // Assigned through the property so the yes/no state and marketing text are set
                // along with the flag.
                IsMarketingAllowed = SessionManager.Instance.CustomerDetail.MppAccountInfo.MarketingAllowed;
            }

            DisplayCustomerName = string.Format(afg.SI(), Customer.FirstName, Customer.LastName);
            MobileNumber = Customer.MobileNumber;
            Email = Customer.Email;
            Address = this.GetDefaultAddress();


            // First and last name are worth 5 each, and either one clears IsNameEmpty.
            if (!string.IsNullOrEmpty(Customer.FirstName))
            {
                completePercentage = completePercentage + 5;
            }
            if (!string.IsNullOrEmpty(Customer.LastName))
            {
                completePercentage = completePercentage + 5;
            }
            if (completePercentage > 0)
            {
                IsNameEmpty = false;
            }

            // These 10 are added whatever the data, so the lowest possible score is 10 (20%);
            // mobile, email and address add 10 each, up to 50.
            completePercentage = completePercentage + 10;
            if (!string.IsNullOrEmpty(MobileNumber))
            {
                completePercentage = completePercentage + 10;
                IsMobileEmpty = false;
            }
            if (!string.IsNullOrEmpty(Email))
            {
                completePercentage = completePercentage + 10;
                IsEmailEmpty = false;
            }
            if (!string.IsNullOrEmpty(Address))
            {
                completePercentage = completePercentage + 10;
                IsAddressEmpty = false;
            }

            // Worked example: first name, email and no address give 5 + 10 + 10 = 25, so the flag
            // is false and the screen shows 50% with progress 0.5.
            if (completePercentage < 50)
            {
                AllDetailsUpdated = false;
            }
            else { AllDetailsUpdated = true; }
            // Sending the score through the string setter parses it back and raises notifications
            // for both the text and the progress value.
            CompletePercentageStr = completePercentage.ToString() ?? afg.aA();
        }

        private string GetDefaultAddress()
        {
            // The null-conditional chain yields null when there is no customer detail or account
            // info; that case and an empty list both return an empty string.
            List<AddressModel> extractList = SessionManager.Instance.CustomerDetail?.MppAccountInfo?.Addresses;
            if (extractList != null && extractList.Any())
            {
                // The first address marked default wins; if none is marked, the first address in
                // the list is used.
                AddressModel defaultAddress = extractList.FirstOrDefault(r => r.isDefault);
                if (defaultAddress == null)
                {
                    defaultAddress = extractList[0];
                }
                // Parts that are null, empty or whitespace are skipped, so an address whose parts
                // are all blank becomes an empty string and is not counted as present.
                List<string> finalAddress = new List<string>();
                if (!string.IsNullOrWhiteSpace(defaultAddress.houseName))
                {
                    finalAddress.Add(defaultAddress.houseName);
                }
                if (!string.IsNullOrWhiteSpace(defaultAddress.houseNumber))
                {
                    finalAddress.Add(defaultAddress.houseNumber);
                }
                if (!string.IsNullOrWhiteSpace(defaultAddress.street))
                {
                    finalAddress.Add(defaultAddress.street);
                }
                if (!string.IsNullOrWhiteSpace(defaultAddress.townCity))
                {
                    finalAddress.Add(defaultAddress.townCity);
                }
                if (!string.IsNullOrWhiteSpace(defaultAddress.county))
                {
                    finalAddress.Add(defaultAddress.county);
                }
                if (!string.IsNullOrWhiteSpace(defaultAddress.postCode))
                {
                    finalAddress.Add(defaultAddress.postCode);
                }

                // Parts are joined in a fixed order: house name, house number, street, town or
                // city, county, postcode.
                return string.Join(afg.kc(), finalAddress);
            }

            return string.Empty;
        }

        private void OnYourDetailCommand(string val)
        {
            // Guards are tested from top to bottom against strings from afg, and a key that
            // matches none of them does nothing.
            switch (val)
            {
                case var @case when @case == afg.Jb():
                    NavigateToEditName();
                    break;
                case var case1 when case1 == afg.JQ():
                    DeclineMarketing();
                    break;
                case var case2 when case2 == afg.JF():
                    NavigateToEditMobile();
                    break;
                case var case3 when case3 == afg.JI():
                    NavigateToEditEmail();
                    break;
                case var case4 when case4 == afg.jz():
                    CloseValidatorAlert();
                    break;
                case var case5 when case5 == afg.Jp():
                    AllowMarketing();
                    break;
                case var case6 when case6 == afg.JM():
                    NavigateToEditAccount();
                    break;
            }
        }

        private async void DeclineMarketing()
        {
            // Already declined: the flag is re-applied without a service call, which refreshes the
            // yes/no state and text.
            if (!isMarketingAllowed)
            {
                IsMarketingAllowed = false;
            }
            else
            {

                // On failure the flag is put back to true, so the UI returns to the choice the
                // service still holds.
                if (await UpdateMarketingAllowed(false))
                {
                    IsMarketingAllowed = false;
                }
                else
                {
                    IsMarketingAllowed = true;
                }
            }
        }

        /// <summary>
        /// Mirror of DeclineMarketing: only a change from declined to allowed calls the service,
        /// and a failed call leaves the flag false.
        /// </summary>
        private async void AllowMarketing()
        {
            if (isMarketingAllowed)
            {
                IsMarketingAllowed = true;
            }
            else
            {

                if (await UpdateMarketingAllowed(true))
                {
                    IsMarketingAllowed = true;
                }
                else
                {
                    IsMarketingAllowed = false;
                }
            }
        }

        /// <summary>
        /// Returns true only on a successful service response; every other path shows an alert and
        /// returns false, so callers keep the previous choice.
        /// </summary>
        private async Task<bool> UpdateMarketingAllowed(bool marketingAllowed)
        {
            // With no connection it returns before IsBusy is set or any request is built.
            if (!SettingHelper.IsConnected())

            {
                PopupHelper.InternetConnectionAlert(afg.kV(), BaseViewModelCommand);
                return false;
            }

            IsBusy = true;
            // The body is a one-element list of PatchModel whose value is the bool's text form
            // ("True" or "False").
            string json = JsonConvert.SerializeObject(new List<PatchModel>()
            {
                new PatchModel()
                {
                    op = afg.Ky(),
                    path = afg.Tz(),
                    value = marketingAllowed.ToString()
                }
            });

            var response = await ServiceHelper.A(json);
            switch (response.HelperResponseState)
            {
                case ServiceResponseState.Success:
                    var success = (YourDetailResponse)response.HelperSuccessObject;
                    IsBusy = false;
                    return true;

                case ServiceResponseState.Fail:
                    IsBusy = false;
                    aks = response.HelperFailureObject;
                    // The popup is awaited here, so the caller gets false only after it has been
                    // shown.
                    await PopupHelper.ValidateAlertPopup(afg.kV(), afg.pK(), BaseViewModelCommand, AlertMessageLabel: afg.HQ(), SecondAlertMessageLabel: afg.pl(), CancelButtonText: afg.mQ());

                    break;
                case ServiceResponseState.None:
                    IsBusy = false;
                    PopupHelper.ServiceNotAvailableAlert(afg.kV(), BaseViewModelCommand);
                    break;
            }

            // Reached only from the Fail and None branches, or from a state value no case matches;
            // IsBusy is cleared on each of these paths.
            IsBusy = false;
            return false;
        }

        private void NavigateToEditAccount()
        {
            // Each edit method builds a new parameter set, adds under the same afg.rs() key a
            // value telling the target which edit to show, and opens the same page, afg.SJ().
            NavigationPageParameters = new NavigationParameters();
            NavigationPageParameters.Add(afg.rs(), afg.rv());
            NavigationPageParameters.Add(afg.rW(), afg.Si());
            NavigationService.NavigateAsync(afg.SJ(), NavigationPageParameters);

        }

        private void NavigateToEditEmail()
        {
            NavigationPageParameters = new NavigationParameters();
            NavigationPageParameters.Add(afg.rs(), afg.PK());
            // The current email is passed so the edit page can start from it.
            NavigationPageParameters.Add(afg.rV(), Email);
            NavigationService.NavigateAsync(afg.SJ(), NavigationPageParameters);

        }

        private void NavigateToEditMobile()
        {
            NavigationPageParameters = new NavigationParameters();
            NavigationPageParameters.Add(afg.rs(), afg.rU());
            // The current mobile number is passed so the edit page can start from it.
            NavigationPageParameters.Add(afg.ru(), MobileNumber);
            NavigationService.NavigateAsync(afg.SJ(), NavigationPageParameters);

        }
        private void NavigateToEditName()
        {
            NavigationPageParameters = new NavigationParameters();
            NavigationPageParameters.Add(afg.rs(), afg.rT());
            // The whole Customer object is passed, so the edit page receives both first and last
            // name together.
            NavigationPageParameters.Add(afg.rt(), Customer);
            NavigationService.NavigateAsync(afg.SJ(), NavigationPageParameters);

        }

    }
}
