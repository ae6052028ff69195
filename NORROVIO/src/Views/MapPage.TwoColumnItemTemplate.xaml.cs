/*
 * Builds list cell templates for the map page: each cell is a transparent two-column grid whose
 * left and right labels bind to given property paths and share one font size looked up by resource
 * key, page first, then application.
 */
using NORROVIO.Controls;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MapPage : ContentPage, ISwipeCallBack
	{
		public MapPage()
		{
			InitializeComponent();
		}

		private DataTemplate CreateTwoColumnItemTemplate(string fontSizeKey, TextAlignment leftAlignment, TextAlignment rightAlignment, string leftTextPath, string rightTextPath)
		{
			// The factory runs once per cell, so every cell gets its own grid and labels rather
			// than sharing them.
			return new DataTemplate(() =>
			{
				var grid = new Grid
				{
					Margin = new Thickness(0),
					Padding = new Thickness(10, 0, 10, 0),
					BackgroundColor = Color.Transparent
				};
				// Default column definitions are star-sized, so both columns split the width
				// evenly.
				grid.ColumnDefinitions.Add(new ColumnDefinition());
				grid.ColumnDefinitions.Add(new ColumnDefinition());

				var leftLabel = new Label
				{
					FontSize = GetFontSize(fontSizeKey),
					HorizontalTextAlignment = leftAlignment
				};
				Grid.SetColumn(leftLabel, 0);
				leftLabel.SetBinding(Label.TextProperty, leftTextPath);
				grid.Children.Add(leftLabel);

				var rightLabel = new Label
				{
					FontSize = GetFontSize(fontSizeKey),
					HorizontalTextAlignment = rightAlignment
				};
				Grid.SetColumn(rightLabel, 1);
				rightLabel.SetBinding(Label.TextProperty, rightTextPath);
				grid.Children.Add(rightLabel);

				return new ViewCell { View = grid };
			});
		}

		private double GetFontSize(string key)
		{
			// A key defined on the page shadows the same key in application resources; the stored
			// value must be a double or the cast throws.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return (double)value;
			return (double)Application.Current.Resources[key];
		}
	}
}
