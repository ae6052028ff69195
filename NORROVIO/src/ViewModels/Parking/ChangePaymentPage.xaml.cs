/*
 * Lets the user pick one of their stored payment cards and leave the page, keeping the choice in
 * SessionManager. On arrival, customer details are refreshed first. The card list is then copied
 * from SessionManager.Instance.CardDetails and the previously chosen card is re-selected.
 * Selecting a card writes it straight into SessionManager.Instance.SelectedCard. One
 * string-parameter command sends the page's buttons to going back, confirming the change or adding
 * a card. Going back copies PreviousSelectedCard back into SelectedCard, so the last pick is
 * dropped unless the change is confirmed.
 */
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Utilities;
using Prism.Navigation;
using System;
using System.Linq;
using Xamarin.Forms;

namespace NORROVIO.ViewModels.Parking
{
    public class ChangePaymentPageViewModel : BaseViewModel
    {
        #region Instance Field 

        private ObservalCollectionExtension<Cards> paymentList;

        private Cards selectedPaymentItem;

        private bool isShowSecondaryHeader = true;

        #endregion

        #region Public Properties 

        public ObservalCollectionExtension<Cards> PaymentList
        {
            get
            {
                return paymentList;
            }
            set
            {
                paymentList = value;

                RaisePropertyChanged(nameof(PaymentList));
            }
        }
        public Cards SelectedPaymentItem
        {
            get
            {
                return selectedPaymentItem;
            }
            set
            {
                selectedPaymentItem = value;
                // A null selection leaves SessionManager.Instance.SelectedCard as it was; only a
                // real card is copied into the session.
                if (selectedPaymentItem != null)
                    selectedPayemtItems();
                RaisePropertyChanged(nameof(SelectedPaymentItem));
            }
        }

        public bool IsShowSecondaryHeader
        {
            get
            {
                return isShowSecondaryHeader;
            }
            set
            {
                isShowSecondaryHeader = value;

                RaisePropertyChanged(nameof(IsShowSecondaryHeader));
            }
        }

        public Command ChangePaymentMethodCommand { get; set; }

        #endregion

        #region Constructor 

        public ChangePaymentPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            ChangePaymentMethodCommand = new Command<string>(HandlePayment);

            // This collection is later passed to the add-card page, carrying
            // PageName.ChangePaymentPage under the PreviousSelectedPaymentItem key.
            NavigationPageParameters.Add(Constant.PreviousSelectedPaymentItem, PageName.ChangePaymentPage);
        }

        #endregion

        #region Public Method

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // The comparison ignores case, so an origin of the account page in any letter case
            // hides the secondary header; any other origin keeps its default of shown.
            if (parameters.ContainsKey(Constant.OriginPage) && string.Compare(parameters.GetValue<string>(Constant.OriginPage), Constant.NavigationParameterMyAccountPage, true) == 0)
            {
                IsShowSecondaryHeader = false;
            }

            HandleDataLoad();
        }
        #endregion

        #region Private Method 

        /// <summary>
        /// Waits for the customer detail refresh before reading the session, so the list and the
        /// selection reflect the refreshed data; when CardDetails is null the list keeps its
        /// previous value.
        /// </summary>
        private async void HandleDataLoad()
        {
            await GetMppCustomerDetail();

            if (SessionManager.Instance.CardDetails != null)
            {
                PaymentList = new ObservalCollectionExtension<Cards>(SessionManager.Instance.CardDetails.ToList());
            }

            if (SessionManager.Instance.PreviousSelectedCard != null)
            {
                // Going through the property setter also writes this card into
                // SessionManager.Instance.SelectedCard.
                SelectedPaymentItem = SessionManager.Instance.PreviousSelectedCard;
            }
        }

        private void HandlePayment(string btn)
        {
            switch (btn)
            {
                case Constant.GoBack:
                    HandleGoBack();
                    break;
                case Constant.ChangeCard:
                    ChangeCard();
                    break;
                case Constant.AddNewCard:
                    AddCard();
                    break;
                default: break;
            }
        }

        public void HandleGoBack()
        {
            SessionManager.Instance.SelectedCard = SessionManager.Instance.PreviousSelectedCard;
            NavigationService.GoBackAsync();
        }

        private void ChangeCard()
        {
            // Confirming with no card in the session does nothing, and the user stays on the page.
            if (SessionManager.Instance.SelectedCard != null)
            {
                NavigationService.GoBackAsync();
            }
        }

        private void AddCard()
        {
            NavigationService.NavigateAsync(PageName.AddCardPage, NavigationPageParameters);
        }

        private void selectedPayemtItems()
        {
            SessionManager.Instance.SelectedCard = SelectedPaymentItem;
        }

        /// <summary>
        /// Resets the card the same way HandleGoBack does, then sends a MessagingCenter message
        /// asking the app to return to the parking tab.
        /// </summary>
        public void HandleGoBackButton()
        {
            SessionManager.Instance.SelectedCard = SessionManager.Instance.PreviousSelectedCard;
            NavigationService.GoBackAsync();
            MessagingCenter.Send(Constant.AppNavigateToParkingTab, Constant.ReturnToParkingTab);
        }
        #endregion

    }
}
