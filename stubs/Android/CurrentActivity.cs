// Stand-in for Plugin.CurrentActivity: CrossCurrentActivity.Current.Activity, the activity on top
// of the stack (the one the user sees), kept by the Android stand-in itself: no Init call is needed.
using Android.App;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; }
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivity();

        private sealed class CurrentActivity : ICurrentActivity
        {
            public Activity Activity => ActivityThread.Top;
        }
    }
}
