/*
 * Builds a list cell in code as a one-row, two-column grid, with a text label in the first column
 * and a small image in the second. Tapping anywhere on the grid runs a command taken from a named
 * element on this page. The label shows the cell's item passed through a converter. Styles and
 * converters are looked up with FindResource, which checks page resources before application
 * resources.
 */
using NORROVIO.Controls;
using Xamarin.Forms;

namespace NORROVIO.Views
{
    public partial class MapPage : ContentPage, ISwipeCallBack
    {
        private ViewCell CreateItemCell()
        {
            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString(uz.afg.sS())
            });
            grid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString(uz.afg.ss())
            });

            var tapGesture = new TapGestureRecognizer();
            // The command's source is an element found by name on this page rather than the cell's
            // binding context, so every cell shares one command.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding(uz.afg.sT(), source: this.FindByName<object>(uz.afg.mZ())));
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(uz.afg.Ou()));
            grid.GestureRecognizers.Add(tapGesture);

            var label = new Label();
            // SelfPath binds to the whole binding context of the cell, meaning its item, which the
            // converter turns into display text.
            label.SetBinding(Label.TextProperty,
                new Binding(Binding.SelfPath, converter: (IValueConverter)FindResource(uz.afg.O())));
            // Tail truncation keeps long text on one line so it does not push the image out of the
            // second column.
            label.LineBreakMode = LineBreakMode.TailTruncation;
            label.VerticalOptions = LayoutOptions.CenterAndExpand;
            label.HorizontalOptions = LayoutOptions.StartAndExpand;
            label.Style = (Style)FindResource(uz.afg.aZ());
            grid.Children.Add(label);

            var image = new Image
            {
                HeightRequest = 15d,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Source = uz.afg.DR()
            };
            Grid.SetRow(image, 0);
            // The label has no row or column set, so it stays in column 0; the image needs its
            // column set to 1 to sit beside it.
            Grid.SetColumn(image, 1);
            grid.Children.Add(image);

            return new ViewCell { View = grid };
        }

        /// <summary>
        /// Page resources win over application resources with the same key, and the application
        /// indexer throws KeyNotFoundException when neither holds the key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
