namespace NORROVIO.Resources
{
    /// <summary>
    /// Names of the side-bar messages; PopupHelper compares an alert's text with them by name.
    /// </summary>
    public static class SideBarStrings
    {
        public const string RegisterSuccess = nameof(RegisterSuccess);
    }
}
