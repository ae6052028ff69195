using System.Threading.Tasks;
using NORROVIO.Utilities;

namespace NORROVIO.Helper
{
    /// <summary>
    /// What App reads at start about the stored sign-in: the PIN, the fingerprint choice, the saved
    /// customer and whether a card is set up.
    /// </summary>
    public class SettingStorageHelper
    {
        private static SettingStorageHelper instance;

        public static SettingStorageHelper Instance => instance ?? (instance = new SettingStorageHelper());

        public async Task<bool> HasLocalPINAsync()
        {
            return !string.IsNullOrEmpty(await SettingHelper.GetSecureStorageValue(AppResources.SetupPin));
        }

        public Task<bool> HasTouchIDAsync()
        {
            return Task.FromResult(SettingHelper.GetPreferenceStorageState(ResourcePathConstants.HasTouchID, false));
        }

        /// <summary>
        /// The customer saved at the last sign-in, or null when nobody has signed in on this phone.
        /// </summary>
        public async Task<string> GetLoginCredentialsAsync()
        {
            var customer = await SettingHelper.GetSecureStorageValue(SecureStorageConstants.SESSION_CUSTOMER_DETAILS);
            return string.IsNullOrEmpty(customer) ? null : customer;
        }

        public Task<bool> HasPaymentInfo_Async()
        {
            return Task.FromResult(SettingHelper.GetPreferenceStorageState(Constants.IS_PAYMENT_SETUP_FOR_ACCOUNT, false));
        }
    }
}
