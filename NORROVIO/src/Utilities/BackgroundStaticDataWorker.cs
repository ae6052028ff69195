/*
 * Refreshes locally cached content in the background by requesting it from the service helper with
 * the given API method name. On a Success response each method replaces the value under its own
 * key. On any other state the previous value is left untouched. The account reference method
 * instead passes the fetched value to Extensions.SetAccountReference and rewrites it in secure
 * storage. Every method is async void, so callers start it and cannot await its completion or
 * observe its result.
 */
using Xamarin.Essentials;

namespace NORROVIO.Utilities
{
    public class BackgroundStaticDataWorker
    { 
        /// <summary>
        /// The caller resumes at the first await, so the preference may be written after the caller
        /// has moved on.
        /// </summary>
        internal static async void updateAboutUsDetail(string apiMethod)
        {
            var result = await Helper.ServiceHelper.getAboutUsDetailAsync(apiMethod);
            if (result.HelperResponseState == ServiceResponseState.Success)
            {
                // Any existing entry is removed before the write; if the key is absent, only Set
                // runs.
                if (Preferences.ContainsKey(uz.afg.SP()))
                {
                    Preferences.Remove(uz.afg.SP());
                }
                // The cast succeeds only when the success object is a string or null, and null
                // would fail in Set.
                Preferences.Set(uz.afg.SP(), (string)result.HelperSuccessObject);
            }
        }

        internal static async void updateContactUsDetail(string apiMethod)
        {
            // This uses the same fetch call as the other content methods; only apiMethod and the
            // target preference key differ.
            var result = await Helper.ServiceHelper.getAboutUsDetailAsync(apiMethod);
            if (result.HelperResponseState == ServiceResponseState.Success)
            {
                if (Preferences.ContainsKey(uz.afg.pn()))
                {
                    Preferences.Remove(uz.afg.pn());
                }
                Preferences.Set(uz.afg.pn(), (string)result.HelperSuccessObject);
            }
        }

        internal static async void updateTermsAndConditionDetail(string apiMethod)
        {
            var result = await Helper.ServiceHelper.getAboutUsDetailAsync(apiMethod);
            if (result.HelperResponseState == ServiceResponseState.Success)
            {
                if (Preferences.ContainsKey(uz.afg.pP()))
                {
                    Preferences.Remove(uz.afg.pP());
                }
                Preferences.Set(uz.afg.pP(), (string)result.HelperSuccessObject);
            }
        }

        internal static async void updateTooltipContent(string apiMethod)
        {
            var result = await Helper.ServiceHelper.getAboutUsDetailAsync(apiMethod);
            if (result.HelperResponseState == ServiceResponseState.Success)
            {
                if (Preferences.ContainsKey(uz.afg.Sp()))
                {
                    Preferences.Remove(uz.afg.Sp());
                }
                Preferences.Set(uz.afg.Sp(), (string)result.HelperSuccessObject);
            }
        }

        internal static async void updatePrivacyPolicyDetail(string apiMethod)
        {
            var result = await Helper.ServiceHelper.getAboutUsDetailAsync(apiMethod);
            if (result.HelperResponseState == ServiceResponseState.Success)
            {
                if (Preferences.ContainsKey(uz.afg.pM()))
                {
                    Preferences.Remove(uz.afg.pM());
                }
                Preferences.Set(uz.afg.pM(), (string)result.HelperSuccessObject);
            }
        }

        internal static async void updateAccountReference(string accountReference)
        {
            var result = await Helper.ServiceHelper.getAccountReferenceAsync(accountReference);
            if (result.HelperResponseState == ServiceResponseState.Success)
            {
                // The in-memory reference is updated before secure storage, so it changes even if
                // the storage write later fails.
                Extensions.SetAccountReference((string)result.HelperSuccessObject);
                // The old secure entry is removed first, so nothing is stored under that key until
                // the awaited write finishes.
                NORROVIO.Helper.SettingHelper.RemoveSecureStore(uz.afg.So());
                await NORROVIO.Helper.SettingHelper.StoreSecureStorageAsync(uz.afg.So(), (string)result.HelperSuccessObject);
            }
        }
    }
}
