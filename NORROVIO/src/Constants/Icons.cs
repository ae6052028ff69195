// generated-constants
namespace NORROVIO.Helper
{
    /// <summary>
    /// Image files of the vehicle list page's radio buttons.
    /// </summary>
    public static class Icons
    {
        public const string RadioButtonSelected = "radio_checked.png";
        public const string RadioButtonUnSelected = "radio_unchecked.png";
    }
}
