// Stand-in for Rg.Plugins.Popup: PopupNavigation.Instance, the stack of open popups that the app
// pushes to and pops from (PopupHelper: PushAsync(popup, true), PopupStack.Any(), PopAsync(true)).
// It is a real stack: pushing sends the page's Appearing and parents it to Application.Current so
// bindings and resources resolve; popping or removing sends Disappearing and unparents it.
// The animate flag is accepted and ignored, since nothing is drawn.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        /// <summary>The open popups, bottom first; the last one is on top.</summary>
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task RemovePageAsync(PopupPage page, bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance => PopupNavigationImpl.Default;
    }

    internal sealed class PopupNavigationImpl : IPopupNavigation
    {
        internal static readonly PopupNavigationImpl Default = new PopupNavigationImpl();

        private readonly object _gate = new object();
        private readonly List<PopupPage> _stack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack
        {
            get
            {
                lock (_gate)
                    return _stack.ToArray();
            }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));

            lock (_gate)
            {
                if (_stack.Contains(page))
                    throw new InvalidOperationException("This popup is already on the popup stack.");
                _stack.Add(page);
            }

            if (page.Parent == null)
                page.Parent = Application.Current;
            ((IPageController)page).SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage top;
            lock (_gate)
            {
                if (_stack.Count == 0)
                    throw new InvalidOperationException("There is no popup on the popup stack to pop.");
                top = _stack[_stack.Count - 1];
                _stack.RemoveAt(_stack.Count - 1);
            }

            Closed(top);
            return Task.CompletedTask;
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            if (!RemoveIfPresent(page))
                throw new InvalidOperationException("This popup is not on the popup stack.");
            return Task.CompletedTask;
        }

        /// <summary>Removes the page wherever it is in the stack; false when it was not there.</summary>
        internal bool RemoveIfPresent(PopupPage page)
        {
            lock (_gate)
            {
                if (!_stack.Remove(page))
                    return false;
            }

            Closed(page);
            return true;
        }

        private static void Closed(PopupPage page)
        {
            ((IPageController)page).SendDisappearing();
            if (page.Parent != null && ReferenceEquals(page.Parent, Application.Current))
                page.Parent = null;
        }
    }
}
