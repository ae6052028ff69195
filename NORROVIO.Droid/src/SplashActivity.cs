/*
 * Launcher activity that waits two seconds, then reads any deep-link data from the intent that
 * matches the reset intent filter. It stores the text after "reset/" in SessionManager as the
 * reset session id, sets IsResetPassword, and then starts MainActivity. NoHistory keeps the splash
 * screen out of the back stack.
 */
using Android.Content;
using Android.Content.PM;
using Android.Webkit;
using Android.Widget;
using NORROVIO.Utilities;
using System;
using System.Threading.Tasks;

namespace NORROVIO.Droid
{
    /// <summary>
    /// Splash Activity
    /// </summary>
    [Android.App.Activity(MainLauncher = true, NoHistory = true, Theme = "@style/Theme.Splash", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleInstance)]
    [Android.App.IntentFilter(new[] { Intent.ActionView },
        Categories = new[] { Intent.CategoryBrowsable, Intent.CategoryDefault },
        DataScheme = "ncpparkpass", DataHost = "reset", AutoVerify = true)]
    public class SplashActivity : Android.App.Activity
    {
        /// <summary>
        /// Called when [create].
        /// </summary>
        /// <param name="savedInstanceState">State of the saved instance.</param>
        protected async override void OnCreate(Android.OS.Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);

            // OnCreate is async void, so Android regains control during this 2000 ms wait, and the
            // layout is set only after it ends.
            await Task.Delay(2000);

            var signInURL = Intent.DataString;

            SetContentView(Resource.Layout.activity_splash);
            if (!string.IsNullOrWhiteSpace(signInURL))
            {
                try
                {
                    var guid = signInURL.Substring(signInURL.IndexOf("reset/") + 6);
                    SessionManager.Instance.IsResetPassword = true;
                    SessionManager.Instance.ResetSessionId = guid;
                }
                catch (Exception)
                {

                }
            }

            var intent = new Intent(ApplicationContext, typeof(MainActivity));
            // NewTask is needed because the start uses the application context, and ClearTop
            // clears any existing task above MainActivity.
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
            StartActivity(intent);
        }

        // These are density breakpoints compared with DisplayMetrics.Density when picking a splash
        // video.
        double MDPI = 1.0;
        double HDPI = 1.5;
        double XHDPI = 2.0;
        double XXHDPI = 3.0;
        double XXXHDPI = 4.0;

        /// <summary>
        /// Sets the video content.
        /// </summary>
        /// <param name="videoView">The video view.</param>
        private void SetVideoContent(VideoView videoView)
        {
            float density = Resources.DisplayMetrics.Density;
            string videoPath = "android.resource://" + PackageName + "/";
            // Upper bounds are inclusive: a density of 1.5 picks the hdpi video, and 2.625 goes
            // past XHDPI to the xxhdpi video.
            if (density <= MDPI)
            {
                videoPath += Resource.Raw.Splashmdpi.ToString();
            }
            else if (density > MDPI
              && density <= HDPI)
            {
                videoPath += Resource.Raw.Splashhdpi.ToString();
            }
            else if (density > HDPI && density <= XHDPI)
            {
                videoPath += Resource.Raw.Splashxhdpi.ToString();
            }
            else
            {
                videoPath += Resource.Raw.Splashxxhdpi.ToString();
            }
            var uri = Android.Net.Uri.Parse(videoPath);
            videoView.SetVideoURI(uri);
        }
    }
}
