using Android.App;
using AndroidX.Biometric;
using NORROVIO.Services;

[assembly: Xamarin.Forms.Dependency(typeof(NORROVIO.Droid.DServices.AndroidBiometricTypeService))]
namespace NORROVIO.Droid.DServices
{
    /// <summary>
    /// Reports whether the phone can authenticate with a fingerprint.
    /// </summary>
    public class AndroidBiometricTypeService : IBiometricTypeService
    {
        public bool IsFingerPrintAvailable()
        {
            // Success means a sensor is present and a fingerprint is enrolled.
            return BiometricManager.From(Application.Context).CanAuthenticate() == BiometricManager.BiometricSuccess;
        }
    }
}
