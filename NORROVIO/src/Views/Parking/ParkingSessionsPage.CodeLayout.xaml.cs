/*
 * Builds the parking sessions page in code: a header, an active/past toggle whose taps send
 * "ACTIVE" or "INACTIVE" to SelectBookingCommand, a bound session list with an empty-state panel,
 * and a booking button.
 */
using Xamarin.Forms;
using NORROVIO.Models;
using NORROVIO.Constants;
using NORROVIO.DependencyServices;
using NORROVIO.Controls;
using NORROVIO.Services;
using Plugin.Permissions.Abstractions;
using NORROVIO.Utilities;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Extensions;
using Prism.Navigation;
using NORROVIO.Services.Utilities.Bookings;
using Prism.Common;

namespace NORROVIO.Views.Parking
{
    public partial class ParkingSessionsPage : ContentPage
    {
        private void InitializeComponent()
        {
            parkingSessionList = new ListView();

            var resources = new ResourceDictionary();
            base.Resources = resources;

            var labelStyle = new Style(typeof(Label));
            labelStyle.Setters.Add(new Setter
            {
                Property = Label.TextColorProperty,
                Value = FindStaticResource("PrimaryGray"),
            });
            resources.Add(labelStyle);

            var underLineLabelStyle = new Style(typeof(UnderLineLabel));
            underLineLabelStyle.Setters.Add(new Setter
            {
                Property = Label.FontFamilyProperty,
                Value = FindStaticResource("SecondaryMedium"),
            });
            underLineLabelStyle.Setters.Add(new Setter
            {
                Property = Label.TextColorProperty,
                Value = FindStaticResource("SecondaryColorBlack"),
            });
            underLineLabelStyle.Setters.Add(new Setter
            {
                Property = Label.FontSizeProperty,
                Value = FindStaticResource("FontSize14"),
            });
            resources.Add("LabelStyleFixCommon", underLineLabelStyle);

            this.ControlTemplate = (ControlTemplate)FindStaticResource("BasePageTemplate");
            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            base.Resources = resources;

            this.Padding = new Thickness
            {
                Left = (double)FindStaticResource("PaddingBodyHorizontal"),
                Top = (double)FindStaticResource("PaddingBodyVertical"),
                Right = (double)FindStaticResource("PaddingBodyHorizontal"),
                Bottom = (double)FindStaticResource("PaddingBodyVertical"),
            };

            var sessionsLayout = new StackLayout { Spacing = 0 };

            var header = new PrimaryHeader();
            header.SetValue(PrimaryHeader.IsShowGoBackMenuProperty, false);
            header.SetValue(PrimaryHeader.HeaderTextProperty, string.Empty);
            header.SetBinding(PrimaryHeader.CommandProperty, "GoBackCommand");
            header.SetValue(PrimaryHeader.CommandParameterProperty, "myBookings");
            header.AutomationId = "ParkingSessionsGoBackButton";
            sessionsLayout.Children.Add(header);

            var bookingTypeGrid = new Grid();
            Grid.SetColumn(bookingTypeGrid, 1);
            bookingTypeGrid.Padding = new Thickness(1);
            bookingTypeGrid.Margin = new Thickness(15, 10, 15, 10);
            bookingTypeGrid.BackgroundColor = (Color)FindStaticResource("SecondaryColorBlack");
            bookingTypeGrid.HeightRequest = 30;
            bookingTypeGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
            bookingTypeGrid.VerticalOptions = LayoutOptions.Start;
            bookingTypeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
            bookingTypeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
            bookingTypeGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto") });

            var activeStack = new StackLayout();
            Grid.SetColumn(activeStack, 0);
            activeStack.HorizontalOptions = LayoutOptions.FillAndExpand;
            activeStack.VerticalOptions = LayoutOptions.FillAndExpand;
            activeStack.SetBinding(VisualElement.BackgroundColorProperty, "ActiveColor");
            var activeStackTap = new TapGestureRecognizer();
            activeStackTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectBookingCommand");
            activeStackTap.CommandParameter = "ACTIVE";
            activeStackTap.AutomationId = "ActiveBookingType";
            activeStack.GestureRecognizers.Add(activeStackTap);

            var activeLabel = new Label();
            activeLabel.SetBinding(Label.TextProperty, new Binding("ActiveLabel", stringFormat: "{0}"));
            activeLabel.HorizontalOptions = LayoutOptions.Center;
            activeLabel.HorizontalTextAlignment = TextAlignment.Center;
            activeLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            activeLabel.VerticalTextAlignment = TextAlignment.Center;
            activeLabel.AutomationId = "ActiveBookingTypeText";
            var activeLabelTap = new TapGestureRecognizer();
            activeLabelTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectBookingCommand");
            activeLabelTap.CommandParameter = "ACTIVE";
            activeLabelTap.AutomationId = "ActiveBookingTypeText";
            activeLabel.GestureRecognizers.Add(activeLabelTap);
            activeStack.Children.Add(activeLabel);
            bookingTypeGrid.Children.Add(activeStack);

            var inactiveStack = new StackLayout();
            Grid.SetColumn(inactiveStack, 1);
            inactiveStack.HorizontalOptions = LayoutOptions.FillAndExpand;
            inactiveStack.VerticalOptions = LayoutOptions.FillAndExpand;
            inactiveStack.SetBinding(VisualElement.BackgroundColorProperty, "InactiveColor");
            var inactiveStackTap = new TapGestureRecognizer();
            inactiveStackTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectBookingCommand");
            inactiveStackTap.CommandParameter = "INACTIVE";
            inactiveStackTap.AutomationId = "InActiveBookingType";
            inactiveStack.GestureRecognizers.Add(inactiveStackTap);

            var inactiveLabel = new Label();
            Grid.SetColumn(inactiveLabel, 1);
            inactiveLabel.Text = "Past";
            inactiveLabel.HorizontalOptions = LayoutOptions.Center;
            inactiveLabel.HorizontalTextAlignment = TextAlignment.Center;
            inactiveLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            inactiveLabel.VerticalTextAlignment = TextAlignment.Center;
            inactiveLabel.AutomationId = "InActiveBookingTypeText";
            var inactiveLabelTap = new TapGestureRecognizer();
            inactiveLabelTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectBookingCommand");
            inactiveLabelTap.CommandParameter = "INACTIVE";
            inactiveLabelTap.AutomationId = "InActiveBookingTypeText";
            inactiveLabel.GestureRecognizers.Add(inactiveLabelTap);
            inactiveStack.Children.Add(inactiveLabel);
            bookingTypeGrid.Children.Add(inactiveStack);

            sessionsLayout.Children.Add(bookingTypeGrid);

            parkingSessionList.HasUnevenRows = true;
            parkingSessionList.BackgroundColor = Color.White;
            parkingSessionList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "ParkingSessions");
            parkingSessionList.ItemSelected += this.A;
            parkingSessionList.Margin = new Thickness(0);
            parkingSessionList.HorizontalOptions = LayoutOptions.FillAndExpand;
            parkingSessionList.VerticalOptions = LayoutOptions.FillAndExpand;
            parkingSessionList.SeparatorVisibility = SeparatorVisibility.None;
            parkingSessionList.SetBinding(VisualElement.IsVisibleProperty, new Binding("ParkingSessions", converter: (IValueConverter)FindStaticResource("ListIsVisibleConverter")));

