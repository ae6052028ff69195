/*
 * Builds a slide-to-confirm control on an AbsoluteLayout from views supplied through bindable
 * properties, and raises SlideCompleted when the thumb is released near the right end of its
 * travel. OnSizeChanged rebuilds the children whenever the control has a nonzero size, and adds a
 * nearly transparent gesture layer over everything. OnPanUpdated reads pans from that layer: while
 * dragging it moves Thumb and stretches FillBar, and on release it snaps both back. Thumb,
 * TrackBar and FillBar must all be set before a size change; otherwise nothing is laid out and
 * pans are ignored.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace NORROVIO.Controls
{
    public class SwipeControl : AbsoluteLayout
    {
        public static readonly BindableProperty ThumbProperty = BindableProperty.Create("Thumb", typeof(View), typeof(SwipeControl), null);
        public static readonly BindableProperty TrackBarProperty = BindableProperty.Create("TrackBar", typeof(View), typeof(SwipeControl), null);
        public static readonly BindableProperty FillBarProperty = BindableProperty.Create("FillBar", typeof(View), typeof(SwipeControl), null);
        public static readonly BindableProperty TextViewProperty = BindableProperty.Create("TextView", typeof(View), typeof(SwipeControl), null);
        /// <summary>
        /// Full-size layer added last, so it sits above the other children and receives the pans
        /// that drive OnPanUpdated.
        /// </summary>
        View _gestureListener;
        PanGestureRecognizer _panGesture;
        /// <summary>
        /// TrackBar opacity while a pan is in progress.
        /// </summary>
        const double _fadeEffect = 0.5;
        /// <summary>
        /// Duration in milliseconds of the track fades.
        /// </summary>
        const uint _animLength = 50;
       
        public SwipeControl()
        {
            _panGesture = new PanGestureRecognizer();
            _panGesture.PanUpdated += OnPanUpdated;
            // Layout waits for size changes because the bounds below are computed in absolute
            // units from Width and Height.
            SizeChanged += OnSizeChanged;
            _gestureListener = new ContentView
            {
                BackgroundColor = Color.White,
                Opacity = 0.05
            };
            _gestureListener.GestureRecognizers.Add(_panGesture);
        }

        /// <summary>
        /// Gets or sets the thumb property.
        /// </summary>
        /// <value>The thumb.</value>
        public View Thumb
        {
            get { return (View)GetValue(ThumbProperty); }
            set { SetValue(ThumbProperty, value); }
        }

        public View TrackBar
        {
            get { return (View)GetValue(TrackBarProperty); }
            set { SetValue(TrackBarProperty, value); }
        }

        public View FillBar
        {
            get { return (View)GetValue(FillBarProperty); }
            set { SetValue(FillBarProperty, value); }
        }

        public View TextView
        {
            get { return (View)GetValue(TextViewProperty); }
            set { SetValue(TextViewProperty, value); }
        }

        public event EventHandler SlideCompleted;

        /// <summary>
        /// Ons the pan updated.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        async void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            // Pans are ignored until all three views are set; TextView is optional.
            if (Thumb == null || TrackBar == null || FillBar == null)
                return;

            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    await TrackBar.FadeTo(_fadeEffect, _animLength);
                    break;
                case GestureStatus.Running:
                    //Drag Thumb
                    var thumbTarget = Math.Max(0, e.TotalX);
                    // Translation is clamped to [0, 0.4*Width - Thumb.Width]. The thumb starts at
                    // 0.6*Width, so it can travel right only until its right edge meets the
                    // control's right edge, and leftward drags stay at 0. For example, Width 500
                    // gives a thumb 40 wide and a maximum translation of 160.
                    if (thumbTarget > Width * 0.4 - Thumb.Width)
                        thumbTarget = Width * 0.4 - Thumb.Width;
                    Thumb.TranslationX = thumbTarget;

                    // FillBar grows from the thumb's resting x to the thumb's centre: with the
                    // numbers above, a translation of 100 gives a width of 120.
                    AbsoluteLayout.SetLayoutBounds(FillBar, new Rectangle(Width * 0.6, 0, thumbTarget + Thumb.Width / 2, Height));
                    break;
                case GestureStatus.Completed:
                    // Read before TranslateTo animates TranslationX back to 0, so the test below
                    // sees where the user released.
                    var thumbX = Thumb.TranslationX;

                    // Collapses the fill at once, then fades the track back in and returns the
                    // thumb home, both at the same time.
                    AbsoluteLayout.SetLayoutBounds(FillBar, new Rectangle(Width * 0.6, 0, 0, Height));
                    await Task.WhenAll(
                        TrackBar.FadeTo(1, _animLength),
                        Thumb.TranslateTo(0, 0, 100, Easing.CubicIn)
                        );

                    // Completion allows 10 units of slack short of the maximum: with Width 500,
                    // any release at 150 or more counts. The event fires only after both return
                    // animations finish.
                    if (thumbX >= Width * 0.4 - Thumb.Width - 10)
                        SlideCompleted?.Invoke(this, EventArgs.Empty);

                    break;
            }
        }

        /// <summary>
        /// Ons the size changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void OnSizeChanged(object sender, EventArgs e)
        {
            if (Width == 0 || Height == 0)
                return;

            if (Thumb == null || TrackBar == null || FillBar == null)
                return;

            // Clearing first lets every size change re-add the same views without duplicates. The
            // order they are added below sets the stacking, with the gesture layer last and on
            // top.
            Children.Clear();

            if (TrackBar != null)
            {
                SetLayoutFlags(TrackBar, AbsoluteLayoutFlags.All);
                SetLayoutBounds(TrackBar, new Rectangle(0, 0, 1, 1));
                Children.Add(TrackBar);
            }

            if (FillBar != null)
            {
                SetLayoutFlags(FillBar, AbsoluteLayoutFlags.None);
                // Starts with zero width at the thumb's resting x; OnPanUpdated widens it while
                // dragging.
                SetLayoutBounds(FillBar, new Rectangle(Width * 0.6, 0, 0, Height));
                Children.Add(FillBar);
            }

            if (TextView != null)
            {
                SetLayoutFlags(TextView, AbsoluteLayoutFlags.None);
                // Text fills the left 60%, outside the thumb's range of travel.
                SetLayoutBounds(TextView, new Rectangle(0, 0, Width * 0.6, Height));
                Children.Add(TextView);
            }

            if (Thumb != null)
            {
                SetLayoutFlags(Thumb, AbsoluteLayoutFlags.None);
                // Thumb width is a fifth of the 40% travel area, which is 8% of Width.
                SetLayoutBounds(Thumb, new Rectangle(Width * 0.6, 0, Width * 0.4 / 5, Height));
                Children.Add(Thumb);
            }

            if (_gestureListener != null)
            {
                SetLayoutFlags(_gestureListener, AbsoluteLayoutFlags.All);
                SetLayoutBounds(_gestureListener, new Rectangle(0, 0, 1, 1));
                Children.Add(_gestureListener);
            }
        }
    }
}
