using System.Collections.Generic;

namespace NORROVIO.MppResources
{
    /// <summary>
    /// The alert texts the change vehicle page reads by key; an unknown key reads as itself.
    /// </summary>
    public class ResourcesLibrary
    {
        public static ResourcesLibrary Instance { get; } = new ResourcesLibrary();

        private readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            { "AlertTitleNoInternet", "No internet connection" },
            { "AlertTitleError", "Error" },
            { "PopupOKPrompt", "OK" },
            { "AlertTitleNoServiceAvailable", "Service not available" },
        };

        public string GetResourceString(string key)
        {
            return texts.TryGetValue(key, out var text) ? text : key;
        }
    }
}
