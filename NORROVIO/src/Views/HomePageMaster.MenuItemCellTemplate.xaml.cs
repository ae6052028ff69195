/*
 * Builds, in code, the list cell for one side-menu entry: an icon and a title bound to the item's
 * data, then a fixed arrow image, in a horizontal row above a one-unit separator line. Colours are
 * read from the running application's resource dictionary, so Application.Current and those
 * resources must exist before CreateCell is called.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePageMaster : ContentPage
    {
        private sealed class MenuItemCellTemplate
        {
            private const string ItemBackgroundColorKey = "";
            private const string ItemTextColorKey = "";
            private const string SeparatorColorKey = "";
            private const string ItemAutomationId = "";
            private const string IconBindingPath = "";
            private const string TitleBindingPath = "";
            private const string TitleFontSize = "";
            private const string ArrowImageSource = "";

            /// <summary>
            /// Builds a new ViewCell on every call, typed as object; its bindings resolve against
            /// whatever BindingContext the list gives the cell.
            /// </summary>
            internal object CreateCell()
            {
                var icon = new Image
                {
                    HeightRequest = 20d,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 20d
                };
                // Only the image source follows the item; the size stays fixed at 20 by 20.
                icon.SetBinding(Image.SourceProperty, new Binding(IconBindingPath));

                // The font size is parsed from a string by FontSizeConverter, with invariant
                // culture so decimal text parses the same in every locale.
                var title = new Label
                {
                    Margin = new Thickness(5d, 0d, 0d, 0d),
                    FontSize = (double)new FontSizeConverter().ConvertFromInvariantString(TitleFontSize),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    TextColor = GetResourceColor(ItemTextColorKey),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                title.SetBinding(Label.TextProperty, new Binding(TitleBindingPath));

                // The arrow source is set once, not bound, so every entry shows the same image.
                var arrow = new Image
                {
                    HeightRequest = 20d,
                    HorizontalOptions = LayoutOptions.Start,
                    Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString(ArrowImageSource),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 20d
                };

                // Thickness order is left, top, right, bottom, giving 15, 18, 20 and 18 units of
                // padding.
                var row = new StackLayout
                {
                    Padding = new Thickness(15d, 18d, 20d, 18d),
                    BackgroundColor = GetResourceColor(ItemBackgroundColorKey),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                row.Children.Add(icon);
                row.Children.Add(title);
                row.Children.Add(arrow);

                var separator = new BoxView
                {
                    HeightRequest = 1d,
                    Color = GetResourceColor(SeparatorColorKey)
                };

                // Uses the default vertical orientation, which stacks the row above the separator.
                var container = new StackLayout
                {
                    BackgroundColor = GetResourceColor(ItemBackgroundColorKey),
                    AutomationId = ItemAutomationId
                };
                container.Children.Add(row);
                container.Children.Add(separator);

                var cell = new ViewCell
                {
                    View = container
                };
                return cell;
            }

            /// <summary>
            /// The cast throws if the key is missing or the stored value is not a Color.
            /// </summary>
            private static Color GetResourceColor(string key)
            {
                return (Color)Application.Current.Resources[key];
            }
        }
    }
}
