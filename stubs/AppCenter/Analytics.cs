// Stand-in for Microsoft.AppCenter.Analytics: the app only names the Analytics service
// (typeof(Analytics) in AppCenter.Start) and tracks no events, so the class is empty.
namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
    }
}
