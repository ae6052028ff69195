/*
 * Builds a menu row cell in code. It has an icon and a title bound to the row's item, a fixed
 * arrow image and a thin divider, with colors taken from resources. FindResource checks the page's
 * own resources before the application's, so a page entry overrides an app-wide one with the same
 * key. Each call to CreateMenuItemCell returns a new cell.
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
            BackgroundColor = Color.FromHex("#4D0000");
        }

        private ViewCell CreateMenuItemCell()
        {
            var icon = new Image
            {
                HeightRequest = 20d,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 20d
            };
            // The path resolves against the cell's BindingContext, which is normally the list item
            // the cell shows.
            icon.SetBinding(Image.SourceProperty, "ICON_BINDING_PATH");

            var title = new Label
            {
                Margin = new Thickness(5d, 0d, 0d, 0d),
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("FONT_SIZE"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = (Color)FindResource("TITLE_TEXT_COLOR_KEY"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            title.SetBinding(Label.TextProperty, "TITLE_BINDING_PATH");

            var arrow = new Image
            {
                HeightRequest = 20d,
                HorizontalOptions = LayoutOptions.Start,
                Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString("ARROW_IMAGE_SOURCE"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 20d
            };

            var row = new StackLayout
            {
                Padding = new Thickness(15d, 18d, 20d, 18d),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                AutomationId = "MENU_ITEM_AUTOMATION_ID"
            };
            // Children are laid out left to right in the order they are added, so the title, with
            // FillAndExpand, pushes the arrow to the far end.
            row.Children.Add(icon);
            row.Children.Add(title);
            row.Children.Add(arrow);

            var divider = new BoxView
            {
                HeightRequest = 1d,
                Color = (Color)FindResource("DIVIDER_COLOR_KEY")
            };

            // The default orientation is vertical, so the divider sits under the row.
            var container = new StackLayout
            {
                BackgroundColor = (Color)FindResource("MENU_ITEM_BACKGROUND_COLOR_KEY")
            };
            container.Children.Add(row);
            container.Children.Add(divider);

            return new ViewCell { View = container };
        }

        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The indexer throws if the key is missing here too, and callers cast the result, so a
            // wrongly typed entry also throws.
            return Application.Current.Resources[key];
        }
    }
}
