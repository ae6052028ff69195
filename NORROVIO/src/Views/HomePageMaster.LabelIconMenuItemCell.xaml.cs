/*
 * Builds a menu row in code: a horizontal row with a bound label and a 20×20 icon, and a one-unit
 * separator below it, stacked vertically inside a ViewCell. Colours come from FindResource, which
 * looks in the page's resources first and then in the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePageMaster : ContentPage
    {
        public HomePageMaster()
        {
            // Loads the page's XAML, which fills the page-level Resources that FindResource checks
            // first.
            InitializeComponent();
        }

        private ViewCell CreateMenuItemCell()
        {
            var titleLabel = new Label
            {
                Margin = new Thickness(5, 0, 0, 0),
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString(""),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = (Color)FindResource(""),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // The label text follows each cell's BindingContext, so one template serves every
            // item.
            titleLabel.SetBinding(Label.TextProperty, "");

            var iconImage = new Image
            {
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Start,
                Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString(""),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 20
            };

            var rowLayout = new StackLayout
            {
                Padding = new Thickness(15, 18, 20, 18),
                BackgroundColor = (Color)FindResource(""),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            // The label is added before the icon and expands to fill, which pushes the icon to the
            // right edge.
            rowLayout.Children.Add(titleLabel);
            rowLayout.Children.Add(iconImage);

            var separator = new BoxView
            {
                HeightRequest = 1,
                Color = (Color)FindResource("")
            };

            var cellLayout = new StackLayout
            {
                BackgroundColor = (Color)FindResource(""),
                AutomationId = ""
            };
            cellLayout.Children.Add(rowLayout);
            // Added after the row, so the separator draws beneath it.
            cellLayout.Children.Add(separator);

            return new ViewCell { View = cellLayout };
        }

        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // Falls back to the application dictionary, whose indexer throws KeyNotFoundException
            // when the key is absent.
            return Application.Current.Resources[key];
        }
    }
}
