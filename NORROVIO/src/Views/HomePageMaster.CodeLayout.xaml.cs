/*
 * Builds a home-screen master page in code. It styles the page from application resources, then
 * stacks a main menu list and five sub-menu sections in one vertical layout. Each visibility flag,
 * item list and header tap command is bound by path to the view model that Prism auto-wires, so
 * the page itself holds no menu state. CreateSubMenu configures list views that
 * InitializeComponent has already created.
 */
using Prism.Mvvm;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using ListView = Xamarin.Forms.ListView;
using Application = Xamarin.Forms.Application;

namespace NORROVIO.Views
{
    public partial class HomePageMaster : ContentPage
    {
        /// <summary>
        /// All six lists are created at the start of InitializeComponent, because CreateSubMenu
        /// sets properties on the list it receives and would fail on a null one.
        /// </summary>
        private ListView MainMenuListView;
        private ListView AccountMenuListView;
        private ListView BarrierDetailListView;
        private ListView PersonalDetailListView;
        private ListView AboutAppListView;
        private ListView PaymentDetailListView;

        public HomePageMaster()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            MainMenuListView = new ListView();
            AccountMenuListView = new ListView();
            BarrierDetailListView = new ListView();
            PersonalDetailListView = new ListView();
            AboutAppListView = new ListView();
            PaymentDetailListView = new ListView();

            Title = XamlStrings.PageTitle();
            ViewModelLocator.SetAutowireViewModel(this, true);
            BackgroundColor = (Color)GetStaticResource(XamlStrings.BackgroundColorKey());
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            NavigationPage.SetHasNavigationBar(this, false);
            ControlTemplate = (ControlTemplate)GetStaticResource(XamlStrings.ControlTemplateKey());
            Padding = new Thickness(
                (double)GetStaticResource(XamlStrings.PaddingLeftKey()),
                (double)GetStaticResource(XamlStrings.PaddingTopKey()),
                (double)GetStaticResource(XamlStrings.PaddingRightKey()),
                (double)GetStaticResource(XamlStrings.PaddingBottomKey()));

            var root = new StackLayout
            {
                BackgroundColor = (Color)GetStaticResource(XamlStrings.BackgroundColorKey()),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            MainMenuListView.BackgroundColor = Color.Transparent;
            MainMenuListView.HasUnevenRows = true;
            MainMenuListView.SetBinding(IsVisibleProperty, XamlStrings.MainMenuVisiblePath());
            MainMenuListView.SetBinding(ListView.ItemsSourceProperty, XamlStrings.MainMenuItemsPath());
            MainMenuListView.SeparatorVisibility = SeparatorVisibility.None;
            MainMenuListView.ItemTemplate = new DataTemplate(CreateMainMenuCell);
            root.Children.Add(MainMenuListView);

            root.Children.Add(CreateSubMenu(
                XamlStrings.AccountMenuVisiblePath(),
                XamlStrings.AccountMenuHeaderParameter(),
                XamlStrings.AccountMenuHeaderAutomationId(),
                AccountMenuListView,
                null,
                XamlStrings.AccountMenuItemsPath(),
                new DataTemplate(CreateAccountMenuCell)));

            root.Children.Add(CreateSubMenu(
                XamlStrings.BarrierDetailVisiblePath(),
                XamlStrings.BarrierDetailHeaderParameter(),
                XamlStrings.BarrierDetailHeaderAutomationId(),
                BarrierDetailListView,
                XamlStrings.BarrierDetailVisiblePath(),
                XamlStrings.BarrierDetailItemsPath(),
                new DataTemplate(CreateBarrierDetailCell)));

            root.Children.Add(CreateSubMenu(
                XamlStrings.PersonalDetailVisiblePath(),
                XamlStrings.PersonalDetailHeaderParameter(),
                XamlStrings.PersonalDetailHeaderAutomationId(),
                PersonalDetailListView,
                XamlStrings.PersonalDetailVisiblePath(),
                XamlStrings.PersonalDetailItemsPath(),
                new DataTemplate(CreatePersonalDetailCell)));

            root.Children.Add(CreateSubMenu(
                XamlStrings.AboutAppVisiblePath(),
                XamlStrings.AboutAppHeaderParameter(),
                XamlStrings.AboutAppHeaderAutomationId(),
                AboutAppListView,
                null,
                XamlStrings.AboutAppItemsPath(),
                new DataTemplate(CreateAboutAppCell)));

            root.Children.Add(CreateSubMenu(
                XamlStrings.PaymentDetailVisiblePath(),
                XamlStrings.PaymentDetailHeaderParameter(),
                XamlStrings.PaymentDetailHeaderAutomationId(),
                PaymentDetailListView,
                null,
                XamlStrings.PaymentDetailItemsPath(),
                new DataTemplate(CreatePaymentDetailCell)));

            Content = root;
        }

