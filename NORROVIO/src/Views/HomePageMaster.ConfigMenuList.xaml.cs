/*
 * Builds the side menu of the home master page from string flags in config and shows it in the
 * XAML list MenuList. The constructor picks one of five fixed item lists from
 * isHomePageContentImage, isHomePageMenuInMaster and isUseCpp, then always appends a logout entry.
 * It hides the page when the menu is in the master, and wires selection and focus handlers. The
 * cell template is built in code by CreateMenuItemCell and binds to each item's Icon and Name.
 * Unfocused clears the selection, so tapping the same entry again raises ItemSelected again.
 */
using NORROVIO.Infrastructure;
using NORROVIO.Model;
using NORROVIO.Resources;
using NORROVIO.ViewModels;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePageMaster : ContentPage
    {
        /// <summary>
        /// Chooses the menu items by config flags, then sets up MenuList's source, template and
        /// handlers.
        /// </summary>
        public HomePageMaster ()
		{
			// Must run first: MenuList and the other named XAML elements exist only after the XAML
			// is loaded, and the code below uses them.
			InitializeComponent();

            // Starts empty, so when image content is on but the menu is not in the master, no
            // branch fills it and the list ends up holding only the logout entry.
            var homePageMenuList = new List<HomePageMasterMenuItem>();

            // Flags are strings compared exactly with "true", so "True", "1" or null all take the
            // false path.
            if (config.isHomePageContentImage == "true")
            {
                // In image mode only the master-menu case gets items: six entries, with Id 0 to 5,
                // and no document, event or Q&A pages.
                if(config.isHomePageMenuInMaster == "true")
                {
                    homePageMenuList = new List<HomePageMasterMenuItem>
                    {
                        new HomePageMasterMenuItem { Id = 0, Name = AppResources.MenuNoticeBoard, Icon = "icon_menu_notice.png", TargetType = typeof(NewsPage) },
                        new HomePageMasterMenuItem { Id = 1, Name = AppResources.MenuCalendar, Icon = "icon_menu_calendar.png", TargetType = typeof(SchedulPage) },
                        new HomePageMasterMenuItem { Id = 2, Name = AppResources.MenuDirectory, Icon = "icon_menu_directory.png", TargetType = typeof(DirectoryPage) },
                        new HomePageMasterMenuItem { Id = 3, Name = AppResources.MenuFoodMenu, Icon = "icon_menu_foodmenu.png", TargetType = typeof(FoodMenuPage) },
                        new HomePageMasterMenuItem { Id = 4, Name = AppResources.MenuReport, Icon = "icon_menu_report.png", TargetType = typeof(ReportPage) },
                        new HomePageMasterMenuItem { Id = 5, Name = AppResources.MenuPayment, Icon = "icon_menu_payment.png", TargetType = typeof(PaymentPage) },
                    };
                }
            }
            else
            {
                // Without image content, this flag and isUseCpp choose among four lists that share
                // the first seven pages and differ only at the end.
                if (config.isHomePageMenuInMaster == "true")
                {
                    // With isUseCpp, the Q&A page is added after the payment page, giving nine
                    // entries with Id 0 to 8.
                    if (config.isUseCpp == "true")
                    {
                        homePageMenuList = new List<HomePageMasterMenuItem>
                        {
                            new HomePageMasterMenuItem { Id = 0, Name = AppResources.MenuNoticeBoard, Icon = "icon_menu_notice.png", TargetType = typeof(NewsPage) },
                            new HomePageMasterMenuItem { Id = 1, Name = AppResources.MenuCalendar, Icon = "icon_menu_calendar.png", TargetType = typeof(SchedulPage) },
                            new HomePageMasterMenuItem { Id = 2, Name = AppResources.MenuDirectory, Icon = "icon_menu_directory.png", TargetType = typeof(DirectoryPage) },
                            new HomePageMasterMenuItem { Id = 3, Name = AppResources.MenuDocument, Icon = "icon_menu_document.png", TargetType = typeof(DocumentPage) },
                            new HomePageMasterMenuItem { Id = 4, Name = AppResources.MenuFoodMenu, Icon = "icon_menu_foodmenu.png", TargetType = typeof(FoodMenuPage) },
                            new HomePageMasterMenuItem { Id = 5, Name = AppResources.MenuReport, Icon = "icon_menu_report.png", TargetType = typeof(ReportPage) },
                            new HomePageMasterMenuItem { Id = 6, Name = AppResources.MenuEvent, Icon = "icon_menu_event.png", TargetType = typeof(EventPage) },
                            new HomePageMasterMenuItem { Id = 7, Name = AppResources.MenuPayment, Icon = "icon_menu_payment.png", TargetType = typeof(PaymentPage) },
                            new HomePageMasterMenuItem { Id = 8, Name = AppResources.MenuQA, Icon = "icon_menu_qa.png", TargetType = typeof(QAPage) },
                        };
                    }
                    else
                    {
                        // Same as the list above without the Q&A entry: eight entries, Id 0 to 7.
                        homePageMenuList = new List<HomePageMasterMenuItem>
                        {
                            new HomePageMasterMenuItem { Id = 0, Name = AppResources.MenuNoticeBoard, Icon = "icon_menu_notice.png", TargetType = typeof(NewsPage) },
                            new HomePageMasterMenuItem { Id = 1, Name = AppResources.MenuCalendar, Icon = "icon_menu_calendar.png", TargetType = typeof(SchedulPage) },
                            new HomePageMasterMenuItem { Id = 2, Name = AppResources.MenuDirectory, Icon = "icon_menu_directory.png", TargetType = typeof(DirectoryPage) },
                            new HomePageMasterMenuItem { Id = 3, Name = AppResources.MenuDocument, Icon = "icon_menu_document.png", TargetType = typeof(DocumentPage) },
                            new HomePageMasterMenuItem { Id = 4, Name = AppResources.MenuFoodMenu, Icon = "icon_menu_foodmenu.png", TargetType = typeof(FoodMenuPage) },
                            new HomePageMasterMenuItem { Id = 5, Name = AppResources.MenuReport, Icon = "icon_menu_report.png", TargetType = typeof(ReportPage) },
                            new HomePageMasterMenuItem { Id = 6, Name = AppResources.MenuEvent, Icon = "icon_menu_event.png", TargetType = typeof(EventPage) },
                            new HomePageMasterMenuItem { Id = 7, Name = AppResources.MenuPayment, Icon = "icon_menu_payment.png", TargetType = typeof(PaymentPage) },
                        };
                    }
                }
                else
                {
                    // When the menu is not in the master, payment is left out, and isUseCpp puts
                    // Q&A in its place at Id 7.
                    if (config.isUseCpp == "true")
                    {
                        homePageMenuList = new List<HomePageMasterMenuItem>
                        {
                            new HomePageMasterMenuItem { Id = 0, Name = AppResources.MenuNoticeBoard, Icon = "icon_menu_notice.png", TargetType = typeof(NewsPage) },
                            new HomePageMasterMenuItem { Id = 1, Name = AppResources.MenuCalendar, Icon = "icon_menu_calendar.png", TargetType = typeof(SchedulPage) },
                            new HomePageMasterMenuItem { Id = 2, Name = AppResources.MenuDirectory, Icon = "icon_menu_directory.png", TargetType = typeof(DirectoryPage) },
                            new HomePageMasterMenuItem { Id = 3, Name = AppResources.MenuDocument, Icon = "icon_menu_document.png", TargetType = typeof(DocumentPage) },
                            new HomePageMasterMenuItem { Id = 4, Name = AppResources.MenuFoodMenu, Icon = "icon_menu_foodmenu.png", TargetType = typeof(FoodMenuPage) },
                            new HomePageMasterMenuItem { Id = 5, Name = AppResources.MenuReport, Icon = "icon_menu_report.png", TargetType = typeof(ReportPage) },
                            new HomePageMasterMenuItem { Id = 6, Name = AppResources.MenuEvent, Icon = "icon_menu_event.png", TargetType = typeof(EventPage) },
                            new HomePageMasterMenuItem { Id = 7, Name = AppResources.MenuQA, Icon = "icon_menu_qa.png", TargetType = typeof(QAPage) },
                        };
                    }
                    else
                    {
                        // Smallest non-image list: the seven shared pages, Id 0 to 6.
                        homePageMenuList = new List<HomePageMasterMenuItem>
                        {
                            new HomePageMasterMenuItem { Id = 0, Name = AppResources.MenuNoticeBoard, Icon = "icon_menu_notice.png", TargetType = typeof(NewsPage) },
                            new HomePageMasterMenuItem { Id = 1, Name = AppResources.MenuCalendar, Icon = "icon_menu_calendar.png", TargetType = typeof(SchedulPage) },
                            new HomePageMasterMenuItem { Id = 2, Name = AppResources.MenuDirectory, Icon = "icon_menu_directory.png", TargetType = typeof(DirectoryPage) },
                            new HomePageMasterMenuItem { Id = 3, Name = AppResources.MenuDocument, Icon = "icon_menu_document.png", TargetType = typeof(DocumentPage) },
                            new HomePageMasterMenuItem { Id = 4, Name = AppResources.MenuFoodMenu, Icon = "icon_menu_foodmenu.png", TargetType = typeof(FoodMenuPage) },
                            new HomePageMasterMenuItem { Id = 5, Name = AppResources.MenuReport, Icon = "icon_menu_report.png", TargetType = typeof(ReportPage) },
                            new HomePageMasterMenuItem { Id = 6, Name = AppResources.MenuEvent, Icon = "icon_menu_event.png", TargetType = typeof(EventPage) }
                        };
                    }
                }
            }
            // Added after every branch, so logout is always the last row. Its Id of -1 sets it
            // apart from the list entries, which are numbered from 0 in their list order.
            homePageMenuList.Add(new HomePageMasterMenuItem
            { Id = -1, Name = AppResources.Logout, Icon = "icon_menu_logout.png",
                TargetType = typeof(HomePage) });

            // Chained assignment: IsVisible is set to false and that value is then stored in
            // MyAppAbarVisibility. Both change only when the menu lives in the master.
            if (config.isHomePageMenuInMaster == "true") { MyAppAbarVisibility = IsVisible = false; }

            // The list is assigned once here. Later changes to homePageMenuList would not reach
            // the view, because a plain List raises no change notifications.
            MenuList.ItemsSource = homePageMenuList;
            // Lets each row take the height of its template, which is set by the row padding and
            // the one-unit separator rather than by a fixed row height.
            MenuList.HasUnevenRows = true;
            // Clears any Style assigned to MenuList, so the look comes from the properties set
            // here and from the cell template.
            MenuList.Style= null;
            // Works with the handler below: when the list loses focus the selection is cleared, so
            // the same item can be picked again.
            MenuList.Unfocused += (sender, e) => ListView_Unfocused(sender, e);
            // Forwards every selection with a fixed third argument of 0.
            MenuList.ItemSelected += (sender, e) => ListView_ItemSelected(sender,e, 0);

            // The factory runs once for each cell the list creates. Each cell gets its own views,
            // and its bindings resolve against the row's HomePageMasterMenuItem.
            MenuList.ItemTemplate = new DataTemplate(CreateMenuItemCell);
        }

        /// <summary>
        /// Builds one row: the bound icon, the bound name, a fixed "next" arrow, and a thin
        /// separator below them.
        /// </summary>
        private static object CreateMenuItemCell()
        {
            // Fixed 20 by 20 size, so icons of any pixel size line up in one column.
            var icon = new Image
            {
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 20,
            };
            // Binds by property name, so renaming Icon on HomePageMasterMenuItem through nameof
            // keeps this binding valid.
            icon.SetBinding(Image.SourceProperty, nameof(HomePageMasterMenuItem.Icon));

            // Expands to fill the row, which pushes the arrow image to the right edge.
            var name = new Label
            {
                Margin = new Thickness(5, 0, 0, 0),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            // Name holds the localized AppResources text chosen in the constructor.
            name.SetBinding(Label.TextProperty, nameof(HomePageMasterMenuItem.Name));

            // The outer vertical stack holds the row and then its separator, so each cell draws
            // its own bottom line.
            StackLayout contentLayout = new StackLayout
            {
                BackgroundColor = Color.FromHex(MyColor.barTextColor),
                Children =
                {
                    new StackLayout {
                        // Thickness order is left, top, right, bottom: 15 on the left, 20 on the
                        // right and 18 above and below. This padding mainly sets the row height
                        // together with the 20-unit icons.
                        Padding = new Thickness(15, 18, 20, 18),
                        BackgroundColor = Color.FromHex(MyColor.barTextColor),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            icon,
                            name,
                            new Image
                            {
                                HeightRequest = 20,
                                HorizontalOptions = LayoutOptions.Start,
                                Source = "icon_menu_next.png",
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                WidthRequest = 20,
                            },
                        }
                    },
                    new BoxView
                    {
                        HeightRequest = 1,
                        Color = Color.FromHex(MyColor.menufontColor),
                    },
                },
            };

            // ItemTemplate expects a Cell, so the layout is wrapped in a ViewCell.
            return new ViewCell { View = contentLayout };
        }

        /// <summary>
        /// Casts sender to ListView, so this handler only fits list views. Setting SelectedItem to
        /// null raises ItemSelected again, with a null item.
        /// </summary>
        void ListView_Unfocused(object sender, FocusEventArgs e) {
            ((ListView)sender).SelectedItem = null;
        }
    }
}
