// generated-constants
namespace NORROVIO.Resources
{
    /// <summary>
    /// Texts, keys and page names of the payment method page.
    /// </summary>
    public static class AppResources
    {
    }
}
