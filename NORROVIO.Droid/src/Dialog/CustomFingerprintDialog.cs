/*
 * Subclasses the biometric library's fingerprint dialog fragment and creates its view exactly as
 * the base class does.
 */
using Android.OS;
using Android.Views;
using AndroidX.Biometric;

namespace NORROVIO.Droid.Dialog
{
    public class CustomFingerprintDialog : FingerprintDialogFragment
    {
        public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            return view;
        }
    }
}
