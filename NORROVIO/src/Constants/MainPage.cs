// generated-constants
namespace NORROVIO.Views.Popups
{
    /// <summary>
    /// Colours the terms popup uses.
    /// </summary>
    public static class MainPage
    {
        public const string ACCENT_COLOR = "Accent color";
    }
}
