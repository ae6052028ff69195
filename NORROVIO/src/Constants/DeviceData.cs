// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Names of device permissions.
    /// </summary>
    public static class DeviceData
    {
        public const string CAMERA_PERMISSION = "Camera permission";
    }
}
