// generated-constants
namespace NORROVIO.Helpers
{
    /// <summary>
    /// Messages the payment page passes between its web view and its view model.
    /// </summary>
    public static class CommonConstant
    {
        public const string callbackFromBrowser = "Callback from browser";
    }
}
