// generated-constants
namespace NORROVIO
{
    /// <summary>
    /// Names and command parameters of the toggle, vehicle and payment pages.
    /// </summary>
    public static class Constant
    {
        public const string IsCheckedPropertyName = "IsChecked";
        public const string TextPropertyName = "Text";
        public const string ToggleNotSelectedImageName = "toggle_off.png";
        public const string ToggleSelectedImageName = "toggle_on.png";
    }
}
