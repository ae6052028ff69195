/*
 * Wires the page's two password entries so that finishing the current password moves focus to the
 * new one, and finishing the new password clears the page's busy flag.
 */
using NORROVIO.ViewModels.Account.Personal;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Account.Personal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEditNamePage : ContentPage
    {
        /// <summary>
        /// Page constructor.
        /// </summary>
        public AddEditNamePage()
        {
            /// Init page component.
            InitializeComponent();

            // Handlers attach after InitializeComponent, which loads the XAML that creates these
            // named entries.
            currentpassword.Completed += (sender, e) =>
            {
                newpassword.Focus();
            };
            newpassword.Completed += (sender, e) =>
            {
                IsBusy = false;
            };
        }
    }
}
