/*
 * Classifies a pan on a given view by its dominant direction and reports it to an ISwipeCallBack.
 * The constructor attaches a new PanGestureRecognizer to the view. This instance itself is not
 * added to any view, so all reporting goes through the inner recognizer's handler, which forwards
 * Running and Completed updates to mUpdateSwipes.
 */
using System;
using Xamarin.Forms;

namespace NORROVIO.Controls
{
    public class SwipeListener : PanGestureRecognizer
    {
        ISwipeCallBack mISwipeCallback;
        /// <summary>
        /// Last Running offsets, kept across events so that Completed reports them. They carry over
        /// into the next gesture until its first Running update.
        /// </summary>
        double totalX = 0;
        double totalY = 0;

        public SwipeListener(View view, ISwipeCallBack iSwipeCallBack)
        {
            mISwipeCallback = iSwipeCallBack;

            var panGesture = new PanGestureRecognizer();

            panGesture.PanUpdated += (s, e) =>
            {

                var item = (View)s;
                switch (e.StatusType)
                {
                    case GestureStatus.Canceled:
                        break;
                    case GestureStatus.Running:
                        totalX = e.TotalX;
                        totalY = e.TotalY;
                        mUpdateSwipes(item, new Point(totalX, totalY), e.StatusType);
                        break;
                    case GestureStatus.Completed:
                        mUpdateSwipes(item, new Point(totalX, totalY), e.StatusType);
                        break;
                    case GestureStatus.Started:
                        break;
                    default:
                        break;
                }
            };

            view.GestureRecognizers.Add(panGesture);

        }

        /// <summary>
        /// The larger absolute offset picks the axis; equal or zero offsets fall through to
        /// onNothingSwiped. For example, (-30, 10) is a left swipe, (10, -30) is a top swipe and
        /// (20, 20) is nothing.
        /// </summary>
        void mUpdateSwipes(View view, Point point, GestureStatus gestureStatus)
        {
            if (point.X < 0 && Math.Abs(point.X) > Math.Abs(point.Y))
            {
                mISwipeCallback.onLeftSwipe(view, point, gestureStatus);
            }
            else if (point.X > 0 && point.X > Math.Abs(point.Y))
            {
                mISwipeCallback.onRightSwipe(view, point, gestureStatus);
            }
            else if (point.Y < 0 && Math.Abs(point.Y) > Math.Abs(point.X))
            {
                mISwipeCallback.onTopSwipe(view, point, gestureStatus);
            }
            else if (point.Y > 0 && point.Y > Math.Abs(point.X))
            {
                mISwipeCallback.onBottomSwipe(view, point, gestureStatus);
            }
            else
            {
                mISwipeCallback.onNothingSwiped(view, point, gestureStatus);
            }
        }
    }
}
