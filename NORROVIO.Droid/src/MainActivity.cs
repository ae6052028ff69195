using Android.App;
using Android.Content.PM;
using Android.OS;
using Prism;
using Prism.Ioc;

namespace NORROVIO.Droid
{
    /// <summary>
    /// Main Activity: hosts the Xamarin.Forms app that SplashActivity hands over to.
    /// </summary>
    [Activity(Label = "NORROVIO", Icon = "@mipmap/icon", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        /// <summary>
        /// Called when [create].
        /// </summary>
        /// <param name="savedInstanceState">State of the saved instance.</param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            // The reset flag and id SplashActivity stored in SessionManager are read by the app
            // once it starts.
            LoadApplication(new App(new AndroidInitializer()));
        }
    }

    /// <summary>
    /// Android registrations for the Prism container; the Android services are found through
    /// DependencyService instead, so there are none.
    /// </summary>
    public class AndroidInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
