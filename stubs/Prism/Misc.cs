// Stand-in for the Prism.Forms library (Prism.Unity.Forms), written from the app's calls, not Prism's code.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Navigation;

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action _execute;

        public DelegateCommand(Action execute) => _execute = execute ?? throw new ArgumentNullException(nameof(execute));

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public void Execute() => _execute();

        public bool CanExecute() => true;

        void ICommand.Execute(object parameter) => Execute();

        bool ICommand.CanExecute(object parameter) => CanExecute();
    }
}

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);
    }
}

namespace Prism.Events
{
    public interface IEventAggregator
    {
    }
}

namespace Prism.Logging
{
    public interface ILoggerFacade
    {
        void Log(string message, string category);
    }
}

namespace Prism.Common
{
    /// <summary>Splits navigation URIs into page segments ("Name?key=value").</summary>
    public static class UriParsingHelper
    {
        public static Uri Parse(string uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            return uri.StartsWith("/", StringComparison.Ordinal)
                ? new Uri("http://localhost" + uri, UriKind.Absolute)
                : new Uri(uri, UriKind.RelativeOrAbsolute);
        }

        /// <summary>Absolute URIs (and relative ones written with a leading "/") replace MainPage.</summary>
        public static bool IsAbsolute(Uri uri) =>
            uri.IsAbsoluteUri || uri.OriginalString.StartsWith("/", StringComparison.Ordinal);

        public static Queue<string> GetSegments(Uri uri)
        {
            // "/A/B" given as UriKind.Absolute is a file URI on Unix; its original text is the path.
            var path = !uri.IsAbsoluteUri || uri.OriginalString.StartsWith("/", StringComparison.Ordinal)
                ? uri.OriginalString
                : uri.PathAndQuery;
            return new Queue<string>(path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public static string GetSegmentName(string segment)
        {
            var query = segment.IndexOf('?');
            return Uri.UnescapeDataString(query < 0 ? segment : segment.Substring(0, query)).Trim();
        }

        /// <summary>The segment's query parameters followed by the parameters passed to the navigation call.</summary>
        public static INavigationParameters GetSegmentParameters(string segment, INavigationParameters parameters)
        {
            var query = segment.IndexOf('?');
            var result = new NavigationParameters(query < 0 ? null : segment.Substring(query));
            if (parameters != null)
                foreach (var pair in parameters)
                    result.Add(pair.Key, pair.Value);
            return result;
        }
    }
}
