// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Resource keys of the views.
    /// </summary>
    public static class ViewConstants
    {
        public static class Colors
        {
            public const string ButtonBackgroundColor = "PrimaryColor";
        }
    }
}
