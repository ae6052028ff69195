// Stand-in for Lottie.Forms: AnimationView, the view the app's XAML places to play a Lottie
// animation (App.xaml, Controls/PrimaryPopup.xaml, Views/Popups/RegisterSuccessPopup.xaml):
// <lottie:AnimationView Animation="animation.json" AutoPlay="True" RepeatMode="Reverse" .../>
// and Animation="{Binding ...}". It only holds those settings as bindable properties; nothing
// renders or plays it (that would be a renderer's work).
using Xamarin.Forms;

namespace Lottie.Forms
{
    /// <summary>How an animation repeats once it reaches its end.</summary>
    public enum RepeatMode
    {
        Infinite,
        Restart,
        Reverse,
    }

    public class AnimationView : View
    {
        public static readonly BindableProperty AnimationProperty = BindableProperty.Create(
            nameof(Animation), typeof(string), typeof(AnimationView), null);

        public static readonly BindableProperty AutoPlayProperty = BindableProperty.Create(
            nameof(AutoPlay), typeof(bool), typeof(AnimationView), false);

        public static readonly BindableProperty RepeatModeProperty = BindableProperty.Create(
            nameof(RepeatMode), typeof(RepeatMode), typeof(AnimationView), Lottie.Forms.RepeatMode.Restart);

        /// <summary>The animation to play: a file name such as "animation.json" or a bound value.</summary>
        public string Animation
        {
            get => (string)GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        /// <summary>Whether the animation starts by itself once loaded.</summary>
        public bool AutoPlay
        {
            get => (bool)GetValue(AutoPlayProperty);
            set => SetValue(AutoPlayProperty, value);
        }

        public RepeatMode RepeatMode
        {
            get => (RepeatMode)GetValue(RepeatModeProperty);
            set => SetValue(RepeatModeProperty, value);
        }
    }
}
