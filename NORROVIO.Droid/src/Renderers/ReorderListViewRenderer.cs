/*
 * Replaces the renderer of every Forms ListView so that rows support both drag reordering and
 * horizontal swipe. OnElementChanged installs ReorderListAdapter as the native adapter, the drag
 * listener and the long-click handler. OnInterceptTouchEvent passes touches to the binding
 * context, which it expects to be a FavouritesPageViewModel. A down finds the row under the
 * finger, moves report the running offset in dp, and an up completes the swipe and may delete the
 * row. Swipe handling is skipped while a drag is in progress, and the base handler still gets
 * every event, so scrolling and long presses keep working.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using NORROVIO.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ListView), typeof(NORROVIO.Droid.Renderers.ReorderListViewRenderer))]
namespace NORROVIO.Droid.Renderers
{
    public class ReorderListViewRenderer : ListViewRenderer
    {
        public ReorderListViewRenderer(Context context) : base(context)
        {
            // Used to convert pixels to dp; on a 2.0 screen, 300 px is 150 dp.
            density = Resources.DisplayMetrics.Density;
            // Used to post work back onto the UI thread.
            mainHandler = new Handler(Looper.MainLooper);
        }
        double density;
        int swipingItemIndex = -1;
        FavouritesPageViewModel viewModel;
        Handler mainHandler;
        Point downLocation;

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
             {
                viewModel = e.NewElement.BindingContext as FavouritesPageViewModel;
                ReorderListAdapter adapter = new ReorderListAdapter(Control, Element, viewModel);
                // The new adapter wraps the one the base renderer has just created, so this must
                // come after base.OnElementChanged.
                Control.Adapter = adapter;
                Control.SetOnDragListener(adapter);
                Control.OnItemLongClickListener = adapter;
            }
        }

        public override bool OnInterceptTouchEvent(MotionEvent e)
        {
            // If the binding context was not available when the element changed, it is fetched
            // again on the first touch.
            if(viewModel == null)
            {
                viewModel = Element.BindingContext as FavouritesPageViewModel;
            }

            if (viewModel.IsDragStarted)
            {
                return base.OnInterceptTouchEvent(e);
            }

            var location = new Point(e.GetX() / density, e.GetY() / density);
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    // Row lookup uses raw screen coordinates, which match GetLocationOnScreen,
                    // while swipe offsets use view coordinates in dp.
                    GetSwipingItem(new Point(e.RawX, e.RawY));
                    downLocation = location;
                    break;
                case MotionEventActions.Move:
                    if (swipingItemIndex >= 0)
                    {
                        double totalX = location.X - downLocation.X;
                        double totalY = location.Y - downLocation.Y;
                        // Offsets are relative to the down point: a finger that went down at x 200
                        // and is now at 150 gives totalX -50.
                        viewModel.ProcessSwiping(viewModel.FavouritesList[swipingItemIndex], GestureStatus.Running, totalX, totalY);
                    }
                    break;
                case MotionEventActions.Up:
                    if (swipingItemIndex >= 0)
                    {
                        // Notes whether a swipe was already under way before this up, so that a
                        // plain tap can be told apart from the end of a swipe.
                        bool TouchStarted = false;
                        NORROVIO.Models.ManageFavouriteModel itemToProcess = viewModel.FavouritesList[swipingItemIndex];
                        if (!viewModel.IsSwipeStarted)
                        {
                            TouchStarted = true;
                        }
                        // Completed receives the absolute up position, not an offset.
                        viewModel.ProcessSwiping(viewModel.FavouritesList[swipingItemIndex], GestureStatus.Completed, location.X, location.Y);
                        if (itemToProcess.IsSwiped && TouchStarted)
                        {
                            // A tap on a row that is already swiped deletes it when the tap both
                            // starts and ends within 100 dp of the left edge.
                            if(downLocation.X < 100 && location.X < 100)
                            {
                                viewModel.ExecuteDelete(itemToProcess);

                                //If item is blinking after deletion, this code will be executed
                                //This will clear it
                                Java.Lang.Runnable invalidateHandler = new Java.Lang.Runnable(() =>
                                {
                                    Control.Invalidate();
                                });
                                // Posted so the redraw runs after the current touch handling has
                                // finished.
                                mainHandler.Post(invalidateHandler);
                            }
                        }
                    }
                    // Cleared after each up, so the next gesture must find its row again on down.
                    swipingItemIndex = -1;
                    break;
            }

            return base.OnInterceptTouchEvent(e);
        }

        private void GetSwipingItem(Point location)
        {
            swipingItemIndex = -1;
            // Rows are taken to be 80 dp tall; at density 2 that is 160 px.
            double rowHeight = 80 * density;
            // Skips the first 2 list positions while they are on screen and stops before the last
            // child, which the loop treats as non-item views.
            for (int i = Math.Max(0, 2 - Control.FirstVisiblePosition); i < Control.ChildCount - 1; i++)
            {
                var child = Control.GetChildAt(i);
                if (child != null)
                {
                    int[] locations = new int[2];
                    child.GetLocationOnScreen(locations);
                    int rowY = locations[1];

                    // Example: with first visible position 4, a match on child 1 gives item 4 + 1
                    // - 2 = 3.
                    if (location.Y > rowY && location.Y < rowY + rowHeight)
                    {
                        swipingItemIndex = Control.FirstVisiblePosition + i - 2;//Skip first 2 views which are not list items
                        break;
                    }
                }
            }
        }
    }
}
