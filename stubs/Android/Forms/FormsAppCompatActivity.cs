// Stand-in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity, the activity that runs a
// Xamarin.Forms app: LoadApplication makes the app the running one (its OnStart runs) and from then
// on the platform follows its pages after each run of the main looper (see PageTracker).
// OnBackPressed is the Android back button: the top popup, else the top modal page, else MainPage
// gets it; when nothing takes it the activity finishes (the last one: "[android] app closed").
using System;
using System.Linq;
using Rg.Plugins.Popup.Services;
using ALooper = global::Android.OS.Looper;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        private Application _application;
        private PageTracker _tracker;

        /// <summary>Runs the app in this activity: starts it and shows its pages.</summary>
        protected void LoadApplication(Application application)
        {
            if (application == null)
                throw new ArgumentNullException(nameof(application));
            if (!Forms.IsInitialized)
                throw new InvalidOperationException("Call Forms.Init() before LoadApplication()");
            Detach();
            _application = application;
            Application.Current = application;
            _tracker = new PageTracker(this, application);
            ALooper.MainLooper.AddAfterRun(_tracker.Update);
            application.SendStart();
            _tracker.Update();
        }

        /// <summary>The back button (see the file's top).</summary>
        public override void OnBackPressed()
        {
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
            {
                if (!popups[popups.Count - 1].SendBackButtonPressed())
                    PopupNavigation.Instance.PopAsync();
                return;
            }

            var main = _application?.MainPage;
            if (main != null)
            {
                var modals = main.Navigation.ModalStack;
                if (modals.Count > 0)
                {
                    if (!modals[modals.Count - 1].SendBackButtonPressed())
                        main.Navigation.PopModalAsync();
                    return;
                }
                if (main.SendBackButtonPressed())
                    return;
            }
            Finish();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _tracker?.Stop();
            Detach();
        }

        private void Detach()
        {
            if (_tracker != null)
                ALooper.MainLooper.RemoveAfterRun(_tracker.Update);
            _tracker = null;
        }
    }
}
