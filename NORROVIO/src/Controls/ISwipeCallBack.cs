using Xamarin.Forms;

namespace NORROVIO.Controls
{
    /// <summary>
    /// What SwipeListener reports: the direction of a pan on a view, its total offset and the
    /// gesture's status (Running while it moves, then Completed).
    /// </summary>
    public interface ISwipeCallBack
    {
        void onLeftSwipe(View view, Point p, GestureStatus status);

        void onRightSwipe(View view, Point p, GestureStatus status);

        void onTopSwipe(View view, Point p, GestureStatus status);

        void onBottomSwipe(View view, Point p, GestureStatus status);

        void onNothingSwiped(View view, Point p, GestureStatus status);
    }
}
