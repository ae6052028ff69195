// Stand-in for Plugin.Permissions: the abstractions the app uses (BaseViewModel, WelcomePageViewModel,
// MapPageViewModel): the permissions it asks about, the statuses it compares against
// (PermissionStatus.Granted) and the interface behind CrossPermissions.Current.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown,
        Location,
        LocationWhenInUse,
        LocationAlways,
        Camera,
        Storage,
    }

    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown,
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);

        /// <summary>Opens the app's page in the device settings; true when it was opened.</summary>
        bool OpenAppSettings();
    }
}
