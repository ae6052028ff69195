/*
 * Compares the installed app version with the latest version published by a remote endpoint and,
 * depending on per-platform dates, shows either a forced or a dismissible update popup.
 * StartAppUpdateService fetches the version record, reads the installed version and hands both to
 * UpdateServicePopup. Each popup is given UpdateCommand, whose string parameter is routed to
 * ExecuteUpdateCommand: the update action opens the store listing, and the later and close actions
 * close the popup. If the endpoint answers with a non-success status, a built-in version whose
 * dates are all set to the current time is used instead.
 */
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Utilities;
using Newtonsoft.Json;
using Plugin.LatestVersion;
using Prism.Mvvm;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NORROVIO.Services
{
    public class AppUpdateService : BindableBase
    {
        public AppUpdateService()
        {
            // The command must exist before any popup is shown, because UpdateServicePopup passes
            // it to every popup it opens.
            initCommand();
        }

        public Command UpdateCommand { get; set; }


        private void initCommand()
        {
            UpdateCommand = new Command<string>(ExecuteUpdateCommand);
        }

        public async Task StartAppUpdateService()
        {
            // The remote record is fetched first, then the installed version, so the comparison
            // below always sees both values.
            AppVersionModel appVersionInfo = await GetSPAppVersionInfo(Constants.AppVersionCheck());

            string installedVersion = await GetDeviceVersionInfo();

            await UpdateServicePopup(appVersionInfo, installedVersion);
        }

        public async Task UpdateServicePopup(AppVersionModel appVersionInfo, string installedVersion)
        {

            // Version compares component by component and treats missing components as -1, so
            // "1.2" counts as lower than "1.2.0" and the two are not equal.
            Version deviceVersion = new Version(installedVersion);
            // Both platforms' versions are parsed before the platform check, so both strings must
            // parse even though only one is used.
            Version iosVersion = new Version(appVersionInfo.platform.ios.latestVersion);
            Version androidVersion = new Version(appVersionInfo.platform.android.latestVersion);

            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // Equal versions show nothing, and so does an installed version newer than the
                // published one, because both branches require latest > device.
                if (iosVersion != deviceVersion)
                {
                    //Update forcefully
                    if (iosVersion > deviceVersion && DateTime.UtcNow > appVersionInfo.platform.ios.warningDate && DateTime.UtcNow >= appVersionInfo.platform.ios.forcedUpdate)
                    {
                        // The forced popup passes no later text, unlike the warning popup. With
                        // the fallback record, whose dates were set a moment earlier, the current
                        // time is usually already past both dates, so a newer built-in version
                        // takes this branch.
                        await PopupHelper.ValidateAlertPopup(Constants.GetPrimaryVersionUpdateMessage(), Constants.GetTextAlert(), UpdateCommand,
                             Constants.GetTextOk(), null, null, Constants.GetPrimaryUpdateApp(), null, null, Constants.GetCloseValidateAlert());
                    }
                    //Update with warning
                    else if (iosVersion > deviceVersion && DateTime.UtcNow < appVersionInfo.platform.ios.warningDate)
                    {
                        // Only shown while the warning date is still ahead. Once it passes but the
                        // forced date has not yet arrived, neither branch matches and no popup
                        // appears.
                        await PopupHelper.ValidateAlertPopup(Constants.GetSecondaryVersionUpdateMessage() + Environment.NewLine +
                               string.Format(Constants.GetPreviousVersionMessage(), deviceVersion) + Environment.NewLine +
                               string.Format(Constants.GetLatestVersionMessage(), iosVersion), Constants.GetWarningMessage(), UpdateCommand,
                               Constants.GetTextOk(), Constants.GetContinueText(), null, Constants.GetPrimaryUpdateApp(), Constants.GetLaterText(), null, Constants.GetSecondaryUpdateApp());
                    }

                }
            }

            else if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                // Same rules as the iOS branch, applied to the Android entry of the record.
                if (androidVersion != deviceVersion)
                {
                    //Update forcefully
                    if (androidVersion > deviceVersion && DateTime.UtcNow > appVersionInfo.platform.android.warningDate && DateTime.UtcNow >= appVersionInfo.platform.android.forcedUpdate)
                    {
                        await PopupHelper.ValidateAlertPopup(Constants.GetPrimaryVersionUpdateMessage(), Constants.GetTextAlert(), UpdateCommand,
                             Constants.GetTextUpdate(), null, null, Constants.GetPrimaryUpdateApp(), null, null, Constants.GetCloseValidateAlert());
                    }
                    //Update with warning
                    else if (androidVersion > deviceVersion && DateTime.UtcNow < appVersionInfo.platform.android.warningDate)
                    {
                        // Unlike the iOS message, this one puts a blank line after the headline
                        // text.
                        await PopupHelper.ValidateAlertPopup(Constants.GetSecondaryVersionUpdateMessage() + Environment.NewLine +Environment.NewLine +
                               string.Format(Constants.GetPreviousVersionMessage(), deviceVersion) + Environment.NewLine +
                               string.Format(Constants.GetLatestVersionMessage(), androidVersion), Constants.GetWarningMessage(), UpdateCommand,
                               Constants.GetTextUpdate(), Constants.GetContinueText(), null, Constants.GetPrimaryUpdateApp(), Constants.GetLaterText(), null, Constants.GetSecondaryUpdateApp());
                    }
                }
            }

        }

        /// <summary>
        /// Completes synchronously and wraps the value from Xamarin.Essentials VersionTracking in a
        /// task.
        /// </summary>
        public static async Task<string> GetDeviceVersionInfo()
        {
            return VersionTracking.CurrentVersion;
        }

        public async Task<AppVersionModel> GetSPAppVersionInfo(string url)
        {
            AppVersionModel appVerisonData = new AppVersionModel();

            // A null response skips all parsing and returns the empty model created above.
            HttpResponseMessage response = await HttpService.HttpClientGetAsync(url, null, Constants.GetContentType());
            if (response != null)
            {
                if (response.IsSuccessStatusCode)
                {
                    string ResponseData = response.Content.ReadAsStringAsync().Result;
                    // An empty body also leaves the empty model in place.
                    if (!string.IsNullOrEmpty(ResponseData))
                    {
                        appVerisonData = JsonConvert.DeserializeObject<AppVersionModel>(ResponseData);
                    }
                }

                //If API console is down then providing hard coading app version for stable performance of app
                else
                {
                    // Both platforms get the same built-in version, and every date is set to the
                    // current time, which steers UpdateServicePopup toward its forced branch.
                    appVerisonData = new AppVersionModel()
                    {
                        platform = new Models.Platform()
                        {
                            ios = new Ios()
                            {
                                latestVersion = Constants.GetHardCodingVersion(),
                                forcedUpdate = DateTime.UtcNow,
                                warningDate = DateTime.UtcNow,
                                releaseDate = DateTime.UtcNow,
                            },

                            android = new Android()
                            {
                                latestVersion = Constants.GetHardCodingVersion(),
                                forcedUpdate = DateTime.UtcNow,
                                warningDate = DateTime.UtcNow,
                                releaseDate = DateTime.UtcNow,
                            }
                        }
                    };
                }
                return appVerisonData;
            }
            return appVerisonData;

        }

        /// <summary>
        /// Runs as the command handler, so it is async void and its awaits are not observed by the
        /// caller. An action string matching none of the three constants does nothing.
        /// </summary>
        public async void ExecuteUpdateCommand(string obj)
        {
            var action = obj.ToString();

            // 1. Update
            if (action == Constants.GetPrimaryUpdateApp())
            {
                // Opens this app's store page through Plugin.LatestVersion and leaves the popup
                // open.
                await CrossLatestVersion.Current.OpenAppInStore();
            }

            //2. Later
            else if (action == Constants.GetLaterText())
            {
                await PopupHelper.CloseValidateAlertPopup();
            }

            //3. Close
            else if (action == Constants.GetCloseText())
            {
                await PopupHelper.CloseValidateAlertPopup();
            }
        }
    }
}
