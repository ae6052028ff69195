/*
 * Xamarin.Forms page code-behind that fetches its auto-pay view model whenever the page appears
 * and clears any list row selection right after it is made.
 */
using NORROVIO.ViewModels.Payment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Parking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AutoPayPage : ContentPage
    {
        private AutoPayPageViewModel viewModel;

        public AutoPayPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The "as" cast leaves the field null when the binding context is missing or of
            // another type.
            this.viewModel = this.BindingContext as AutoPayPageViewModel;
        }

        /// <summary>
        /// Resetting SelectedItem to null removes the row highlight so the same row can be selected
        /// again.
        /// </summary>
        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem =null; } }}
