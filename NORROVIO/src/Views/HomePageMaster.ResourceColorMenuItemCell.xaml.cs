/*
 * Builds the list cell for one menu entry: a horizontal row with a bound icon, a bound title and a
 * fixed arrow image, followed by a one-unit-high separator, all stacked in a container. Colors
 * come from GetResourceColor, which looks in the page's resources before the application's. Icon
 * and title read their values from the cell's binding context, so each list item fills its own
 * row.
 */
using NORROVIO.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePageMaster : ContentPage
    {
        private ViewCell CreateMenuItemCell()
        {
            var cell = new ViewCell();

            // The container stacks the row above the separator, so every cell carries its own
            // divider line beneath it.
            var container = new StackLayout
            {
                BackgroundColor = GetResourceColor(StringTable.MenuBackgroundColorKey())
            };

            // Thickness takes left, top, right, bottom here: 15 left, 18 top, 20 right, 18 bottom.
            var row = new StackLayout
            {
                Padding = new Thickness(15, 18, 20, 18),
                BackgroundColor = GetResourceColor(StringTable.MenuBackgroundColorKey()),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                AutomationId = StringTable.MenuRowAutomationId()
            };

            var icon = new Image
            {
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 20
            };
            // The binding resolves against the cell's BindingContext, so the icon differs per menu
            // item while the cell layout is shared.
            icon.SetBinding(Image.SourceProperty, StringTable.IconBindingPath());
            row.Children.Add(icon);

            var title = new Label
            {
                Margin = new Thickness(5, 0, 0, 0),
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString(StringTable.TitleFontSize()),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = GetResourceColor(StringTable.MenuTextColorKey()),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            title.SetBinding(Label.TextProperty, StringTable.TitleBindingPath());
            row.Children.Add(title);

            var arrow = new Image
            {
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Start,
                Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString(StringTable.ArrowImageSource()),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 20
            };
            row.Children.Add(arrow);

            container.Children.Add(row);

            var separator = new BoxView
            {
                HeightRequest = 1,
                Color = GetResourceColor(StringTable.SeparatorColorKey())
            };
            container.Children.Add(separator);

            cell.View = container;
            return cell;
        }

        private Color GetResourceColor(string key)
        {
            // Page-level entries take precedence, and the application dictionary is consulted only
            // when this page lacks the key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (Color)value;
            // The indexer throws when the key is absent, and the cast throws when the stored value
            // is not a Color.
            return (Color)Application.Current.Resources[key];
        }
    }
}
