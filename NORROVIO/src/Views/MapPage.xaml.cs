/*
 * Hosts the map page and lets the user resize a parking detail panel by dragging. Two
 * SwipeListener instances report gestures on swipeTop and swipeBottomOverlay back to this page
 * through ISwipeCallBack. An upward drag on the top handle grows fullDetailGrid from the
 * pin-detail height, and a downward drag on the bottom overlay shrinks it. On release, the view
 * model is told to show pin or full detail. The view model is cached in OnAppearing, so back
 * presses and swipes rely on that having run first.
 */
using NORROVIO.ViewModels;
using NORROVIO.Callbacks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NORROVIO.Controls;

namespace NORROVIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapPage : ContentPage, ISwipeCallBack
    {
        const double SCROLL_HEIGHT_THRESHOLD = 10d;
        MapPageViewModel viewModel;
        bool isTopSwipeStarted;
        bool isBottomSwipeStarted;
        /// <summary>
        /// -1 means no height has been captured for the current drag; both swipe handlers read and
        /// reset this value.
        /// </summary>
        double pinDetailGridHeight = -1;
        double fullDetailGridHeight = -1;

        public MapPage()
        {
            InitializeComponent();

            NavigationPage.SetHasBackButton(this, false);

            // The listeners are not stored; gestures reach this page through its ISwipeCallBack
            // methods.
            SwipeListener slTop = new SwipeListener(swipeTop, this);
            SwipeListener slBottom = new SwipeListener(swipeBottomOverlay, this);
        }
        /// <summary>
        /// Clearing the selection lets the same row be chosen again.
        /// </summary>
        void OnRegionsChoice(object sender, SelectedItemChangedEventArgs e) => ((ListView)sender).SelectedItem = null;
        void OnFeaturesChoice(object sender, SelectedItemChangedEventArgs e) => ((ListView)sender).SelectedItem = null;
        void OnTArifsChoice(object sender, SelectedItemChangedEventArgs e) => ((ListView)sender).SelectedItem = null;
        protected override void OnAppearing()
        {
            viewModel = BindingContext as MapPageViewModel;
            (BindingContext as IPageNavigationAware)?.OnAppearing();
        }
        protected override void OnDisappearing()
        {

            (BindingContext as IPageNavigationAware)?.OnDisappearing();
        }
        protected override bool OnBackButtonPressed()
        {
            return viewModel.OnBackPressAction();
        }
        /// <summary>
        /// Horizontal and undirected swipes are ignored on this page.
        /// </summary>
        public void onLeftSwipe(View view, Point p, GestureStatus status){

        }


        public void onRightSwipe(View view, Point p, GestureStatus status){

        }


        public void onTopSwipe(View view, Point p, GestureStatus status)
        {
            // Ignores a new top drag while full detail is already shown, but lets a drag that
            // began here carry on.
            if (!isTopSwipeStarted && viewModel.IsShowPinFullDetail)
                return;

            // Only Started and Completed are handled; other statuses change nothing.
            switch (status)
            {
                case GestureStatus.Started:
                    isTopSwipeStarted = true;
                    if (pinDetailGridHeight == -1)
                        pinDetailGridHeight = pinDetailGrid.Height;

                    viewModel.IsShowMyLocationIcon = false;
                    viewModel.IsShowPinFullDetail = true;
                    // Negative Y is an upward drag. For example, pin height 200 and Y -50 give 200
                    // + 50 + 80 = 330. A downward drag keeps the 80-unit margin.
                    if (p.Y >= 0)
                        fullDetailGrid.HeightRequest = pinDetailGridHeight + SCROLL_HEIGHT_THRESHOLD * 8;
                    else
                        fullDetailGrid.HeightRequest = pinDetailGridHeight - p.Y + SCROLL_HEIGHT_THRESHOLD * 8;
                    break;

                case GestureStatus.Completed:
                    isTopSwipeStarted = false;
                    // Setting -1 returns HeightRequest to automatic sizing and forces fresh
                    // heights to be captured on the next drag.
                    fullDetailGrid.HeightRequest = pinDetailGridHeight = -1;
                    // An upward drag of more than 10 units opens full detail: Y -30 opens it,
                    // while Y -5 falls back to pin detail.
                    if (p.Y >= -SCROLL_HEIGHT_THRESHOLD)
                        viewModel.HandleParkingPinDetail();
                    else
                        viewModel.HandleParkingFullDetail();
                    break;
            }
        }
        public void onBottomSwipe(View view, Point p, GestureStatus status)
        {
            // Ignores a new bottom drag while only pin detail is shown, unless this drag is
            // already under way.
            if (!isBottomSwipeStarted && viewModel.IsShowPinDetail)
                return;

            switch (status)
            {
                case GestureStatus.Started:
                    isBottomSwipeStarted = true;
                    if (pinDetailGridHeight == -1)
                    {
                        pinDetailGridHeight = pinDetailGrid.Height;
                        fullDetailGridHeight = fullDetailGrid.Height;
                    }

                    if (p.Y > 0)
                    {
                        var tmp = fullDetailGridHeight - p.Y;
                        // Shrinks by the drag distance but never below pin height plus 80. With
                        // full 500 and pin 200, Y 100 gives 400 and Y 300 gives 280.
                        fullDetailGrid.HeightRequest = tmp > pinDetailGridHeight + SCROLL_HEIGHT_THRESHOLD * 8 ? tmp : pinDetailGridHeight + SCROLL_HEIGHT_THRESHOLD * 8;
                    }
                    break;

                case GestureStatus.Completed:
                    isBottomSwipeStarted = false;

                    fullDetailGrid.HeightRequest = pinDetailGridHeight = -1;
                    // A downward drag beyond 10 units returns to pin detail; otherwise full detail
                    // stays.
                    if (p.Y > SCROLL_HEIGHT_THRESHOLD)
                        viewModel.HandleParkingPinDetail();
                    else
                        viewModel.HandleParkingFullDetail();


                    break;
            }
        }
        public void onNothingSwiped(View view, Point p, GestureStatus status){

        }
    }

    
}