        /// <summary>
        /// Wraps a tappable header and a list in a section whose visibility binds to visiblePath.
        /// Every header binds the same command path; only headerParameter tells the command which
        /// section was tapped.
        /// </summary>
        private StackLayout CreateSubMenu(string visiblePath, string headerParameter, string headerAutomationId,
            ListView listView, string listVisiblePath, string itemsPath, DataTemplate itemTemplate)
        {
            var section = new StackLayout
            {
                BackgroundColor = (Color)GetStaticResource(XamlStrings.BackgroundColorKey()),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            section.SetBinding(IsVisibleProperty, visiblePath);
            section.VerticalOptions = LayoutOptions.FillAndExpand;

            var header = new StackLayout { BackgroundColor = Color.Transparent };
            var headerTap = new TapGestureRecognizer();
            headerTap.SetBinding(TapGestureRecognizer.CommandProperty, XamlStrings.MenuTappedCommandPath());
            headerTap.CommandParameter = headerParameter;
            header.GestureRecognizers.Add(headerTap);

            var titleRow = new StackLayout
            {
                Padding = new Thickness(10d, 15d, 10d, 10d),
                BackgroundColor = Color.Transparent,
                Orientation = StackOrientation.Horizontal,
                AutomationId = headerAutomationId
            };
            titleRow.Children.Add(new Image
            {
                Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString(XamlStrings.HeaderIconSource()),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = HeaderIconWidth
            });
            titleRow.Children.Add(new Label
            {
                Margin = new Thickness(0d, 2d, 0d, 0d),
                FontSize = (double)GetStaticResource(XamlStrings.HeaderFontSizeKey()),
                Text = XamlStrings.HeaderText(),
                TextColor = (Color)GetStaticResource(XamlStrings.HeaderTextColorKey()),
                VerticalOptions = LayoutOptions.CenterAndExpand
            });
            header.Children.Add(titleRow);
            header.Children.Add(new BoxView
            {
                HeightRequest = 1d,
                Color = (Color)GetStaticResource(XamlStrings.SeparatorColorKey())
            });
            section.Children.Add(header);

            listView.BackgroundColor = Color.Transparent;
            listView.HasUnevenRows = true;
            // A null path leaves the list with no visibility binding of its own, so it shows
            // whenever its section does. The barrier and personal detail sections pass their
            // section path here too.
            if (listVisiblePath != null)
            {
                listView.SetBinding(IsVisibleProperty, listVisiblePath);
            }
            listView.SetBinding(ListView.ItemsSourceProperty, itemsPath);
            listView.SeparatorVisibility = SeparatorVisibility.None;
            listView.ItemTemplate = itemTemplate;
            section.Children.Add(listView);

            return section;
        }

        /// <summary>
        /// Returns 20 on Android, 15 on iOS and 0 on any other platform.
        /// </summary>
        private static double HeaderIconWidth
        {
            get
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    return 20d;
                }
                if (Device.RuntimePlatform == Device.iOS)
                {
                    return 15d;
                }
                return 0d;
            }
        }

        /// <summary>
        /// The casts at each call site throw if the stored resource has a different type.
        /// </summary>
        private static object GetStaticResource(string key)
        {
            return Application.Current.Resources[key];
        }
    }
}
