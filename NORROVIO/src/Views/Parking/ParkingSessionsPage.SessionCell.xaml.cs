/*
 * Builds, in code, the cell that shows one parking session: a header grid with title, status icon,
 * banner, action button and pending indicator, then a grid of label and value detail rows, then a
 * tappable footer, stacked vertically. Bindings without a source resolve against the cell's
 * binding context, the session item. Command bindings use an element found by name in the page's
 * namescope as their source, so commands live at page level and receive the session through their
 * parameter bindings. Resource keys, paths and layout strings come from XamlStrings and are
 * resolved by GetResource and the two parse helpers.
 */
using NORROVIO.Controls;
using NORROVIO.ViewModels.Parking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace NORROVIO.Views.Parking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParkingSessionsPage : ContentPage
    {
        /// <summary>
        /// InitializeComponent must run before any cell is built, since CreateSessionCell looks up
        /// a named element that only exists in the namescope once the page's markup is loaded.
        /// </summary>
        public ParkingSessionsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns a new ViewCell with its own element tree each time it is called. None of its
        /// bindings has a value until the cell receives a session as its binding context, apart
        /// from the command bindings, which read from the page element.
        /// </summary>
        private ViewCell CreateSessionCell()
        {
            // FindByName returns null when no element with that name is registered. The result is
            // used only as the Source for the command bindings, so a missing name affects every
            // command in the cell.
            object page = this.FindByName<object>(XamlStrings.PageReferenceName());

            var sessionGrid = new Grid
            {
                Padding = new Thickness(15),
                RowSpacing = 15,
                AutomationId = XamlStrings.SessionGridAutomationId()
            };
            // Both header rows use the same height string, which ParseGridLength converts; for
            // example "Auto" gives an auto-sized row.
            sessionGrid.RowDefinitions.Add(new RowDefinition { Height = ParseGridLength(XamlStrings.RowHeight()) });
            sessionGrid.RowDefinitions.Add(new RowDefinition { Height = ParseGridLength(XamlStrings.RowHeight()) });
            sessionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = ParseGridLength(XamlStrings.HeaderColumnWidth()) });
            sessionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = ParseGridLength(XamlStrings.HeaderColumnWidth()) });

            var titleLabel = new Label
            {
                FontSize = GetResource<double>(XamlStrings.TitleFontSizeKey()),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(0, 0, 50, 0),
                AutomationId = XamlStrings.TitleAutomationId()
            };
            // The title spans both columns of row 0, and the status icon also sits in column 1 of
            // row 0. The 50-unit right margin keeps the title text out of the area where the
            // end-aligned icon, requested at 24 wide, is drawn.
            Grid.SetColumnSpan(titleLabel, 2);
            titleLabel.SetBinding(Label.TextProperty, XamlStrings.TitlePath());
            sessionGrid.Children.Add(titleLabel);

            var statusIcon = new Image
            {
                WidthRequest = 24,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                AutomationId = XamlStrings.StatusIconAutomationId()
            };
            // The image source is not a path on the item. The converter fetched from resources
            // turns the bound status value into an ImageSource.
            statusIcon.SetBinding(Image.SourceProperty, new Binding(XamlStrings.StatusIconPath(),
                converter: GetResource<IValueConverter>(XamlStrings.StatusIconConverterKey())));
            Grid.SetColumn(statusIcon, 1);
            var statusIconTap = new TapGestureRecognizer { AutomationId = XamlStrings.StatusIconTapAutomationId() };
            // The command comes from the page element, while the parameter on the next line binds
            // to the session on the cell's context, so one page-level command can serve every row.
            statusIconTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(XamlStrings.StatusIconCommandPath(), source: page));
            statusIconTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, XamlStrings.SessionPath());
            statusIcon.GestureRecognizers.Add(statusIconTap);
            sessionGrid.Children.Add(statusIcon);

            var bannerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = GetResource<Color>(XamlStrings.BannerColorKey())
            };
            // The banner spans both columns of row 1, the same row as the action button and the
            // pending layout. Which of them shows at a given time depends only on their IsVisible
            // bindings.
            Grid.SetRow(bannerLayout, 1);
            Grid.SetColumn(bannerLayout, 0);
            Grid.SetColumnSpan(bannerLayout, 2);
            bannerLayout.SetBinding(VisualElement.IsVisibleProperty, XamlStrings.BannerVisiblePath());
            // Unlike the other tap handlers, the banner passes a fixed string as its parameter
            // rather than the session, so the bound command cannot tell which row was tapped.
            var bannerTap = new TapGestureRecognizer { CommandParameter = XamlStrings.BannerCommandParameter() };
            bannerTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(XamlStrings.BannerCommandPath(), source: page));
            bannerLayout.GestureRecognizers.Add(bannerTap);

            var bannerText = new Label
            {
                Text = XamlStrings.BannerText(),
                TextColor = GetResource<Color>(XamlStrings.BannerTextColorKey()),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = ParseTextAlignment(XamlStrings.LabelTextAlignment()),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(10, 0, 0, 0)
            };
            bannerLayout.Children.Add(bannerText);

            var bannerAction = new Label
            {
                Text = XamlStrings.BannerActionText(),
                TextColor = GetResource<Color>(XamlStrings.BannerTextColorKey()),
                FontSize = GetResource<double>(XamlStrings.LabelFontSizeKey()),
                VerticalTextAlignment = ParseTextAlignment(XamlStrings.LabelTextAlignment()),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                AutomationId = XamlStrings.BannerActionAutomationId(),
                Margin = new Thickness(0, 0, 10, 0)
            };
            bannerLayout.Children.Add(bannerAction);
            sessionGrid.Children.Add(bannerLayout);

            // A single converter instance drives the button's text, background colour and
            // visibility, and the pending layout's visibility. Each binding passes the whole
            // session with a different converterParameter, so the converter chooses its output
            // from that parameter.
            var buttonConverter = GetResource<IValueConverter>(XamlStrings.ButtonStateConverterKey());
            var actionButton = new PrimaryButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 20,
                AutomationId = XamlStrings.ButtonAutomationId()
            };
            actionButton.SetBinding(PrimaryButton.TextProperty, new Binding(XamlStrings.SessionPath(),
                converter: buttonConverter, converterParameter: XamlStrings.ButtonTextParameter()));
            // The button takes no column, so it defaults to column 0 of row 1. The pending layout
            // is set to column 1 of the same row.
            Grid.SetRow(actionButton, 1);
            // SetValue writes the icon and height directly instead of binding them, so they are
            // the same for every session.
            actionButton.SetValue(PrimaryButton.ButtonEndIconProperty, XamlStrings.ButtonEndIcon());
            actionButton.SetValue(PrimaryButton.ButtonHeightProperty, 30d);
            actionButton.SetBinding(PrimaryButton.BackgroundColorProperty, new Binding(XamlStrings.SessionPath(),
                converter: buttonConverter, converterParameter: XamlStrings.ButtonColorParameter()));
            actionButton.SetBinding(VisualElement.IsVisibleProperty, new Binding(XamlStrings.SessionPath(),
                converter: buttonConverter, converterParameter: XamlStrings.ButtonVisibleParameter()));
            // IsEnabled is bound to a path on the session, separately from IsVisible, which is why
            // a visible button can still refuse taps.
            actionButton.SetBinding(PrimaryButton.CommandProperty, new Binding(XamlStrings.ButtonCommandPath(), source: page));
            actionButton.SetBinding(VisualElement.IsEnabledProperty, XamlStrings.ButtonEnabledPath());
            actionButton.SetBinding(PrimaryButton.CommandParameterProperty, XamlStrings.SessionPath());
            sessionGrid.Children.Add(actionButton);

            var pendingLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(pendingLayout, 1);
            Grid.SetColumn(pendingLayout, 1);
            pendingLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding(XamlStrings.SessionPath(),
                converter: buttonConverter, converterParameter: XamlStrings.PendingVisibleParameter()));

            var pendingIcon = new Image
            {
                AutomationId = XamlStrings.PendingIconAutomationId(),
                Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString(XamlStrings.PendingIconSource()),
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.Center
            };
            pendingLayout.Children.Add(pendingIcon);

            var pendingText = new Label
            {
                AutomationId = XamlStrings.PendingTextAutomationId(),
                VerticalTextAlignment = ParseTextAlignment(XamlStrings.LabelTextAlignment()),
                FontSize = GetResource<double>(XamlStrings.PendingFontSizeKey())
            };
            pendingText.SetBinding(Label.TextProperty, XamlStrings.PendingTextPath());
            pendingLayout.Children.Add(pendingText);
            sessionGrid.Children.Add(pendingLayout);

            var detailsGrid = new Grid { Padding = new Thickness(15, 5, 15, 5) };
            // The whole details block shows or hides from one session path. The per-row visibility
            // bindings below only take effect while the block itself is visible.
            detailsGrid.SetBinding(VisualElement.IsVisibleProperty, XamlStrings.DetailsVisiblePath());
            // Each detail row reuses the header row height string, with two columns parsed from
            // their own width strings.
            for (int i = 0; i < 7; i++)
            {
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = ParseGridLength(XamlStrings.RowHeight()) });
            }
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = ParseGridLength(XamlStrings.DetailLabelColumnWidth()) });
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = ParseGridLength(XamlStrings.DetailValueColumnWidth()) });

            // Row 0 hides based on its own value, converted by firstRowConverter. Rows 2, 3 and 6
            // onward pass the whole session to detailConverter with a per-row parameter.
            var firstRowConverter = GetResource<IValueConverter>(XamlStrings.Row0VisibleConverterKey());
            var detailConverter = GetResource<IValueConverter>(XamlStrings.DetailVisibleConverterKey());

            // The label and the value for a row receive separate Binding objects with the same
            // path, converter and parameter, so they always show or hide together.
            detailsGrid.Children.Add(CreateDetailLabel(0, XamlStrings.Row0LabelText(), XamlStrings.Row0LabelAutomationId(),
                new Binding(XamlStrings.Row0Path(), converter: firstRowConverter)));
            detailsGrid.Children.Add(CreateDetailValue(0, new Binding(XamlStrings.Row0Path()), XamlStrings.Row0ValueAutomationId(),
                new Binding(XamlStrings.Row0Path(), converter: firstRowConverter)));

            // Rows 1, 4 and 5 pass null for visibility, so CreateDetailLabel and CreateDetailValue
            // leave IsVisible at its default of true.
            detailsGrid.Children.Add(CreateDetailLabel(1, XamlStrings.Row1LabelText(), XamlStrings.Row1LabelAutomationId(), null));
            detailsGrid.Children.Add(CreateDetailValue(1, new Binding(XamlStrings.Row1Path()), XamlStrings.Row1ValueAutomationId(), null));

            detailsGrid.Children.Add(CreateDetailLabel(2, XamlStrings.Row2LabelText(), XamlStrings.Row2LabelAutomationId(),
                new Binding(XamlStrings.SessionPath(), converter: detailConverter, converterParameter: XamlStrings.Row2VisibleParameter())));
            detailsGrid.Children.Add(CreateDetailValue(2, new Binding(XamlStrings.Row2Path()), XamlStrings.Row2ValueAutomationId(),
                new Binding(XamlStrings.SessionPath(), converter: detailConverter, converterParameter: XamlStrings.Row2VisibleParameter())));

            detailsGrid.Children.Add(CreateDetailLabel(3, XamlStrings.Row3LabelText(), XamlStrings.Row3LabelAutomationId(),
                new Binding(XamlStrings.SessionPath(), converter: detailConverter, converterParameter: XamlStrings.Row3VisibleParameter())));
            detailsGrid.Children.Add(CreateDetailValue(3, new Binding(XamlStrings.Row3Path()), XamlStrings.Row3ValueAutomationId(),
                new Binding(XamlStrings.SessionPath(), converter: detailConverter, converterParameter: XamlStrings.Row3VisibleParameter())));

            detailsGrid.Children.Add(CreateDetailLabel(4, XamlStrings.Row4LabelText(), XamlStrings.Row4LabelAutomationId(), null));
            detailsGrid.Children.Add(CreateDetailValue(4, new Binding(XamlStrings.Row4Path()), XamlStrings.Row4ValueAutomationId(), null));

            detailsGrid.Children.Add(CreateDetailLabel(5, XamlStrings.Row5LabelText(), XamlStrings.Row5LabelAutomationId(), null));
            detailsGrid.Children.Add(CreateDetailValue(5, new Binding(XamlStrings.Row5Path()), XamlStrings.Row2ValueAutomationId(), null));

            detailsGrid.Children.Add(CreateDetailLabel(6, XamlStrings.Row6LabelText(), XamlStrings.Row6LabelAutomationId(),
                new Binding(XamlStrings.SessionPath(), converter: detailConverter, converterParameter: XamlStrings.Row6VisibleParameter())));
            // The stringFormat is applied to the bound value before it reaches Label.Text, so the
            // format string's placeholder receives the raw property value.
            detailsGrid.Children.Add(CreateDetailValue(6, new Binding(XamlStrings.Row6Path(), stringFormat: XamlStrings.ValueStringFormat()), XamlStrings.Row6ValueAutomationId(),
                new Binding(XamlStrings.SessionPath(), converter: detailConverter, converterParameter: XamlStrings.Row6VisibleParameter())));

            detailsGrid.Children.Add(CreateDetailLabel(7, XamlStrings.Row7LabelText(), XamlStrings.Row7LabelAutomationId(),
                new Binding(XamlStrings.SessionPath(), converter: detailConverter, converterParameter: XamlStrings.Row7VisibleParameter())));
            detailsGrid.Children.Add(CreateDetailValue(7, new Binding(XamlStrings.Row7Path(), stringFormat: XamlStrings.ValueStringFormat()), XamlStrings.Row7ValueAutomationId(),
                new Binding(XamlStrings.SessionPath(), converter: detailConverter, converterParameter: XamlStrings.Row7VisibleParameter())));

            detailsGrid.Children.Add(CreateDetailLabel(8, XamlStrings.Row8LabelText(), XamlStrings.Row8LabelAutomationId(),
                new Binding(XamlStrings.SessionPath(), converter: detailConverter, converterParameter: XamlStrings.Row7VisibleParameter())));
            detailsGrid.Children.Add(CreateDetailValue(8, new Binding(XamlStrings.Row8Path(), stringFormat: XamlStrings.ValueStringFormat()), XamlStrings.Row8ValueAutomationId(),
                new Binding(XamlStrings.SessionPath(), converter: detailConverter, converterParameter: XamlStrings.Row7VisibleParameter())));

            // The grid's background colour shows only in the 1-unit top and bottom margins around
            // the white label, which forms a thin coloured line above and below the footer text,
            // in a bar requested at 40 high.
            var footerGrid = new Grid
            {
                Margin = new Thickness(0, 5, 0, 5),
                BackgroundColor = GetResource<Color>(XamlStrings.FooterColorKey()),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 40
            };
            // The footer grid and its label carry tap recognizers with the same command path and
            // session parameter, so a tap runs the same command whichever of the two receives it.
            var footerTap = new TapGestureRecognizer { AutomationId = XamlStrings.FooterTapAutomationId() };
            footerTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(XamlStrings.FooterCommandPath(), source: page));
            footerTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, XamlStrings.SessionPath());
            footerGrid.GestureRecognizers.Add(footerTap);

            var footerLabel = new Label
            {
                Margin = new Thickness(0, 1, 0, 1),
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = ParseTextAlignment(XamlStrings.LabelTextAlignment()),
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = ParseTextAlignment(XamlStrings.LabelTextAlignment()),
                AutomationId = XamlStrings.FooterTextAutomationId()
            };
            Grid.SetColumn(footerLabel, 0);
            footerLabel.SetBinding(Label.TextProperty, XamlStrings.FooterTextPath());
            var footerLabelTap = new TapGestureRecognizer { AutomationId = XamlStrings.FooterLabelTapAutomationId() };
            footerLabelTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(XamlStrings.FooterCommandPath(), source: page));
            footerLabelTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, XamlStrings.SessionPath());
            footerLabel.GestureRecognizers.Add(footerLabelTap);
            footerGrid.Children.Add(footerLabel);

            // The default vertical StackLayout places the header, then the details, then the
            // footer, in the order they are added.
            var cellLayout = new StackLayout();
            cellLayout.Children.Add(sessionGrid);
            cellLayout.Children.Add(detailsGrid);
            cellLayout.Children.Add(footerGrid);

            return new ViewCell { View = cellLayout };
        }

        /// <summary>
        /// Builds the left-hand caption for a detail row in the default column 0. The caption text
        /// is fixed, and only visibility is bound, when a binding is given.
        /// </summary>
        private Label CreateDetailLabel(int row, string text, string automationId, Binding visibleBinding)
        {
            var label = new Label
            {
                Text = text,
                FontSize = GetResource<double>(XamlStrings.LabelFontSizeKey()),
                Margin = new Thickness(0, 5, 0, 5),
                AutomationId = automationId
            };
            Grid.SetRow(label, row);
            if (visibleBinding != null)
            {
                label.SetBinding(VisualElement.IsVisibleProperty, visibleBinding);
            }
            return label;
        }

        /// <summary>
        /// Builds the right-hand value for a detail row in column 1, end-aligned, with its text
        /// always bound. Visibility is bound only when a binding is supplied.
        /// </summary>
        private Label CreateDetailValue(int row, Binding textBinding, string automationId, Binding visibleBinding)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 5, 0, 5),
                HorizontalTextAlignment = ParseTextAlignment(XamlStrings.ValueTextAlignment()),
                AutomationId = automationId
            };
            label.SetBinding(Label.TextProperty, textBinding);
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 1);
            if (visibleBinding != null)
            {
                label.SetBinding(VisualElement.IsVisibleProperty, visibleBinding);
            }
            return label;
        }

        /// <summary>
        /// Looks in the page's own Resources first and falls back to the application-wide
        /// dictionary. The fallback indexer throws if the key is missing there as well. The cast to
        /// T unboxes the stored value, so a resource stored as an int but requested as double
        /// throws InvalidCastException.
        /// </summary>
        private T GetResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (T)value;
            }
            return (T)Application.Current.Resources[key];
        }

        private static GridLength ParseGridLength(string value)
        {
            // A new converter is created on every call. A string such as "2*" becomes a two-part
            // star width, "Auto" an auto size and "100" an absolute length. A string the converter
            // cannot parse makes it throw.
            return (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString(value);
        }

        private static TextAlignment ParseTextAlignment(string value)
        {
            // Accepts the enum names of TextAlignment, for example "End", and throws for any other
            // string. The result is cast to the enum type.
            return (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString(value);
        }
    }
}