            var sessionTemplate = new DataTemplate();
            var sessionTemplateLoader = new vn
            {
                parentValues = new object[] { sessionTemplate, parkingSessionList, sessionsLayout, this },
                root = this,
            };
            ((Xamarin.Forms.Internals.IDataTemplate)sessionTemplate).LoadTemplate = sessionTemplateLoader.A;
            parkingSessionList.ItemTemplate = sessionTemplate;
            sessionsLayout.Children.Add(parkingSessionList);

            var emptyLayout = new StackLayout();
            emptyLayout.Margin = new Thickness(0);
            emptyLayout.HorizontalOptions = LayoutOptions.CenterAndExpand;
            emptyLayout.VerticalOptions = LayoutOptions.CenterAndExpand;
            emptyLayout.SetBinding(VisualElement.IsVisibleProperty, "ParkingSessions");
            emptyLayout.Spacing = 15;

            var emptyIcon = new Image();
            emptyIcon.Source = "icon_parking_empty.png";
            emptyIcon.HorizontalOptions = LayoutOptions.CenterAndExpand;
            emptyIcon.VerticalOptions = LayoutOptions.CenterAndExpand;
            emptyIcon.HeightRequest = 100;
            emptyIcon.WidthRequest = 100;
            emptyIcon.AutomationId = "EmptyIcon";
            emptyLayout.Children.Add(emptyIcon);

            var emptyText = new Label();
            emptyText.SetBinding(Label.TextProperty, "NoDataLabel");
            emptyText.AutomationId = "EmptyText";
            emptyText.HorizontalOptions = LayoutOptions.CenterAndExpand;
            emptyText.VerticalOptions = LayoutOptions.CenterAndExpand;
            emptyText.HorizontalTextAlignment = TextAlignment.Center;
            emptyText.FontFamily = (string)FindStaticResource("SecondaryMedium");
            emptyText.FontSize = (double)FindStaticResource("FontSize18");
            emptyLayout.Children.Add(emptyText);

            sessionsLayout.Children.Add(emptyLayout);

            var bookParkingButton = new PrimaryButton();
            bookParkingButton.SetValue(PrimaryButton.ButtonEndIconProperty, "CarIcon.png");
            bookParkingButton.SetBinding(PrimaryButton.CommandProperty, "SelectBookingCommand");
            bookParkingButton.SetValue(PrimaryButton.CommandParameterProperty, "BOOKING");
            bookParkingButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            bookParkingButton.Style = (Style)FindStaticResource("PrimaryButtonFunction");
            bookParkingButton.SetBinding(PrimaryButton.TextProperty, "NoDataLabel");
            bookParkingButton.VerticalOptions = LayoutOptions.End;
            bookParkingButton.AutomationId = "BookParkingButton";
            sessionsLayout.Children.Add(bookParkingButton);

            this.Content = sessionsLayout;
        }

        private object FindStaticResource(string key)
        {
            // Page resources are checked before application resources, so a key defined on the
            // page wins over one with the same name in the application.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            // The application dictionary's indexer throws for an unknown key.
            return Application.Current.Resources[key];
        }
    }
}
