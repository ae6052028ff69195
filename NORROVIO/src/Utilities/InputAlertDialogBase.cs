/*
 * Base popup page that shows the given view and gives callers a task to await for its result; the
 * task completes only when code holding PageClosedTaskCompletionSource sets a result. Back presses
 * are swallowed, and background taps don't close it.
 */
using Rg.Plugins.Popup.Pages;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace NORROVIO.Utilities
{
    public class InputAlertDialogBase<T> : PopupPage
    {
        public Task<T> PageClosedTask
        {
            get { return PageClosedTaskCompletionSource.Task; }
        }

        public TaskCompletionSource<T> PageClosedTaskCompletionSource
        {
            get;
            set;
        }
        public InputAlertDialogBase(View contentBody)
        {

            Content = contentBody;
            PageClosedTaskCompletionSource = new TaskCompletionSource<T>();
        }
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        protected override bool OnBackgroundClicked()
        {
            return false;
        }
    }
}
