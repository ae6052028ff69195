// Stand-in for Plugin.LatestVersion: CrossLatestVersion.Current.OpenAppInStore(), which the app's
// AppUpdateService calls when the user chooses to update. Opening the store is outside this
// program, so it only prints what it was asked to Console.Out.
using System;
using System.Threading.Tasks;

namespace Plugin.LatestVersion
{
    public interface ILatestVersion
    {
        /// <summary>Opens the app's page in the platform's app store.</summary>
        Task OpenAppInStore();
    }

    public static class CrossLatestVersion
    {
        public static ILatestVersion Current { get; } = new PrintingLatestVersion();
    }

    internal sealed class PrintingLatestVersion : ILatestVersion
    {
        public Task OpenAppInStore()
        {
            Console.Out.WriteLine("[app store] open the app's store page");
            return Task.CompletedTask;
        }
    }
}
