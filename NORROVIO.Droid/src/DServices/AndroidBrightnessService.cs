/*
 * Reads and writes the system screen brightness and its automatic mode through Settings.System.
 * GetBrightness captures the current level and mode into a BrightnessModel. SetBrightness does one
 * of two things: given a model whose QRPage is true, it turns off automatic mode and forces the
 * maximum level; given QRPage false, it writes the model's saved mode and level back. Restoring
 * therefore depends on the caller keeping the model read before brightening and passing it back.
 * Nothing is written, and no error is raised, unless the permissions service reports that system
 * settings may be written.
 */
using Android.Content;
using Android.Provider;
using NORROVIO.Droid.DServices;
using NORROVIO.Models;
using NORROVIO.Services;
using Plugin.CurrentActivity;
using Xamarin.Forms;

[assembly: Dependency(typeof(AndroidBrightnessService))]
namespace NORROVIO.Droid.DServices
{
    public class AndroidBrightnessService : IBrightnessService
    {
        /// <summary>
        /// Top of the 0–255 range that Settings.System.ScreenBrightness accepts.
        /// </summary>
        const int FULLBRIGHTNESSLEVEL = 255; //full brightness

        public BrightnessModel GetBrightness()
        {
            BrightnessModel objBrightness = new BrightnessModel();
            // Both values are read through the current activity's content resolver, so an activity
            // must be available when this runs.
            objBrightness.BrightnessLevel = Settings.System.GetInt(CrossCurrentActivity.Current.Activity.ContentResolver, Settings.System.ScreenBrightness);
            objBrightness.Mode = Settings.System.GetInt(CrossCurrentActivity.Current.Activity.ContentResolver, Settings.System.ScreenBrightnessMode);
            return objBrightness;
        }

        public void SetBrightness(BrightnessModel objBrightness)
        {
            if (DependencyService.Get<IPermissionsService>().CheckPermission("Write_Settings"))
            {
                if(objBrightness.QRPage) //TO CHANGE BRIGHTNESS
                {
                    // Automatic mode is switched off first so that the fixed level written next
                    // stays in effect instead of being adjusted from the light sensor.
                    if (objBrightness.Mode == 1) //Change mode to 0, from 1(Mode 1 means automatic brightness is on)
                    {
                        Settings.System.PutInt(CrossCurrentActivity.Current.Activity.ContentResolver, Settings.System.ScreenBrightnessMode, 0);
                    }
                    
                    Settings.System.PutInt(CrossCurrentActivity.Current.Activity.ContentResolver, Settings.System.ScreenBrightness, FULLBRIGHTNESSLEVEL); //Set brightness level to max            
                                                                                                                                                                     
                }
                else//TO RESET BRIGHTNESS TO PREVIOUS LEVEL
                {
                    // A saved mode of 0 needs no write here, because the brightening branch only
                    // changes mode 1 to 0.
                    if (objBrightness.Mode == 1)
                    {
                        Settings.System.PutInt(CrossCurrentActivity.Current.Activity.ContentResolver, Settings.System.ScreenBrightnessMode, 1);//Change back again to mode 1 if mode was 1 
                    }
                        Settings.System.PutInt(CrossCurrentActivity.Current.Activity.ContentResolver, Settings.System.ScreenBrightness, (int)objBrightness.BrightnessLevel);//Change level to current level                                                                                                                       
                }
            }
        }
    }
}
