/*
 * Reports and requests the ability to write system settings, which the brightness service checks
 * before writing; the permission name passed in is not consulted.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using NORROVIO.Services;

[assembly: Xamarin.Forms.Dependency(typeof(NORROVIO.Droid.DServices.AndroidPermissionsService))]
namespace NORROVIO.Droid.DServices
{
    public class AndroidPermissionsService : IPermissionsService
    {
        public bool CheckPermission(string permission)
        {
            // Before API 23 this ability is granted at install time, so only newer versions ask
            // Settings.System.CanWrite.
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                if (!Settings.System.CanWrite(Application.Context))
                {
                    return false;
                }
                else
                {
                    if (Settings.System.CanWrite(Application.Context))
                    {
                        return true;
                    }
                    return false;
                }
            }

            return true;
        }

        public bool SetPermission(string permission)
        {
            // Opens the system screen where the user grants the ability. NewTask is needed when
            // starting from the application context, and the returned true only means the screen
            // was launched.
            Intent intentWrite = new Intent(Android.Provider.Settings.ActionManageWriteSettings);
            intentWrite.AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(intentWrite);
            return true;
        }
    }
}
