// Stand-in for Plugin.Permissions: CrossPermissions.Current, the phone's permission prompts as the
// app calls them (CheckPermissionStatusAsync, RequestPermissionsAsync(...)[permission],
// OpenAppSettings()). The user's answer for the location permissions comes from the
// NORROVIO_LOCATION_PERMISSION environment variable, read at each call ("denied" = Denied, anything
// else = Granted); every other permission is Granted (Permission.Unknown answers Unknown).
// Asking again gives the same answer, since no prompt is shown.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new EnvironmentPermissions();
    }

    internal sealed class EnvironmentPermissions : IPermissions
    {
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(StatusOf(permission));
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var answers = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions ?? Array.Empty<Permission>())
                answers[permission] = StatusOf(permission);
            return Task.FromResult(answers);
        }

        public bool OpenAppSettings()
        {
            Console.Out.WriteLine("[permissions] open app settings");
            return true;
        }

        private static PermissionStatus StatusOf(Permission permission)
        {
            switch (permission)
            {
                case Permission.Location:
                case Permission.LocationWhenInUse:
                case Permission.LocationAlways:
                    var setting = (Environment.GetEnvironmentVariable("NORROVIO_LOCATION_PERMISSION") ?? string.Empty).Trim();
                    return string.Equals(setting, "denied", StringComparison.OrdinalIgnoreCase)
                        ? PermissionStatus.Denied
                        : PermissionStatus.Granted;
                case Permission.Unknown:
                    return PermissionStatus.Unknown;
                default:
                    return PermissionStatus.Granted;
            }
        }
    }
}
