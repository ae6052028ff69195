/*
 * Page where the user changes a parking payment option. It caches its view model from
 * BindingContext when it appears, sends the hardware back button either to closing an open
 * validation alert or to the view model's go-back handling, and clears the list selection after
 * each pick.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NORROVIO.ViewModels.Parking;
using NORROVIO.Helper;

				namespace NORROVIO.Views.Parking
				{
					[XamlCompilation(XamlCompilationOptions.Compile)]
					public partial class ChangePaymentPage : ContentPage
					{
                        /// <summary>
                        /// Stays null until OnAppearing runs, or if BindingContext is not a
                        /// ChangePaymentPageViewModel.
                        /// </summary>
                        private ChangePaymentPageViewModel viewModel;

						/// <summary>
						/// Initializes a new instance of the <see cref="ChangePaymentPage"/> class.
						/// </summary>
						public ChangePaymentPage()
						{
                            InitializeComponent ();
						}
						
						/// <summary>
						/// Keeps a reference to the page's ViewModel.
						/// </summary>
						protected override void OnAppearing()
						{
							base.OnAppearing();
                            viewModel = this.BindingContext as ChangePaymentPageViewModel;
						}

                        /// <summary>
                        /// Handles the hardware back button.
                        /// </summary>
                        /// <returns>Always <c>true</c>.</returns>
                        protected override bool OnBackButtonPressed()
                        {
                            // While a validation alert is showing, back only closes that alert and
                            // does not navigate.
                            if (PopupHelper.validateAlertPopup != null)
                            {
                                viewModel.CloseValidatorAlert ();
                                return true;
                            }
                            // Covers a back press that arrives before OnAppearing has cached the
                            // view model.
                            if (viewModel == null)
                            {
                                viewModel = this.BindingContext as ChangePaymentPageViewModel;
                            }
                            viewModel.HandleGoBack ();
                            // Returning true marks the press as handled, so the platform's default
                            // page pop does not also run.
                            return true;
                        }

                        private void PaymentOptionChanged(object sender, SelectedItemChangedEventArgs e)
                        {
                            var mylist = (ListView)sender;
                            // Clearing the selection removes the row highlight, so the same option
                            // can be tapped again.
                            mylist.SelectedItem = null;
                        }
					}
				}
