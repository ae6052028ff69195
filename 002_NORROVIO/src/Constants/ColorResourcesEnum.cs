// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Keys of the colour resources the popups use.
    /// </summary>
    public static class ColorResourcesEnum
    {
        public const string OrangeColor = "Orange color";
        public const string PrimaryBorderColor = "Primary border color";
        public const string SecondryBorderColor = "Secondry border color";
    }
}
