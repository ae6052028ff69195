// Stand-in for Xamarin.Essentials: Connectivity.NetworkAccess, which SettingHelper.IsConnected
// compares with NetworkAccess.Internet. The answer comes from NORROVIO_NETWORK, read at each call:
// "none" = no network, anything else or unset = internet.
using System;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet,
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess =>
            string.Equals(DeviceSettings.Read("NORROVIO_NETWORK"), "none", StringComparison.OrdinalIgnoreCase)
                ? NetworkAccess.None
                : NetworkAccess.Internet;
    }
}
