/*
 * Plays a density-specific splash video inside a VideoPlayer element and hands over to the app
 * when playback ends. OnElementChanged inflates the SplashScreen layout into the renderer, picks
 * the raw video resource for the screen density and starts playback. OnLayout stretches the layout
 * and the video to the renderer's bounds. On completion, and also on any playback error, the top
 * page of the navigation stack, taken to be the SplashScreen page, is asked to launch the
 * application.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Java.Lang;
using NORROVIO.Controls;
using NORROVIO.Utilities;
using NORROVIO.Views;
using Prism;
using Prism.Ioc;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Application = Xamarin.Forms.Application;
using View = Android.Views.View;

[assembly: ExportRenderer(typeof(VideoPlayer), typeof(NORROVIO.Droid.Renderers.VideoPlayerAndRenderer))]
namespace NORROVIO.Droid.Renderers
{
    public class VideoPlayerAndRenderer : ViewRenderer
    {
        Context _context;
        VideoView videoView;
        View view;
        int width, height;

        /// <summary>
        /// Density thresholds compared against DisplayMetrics.Density in SetVideoContent.
        /// </summary>
        private readonly double MDPI = 1;
        private readonly double HDPI = 1.5;
        private readonly double XHDPI = 2;
        private readonly double XXHDPI = 3;
        private readonly double XXXHDPI = 4;
        public VideoPlayerAndRenderer(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
        {
            base.OnElementChanged(e);
            try
            {
                // The inflated layout must contain a VideoView with id SplashScreenVideo; it is
                // looked up through the renderer after AddView.
                var view = (Context as Android.App.Activity).LayoutInflater.Inflate(Resource.Layout.SplashScreen, this, false);
                this.view = view;
                AddView(this.view);

                videoView = FindViewById<VideoView>(Resource.Id.SplashScreenVideo);
                SetVideoContent(videoView);

                // Without a media controller no playback controls appear; SetZOrderOnTop draws the
                // video surface above the window.
                videoView.SetMediaController(null);
                videoView.SetZOrderOnTop(true);

                Android.Util.Log.Info("android", "Video start");
                videoView.Start();
                videoView.Error += VideoView_Error;
                videoView.Completion += VideoView_Completion;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        private void VideoView_Error(object sender, Android.Media.MediaPlayer.ErrorEventArgs e)
        {
            Android.Util.Log.Info("android","Video error");
            // Handled suppresses the default error dialog, and the error is then treated as
            // completion so startup still proceeds.
            e.Handled = true;
            VideoView_Completion(sender, EventArgs.Empty);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            width = r - l;
            height = b - t;
            if (Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape)
            {
                view.Layout(0, 0, width, height);
                videoView.Layout(0, 0, width, height);
                // The fixed size makes the video surface buffer match the renderer's pixel size.
                videoView.Holder.SetFixedSize(width, height);
            }
            else
            {
                view.Layout(0, 0, width, height);
                videoView.Layout(0, 0, width, height);

                videoView.Holder.SetFixedSize(width, height);
            }
        }

        void VideoView_Completion(object sender, EventArgs e)
        {
            Android.Util.Log.Info("android","Video completed start");
            // Nothing happens if the renderer no longer has a VideoPlayer element or the
            // navigation stack is empty.
            if (Element is VideoPlayer && Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() != null)
            {
                //Navigate to app
                (global::Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() as SplashScreen).LaunchApplication();
            }

            
        }

        private void SetVideoContent(VideoView videoView)
        {
            float screenDensity = Resources.DisplayMetrics.Density;
            var str = "android.resource://" + _context.PackageName + "/";
            if (screenDensity <= MDPI)
                str = str + Resource.Raw.logo_480_mdpi;
            else if (screenDensity > MDPI && screenDensity <= HDPI)
                str = str + Resource.Raw.logo_480_hdpi;
          else if (screenDensity > HDPI && screenDensity <= XHDPI)
                str = str + Resource.Raw.logo_480_xhdpi;
            else
                str = str + Resource.Raw.logo_480_xxhdpi;
            var uri = global::Android.Net.Uri.Parse(str); 
            videoView.SetVideoURI(uri);
        }
    }
}
