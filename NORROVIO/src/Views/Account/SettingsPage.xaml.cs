/*
 * Code-behind for a compiled XAML settings page that captures its binding context as a settings
 * view model each time the page appears.
 */
namespace NORROVIO.Views.Account {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;


    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class SettingsPage : global::Xamarin.Forms.ContentPage {

        private global::NORROVIO.ViewModels.Account.SettingsPageViewModel viewModel;

        public SettingsPage() {
            this.InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The as-cast leaves the field null when the binding context is unset or of another
            // type.
            viewModel = BindingContext as global::NORROVIO.ViewModels.Account.SettingsPageViewModel;
        }
    }
}
