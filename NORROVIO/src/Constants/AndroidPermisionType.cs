// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Android permissions the app checks through IPermissionsService.
    /// </summary>
    public static class AndroidPermisionType
    {
        public const string WRITE_SETTINGS = "Write_Settings";
    }
}
