/*
 * Builds in code a list cell for a menu item: a vertical stack holding a horizontal row of icon,
 * title and a fixed arrow image, then a one-unit-high divider line. The icon source and title text
 * come from bindings on the cell's binding context, while the colors are read from
 * application-wide resources when the cell is built.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace NORROVIO.Views
{
	public partial class HomePageMaster : ContentPage
	{
	    /// <summary>
	    /// Each call creates a new cell and its own view tree.
	    /// </summary>
	    private ViewCell CreateMenuItemCell()
	    {
	        var cell = new ViewCell();

	        var container = new StackLayout
	        {
	            BackgroundColor = (Color)Application.Current.Resources[""]
	        };

	        // Padding is left 15, top 18, right 20 and bottom 18, so the row is 36 units taller
	        // than its tallest child, which is at least 20.
	        var row = new StackLayout
	        {
	            Padding = new Thickness(15, 18, 20, 18),
	            BackgroundColor = (Color)Application.Current.Resources[""],
	            HorizontalOptions = LayoutOptions.FillAndExpand,
	            Orientation = StackOrientation.Horizontal,
	            AutomationId = ""
	        };

	        var icon = new Image
	        {
	            HeightRequest = 20,
	            HorizontalOptions = LayoutOptions.Start,
	            VerticalOptions = LayoutOptions.CenterAndExpand,
	            WidthRequest = 20
	        };
	        icon.SetBinding(Image.SourceProperty, "");
	        row.Children.Add(icon);

	        // The title's 5-unit left margin separates it from the icon. FillAndExpand lets it
	        // take the width left between the two 20-unit images, which pushes the arrow to the
	        // right edge.
	        var title = new Label
	        {
	            Margin = new Thickness(5, 0, 0, 0),
	            FontSize = (double)new FontSizeConverter().ConvertFromInvariantString(""),
	            HorizontalOptions = LayoutOptions.FillAndExpand,
	            TextColor = (Color)Application.Current.Resources[""],
	            VerticalOptions = LayoutOptions.CenterAndExpand
	        };
	        title.SetBinding(Label.TextProperty, "");
	        row.Children.Add(title);

	        var arrow = new Image
	        {
	            HeightRequest = 20,
	            HorizontalOptions = LayoutOptions.Start,
	            Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString(""),
	            VerticalOptions = LayoutOptions.CenterAndExpand,
	            WidthRequest = 20
	        };
	        row.Children.Add(arrow);

	        container.Children.Add(row);

	        // The divider is added after the row, so it sits beneath it and closes off each cell.
	        var divider = new BoxView
	        {
	            HeightRequest = 1,
	            Color = (Color)Application.Current.Resources[""]
	        };
	        container.Children.Add(divider);

	        cell.View = container;
	        return cell;
	    }
	}
}
