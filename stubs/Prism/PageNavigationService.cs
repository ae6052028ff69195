// Stand-in for the Prism.Forms library (Prism.Unity.Forms), written from the app's calls, not Prism's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Common;
using Prism.Mvvm;
using Prism.Unity;
using Xamarin.Forms;

namespace Prism.Navigation
{
    /// <summary>
    /// Navigation service bound to the page (or view) whose view model received it; an unbound
    /// service (the application's) works from the page currently showing.
    /// </summary>
    internal sealed class PageNavigationService : INavigationService
    {
        private readonly UnityContainerExtension _container;
        private readonly Element _owner;

        public PageNavigationService(UnityContainerExtension container, Element owner)
        {
            _container = container;
            _owner = owner;
        }

        public Task<INavigationResult> NavigateAsync(string name) => NavigateAsync(name, null);

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters)
        {
            try
            {
                return NavigateAsync(UriParsingHelper.Parse(name), parameters);
            }
            catch (Exception e)
            {
                return Task.FromResult(Fail(name, e));
            }
        }

        public Task<INavigationResult> NavigateAsync(Uri uri) => NavigateAsync(uri, null);

        public async Task<INavigationResult> NavigateAsync(Uri uri, INavigationParameters parameters)
        {
            try
            {
                var app = Application.Current ?? throw new InvalidOperationException("There is no current Application.");
                var segments = UriParsingHelper.GetSegments(uri);
                if (segments.Count == 0)
                    throw new ArgumentException($"The navigation URI '{uri}' has no page segments.");
                parameters = parameters ?? new NavigationParameters();
                if (UriParsingHelper.IsAbsolute(uri) || app.MainPage == null)
                    await ReplaceMainPage(app, segments, parameters);
                else
                    await NavigateFrom(BoundPage ?? Visible(app), segments, parameters);
                return new NavigationResult(true);
            }
            catch (Exception e)
            {
                return Fail(uri?.OriginalString, e);
            }
        }

        public Task<INavigationResult> GoBackAsync() => GoBackAsync(null);

        public async Task<INavigationResult> GoBackAsync(INavigationParameters parameters)
        {
            try
            {
                parameters = parameters ?? new NavigationParameters();
                var app = Application.Current;
                var page = BoundPage ?? (app == null ? null : Visible(app));
                if (page == null)
                    return new NavigationResult(false);
                var nav = page as NavigationPage ?? page.Parent as NavigationPage;
                if (nav != null && nav.Navigation.NavigationStack.Count > 1)
                {
                    // As in Prism 7, the page gone back to hears OnNavigatingTo before it shows again.
                    var stack = nav.Navigation.NavigationStack;
                    Notify(new[] { (Leaf(stack[stack.Count - 2]), parameters) }, (target, p) => (target as INavigatingAware)?.OnNavigatingTo(p));
                    var popped = await nav.PopAsync();
                    Finish(Leaf(popped), parameters, new[] { (Leaf(nav.CurrentPage), parameters) }, new[] { popped });
                    return new NavigationResult(true);
                }
                var modals = app?.MainPage?.Navigation.ModalStack;
                var top = page;
                while (top.Parent is Page parent)
                    top = parent;
                if (modals != null && modals.Contains(top))
                {
                    var popped = await app.MainPage.Navigation.PopModalAsync();
                    Notify(new[] { (Visible(app), parameters) }, (target, p) => (target as INavigatingAware)?.OnNavigatingTo(p));
                    Finish(Leaf(popped), parameters, new[] { (Visible(app), parameters) }, new[] { popped });
                    return new NavigationResult(true);
                }
                return new NavigationResult(false);
            }
            catch (Exception e)
            {
                return Fail("back", e);
            }
        }

        private Page BoundPage
        {
            get
            {
                for (var element = _owner; element != null; element = element.Parent)
                    if (element is Page page)
                        return page;
                return null;
            }
        }

        private static INavigationResult Fail(string target, Exception e)
        {
            Console.Error.WriteLine($"Prism navigation to '{target}' failed: {e}");
            return new NavigationResult(false, e);
        }

        // ---- placing pages ----

        private async Task ReplaceMainPage(Application app, Queue<string> segments, INavigationParameters parameters)
        {
            var created = new List<(Page, INavigationParameters)>();
            var root = await Build(segments, parameters, created);
            var old = app.MainPage;
            var removed = new List<Page>();
            var leaving = old == null ? null : Visible(app);
            Notify(created, (target, p) => (target as INavigatingAware)?.OnNavigatingTo(p));
            if (old != null)
                while (old.Navigation.ModalStack.Count > 0)
                    removed.Add(await old.Navigation.PopModalAsync(false));
            removed.Add(old);
            app.MainPage = root;
            Finish(leaving, parameters, created, removed);
            await Continue(root, segments, parameters);
        }

        private async Task NavigateFrom(Page from, Queue<string> segments, INavigationParameters parameters)
        {
            var firstType = _container.GetPageType(UriParsingHelper.GetSegmentName(segments.Peek()));
            var masterDetail = FindMasterDetail(from, out var fromDetail);
            if (from is MasterDetailPage md)
                await SetDetail(md, segments, parameters);
            else if (masterDetail != null && (!fromDetail || typeof(NavigationPage).IsAssignableFrom(firstType)))
                await SetDetail(masterDetail, segments, parameters);
            else if (from is NavigationPage nav)
                await Push(nav, (nav as INavigationPageOptions)?.ClearNavigationStackOnNavigation == true, segments, parameters);
            else if (from.Parent is NavigationPage parentNav && !IsContainer(firstType))
                await Push(parentNav, false, segments, parameters);
            else
                await PushModal(from, segments, parameters);
        }

        private async Task SetDetail(MasterDetailPage md, Queue<string> segments, INavigationParameters parameters)
        {
            var created = new List<(Page, INavigationParameters)>();
            var detail = await Build(segments, parameters, created);
            var old = md.Detail;
            var leaving = Leaf(old) ?? md;
            Notify(created, (target, p) => (target as INavigatingAware)?.OnNavigatingTo(p));
            md.Detail = detail;
            // Prism also reads IsPresentedAfterNavigation from the MasterDetailPage's
            // BindingContext when the page itself does not implement IMasterDetailPageOptions;
            // this stub checks only the page, so a view model that implements it is ignored and
            // IsPresented becomes false.
            md.IsPresented = (md as IMasterDetailPageOptions)?.IsPresentedAfterNavigation ?? false;
            Finish(leaving, parameters, created, new[] { old });
            await Continue(detail, segments, parameters);
        }

        private async Task Push(NavigationPage nav, bool clear, Queue<string> segments, INavigationParameters parameters)
        {
            var created = new List<(Page, INavigationParameters)>();
            var page = await Build(segments, parameters, created);
            var leaving = Leaf(nav.CurrentPage) ?? nav;
            var removed = clear ? nav.Navigation.NavigationStack.ToList() : new List<Page>();
            Notify(created, (target, p) => (target as INavigatingAware)?.OnNavigatingTo(p));
            await nav.PushAsync(page);
            foreach (var old in removed)
                nav.Navigation.RemovePage(old);
            Finish(leaving, parameters, created, removed);
            await Continue(page, segments, parameters);
        }

        private async Task PushModal(Page from, Queue<string> segments, INavigationParameters parameters)
        {
            var created = new List<(Page, INavigationParameters)>();
            var page = await Build(segments, parameters, created);
            var app = Application.Current;
            var leaving = Visible(app);
            Notify(created, (target, p) => (target as INavigatingAware)?.OnNavigatingTo(p));
            await app.MainPage.Navigation.PushModalAsync(page);
            Finish(leaving, parameters, created, Enumerable.Empty<Page>());
            await Continue(page, segments, parameters);
        }

        /// <summary>Segments a page could not hold (e.g. after a ContentPage) are navigated from its innermost page.</summary>
        private Task Continue(Page placed, Queue<string> segments, INavigationParameters parameters) =>
            segments.Count == 0 ? Task.CompletedTask : NavigateFrom(Leaf(placed), segments, parameters);

        // ---- building pages ----

        /// <summary>
        /// Creates the page for the next segment; a NavigationPage takes the following non-container
        /// segments as its stack, a MasterDetailPage takes the following segment(s) as its Detail.
        /// </summary>
        private async Task<Page> Build(Queue<string> segments, INavigationParameters parameters, List<(Page, INavigationParameters)> created)
        {
            var segment = segments.Dequeue();
            var page = CreatePage(segment);
            created.Add((page, UriParsingHelper.GetSegmentParameters(segment, parameters)));
            if (page is MasterDetailPage md && segments.Count > 0)
            {
                md.Detail = await Build(segments, parameters, created);
                // Only the page is checked for IMasterDetailPageOptions here, not its view model,
                // unlike Prism, which also reads the BindingContext.
                md.IsPresented = (md as IMasterDetailPageOptions)?.IsPresentedAfterNavigation ?? false;
            }
            else if (page is NavigationPage nav)
            {
                while (segments.Count > 0 && !IsContainer(_container.GetPageType(UriParsingHelper.GetSegmentName(segments.Peek()))))
                    await nav.PushAsync(await Build(segments, parameters, created), false);
            }
            return page;
        }

        private Page CreatePage(string segment)
        {
            var type = _container.GetPageType(UriParsingHelper.GetSegmentName(segment));
            var page = (Page)_container.Resolve(type);
            if (page.BindingContext == null && ViewModelLocator.GetAutowireViewModel(page) != false)
                ViewModelLocator.Autowire(page);
            return page;
        }

        // ---- helpers ----

        private static bool IsContainer(Type type) =>
            typeof(NavigationPage).IsAssignableFrom(type) || typeof(MasterDetailPage).IsAssignableFrom(type);

        private static Page Leaf(Page page)
        {
            while (true)
            {
                if (page is NavigationPage nav && nav.CurrentPage != null)
                    page = nav.CurrentPage;
                else if (page is MasterDetailPage md && md.Detail != null)
                    page = md.Detail;
                else
                    return page;
            }
        }

        private static Page Visible(Application app)
        {
            var modals = app.MainPage?.Navigation.ModalStack;
            return Leaf(modals != null && modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage);
        }

        private static MasterDetailPage FindMasterDetail(Page page, out bool inDetail)
        {
            Element child = page;
            for (var element = page?.Parent; element is Page; child = element, element = element.Parent)
            {
                if (element is MasterDetailPage md)
                {
                    inDetail = ReferenceEquals(md.Detail, child);
                    return md;
                }
            }
            inDetail = false;
            return null;
        }

        private static IEnumerable<Page> Tree(Page page)
        {
            if (page == null)
                yield break;
            if (page is NavigationPage nav)
                foreach (var child in nav.Navigation.NavigationStack.Reverse().SelectMany(Tree))
                    yield return child;
            if (page is MasterDetailPage md)
                foreach (var child in Tree(md.Detail).Concat(Tree(md.Master)))
                    yield return child;
            yield return page;
        }

        /// <summary>After pages are shown: NavigatedFrom on the page left, NavigatedTo on the new ones, Destroy on removed ones.</summary>
        private static void Finish(Page leaving, INavigationParameters parameters, IEnumerable<(Page, INavigationParameters)> arrived, IEnumerable<Page> removed)
        {
            if (leaving != null)
                Notify(new[] { (leaving, parameters) }, (target, p) => (target as INavigatedAware)?.OnNavigatedFrom(p));
            Notify(arrived, (target, p) => (target as INavigatedAware)?.OnNavigatedTo(p));
            var gone = removed.SelectMany(Tree).Select(page => (page, parameters)).ToList();
            // Prism's page teardown also clears each removed page's Behaviors and sets its
            // BindingContext to null after Destroy; this stub only calls Destroy, so removed pages
            // keep their view models and behaviors.
            Notify(gone, (target, p) => (target as IDestructible)?.Destroy());
        }

        /// <summary>Calls the action once on each page and on each page's BindingContext (view model).</summary>
        private static void Notify(IEnumerable<(Page Page, INavigationParameters Parameters)> pages, Action<object, INavigationParameters> action)
        {
            var seen = new List<object>();
            foreach (var (page, parameters) in pages)
            {
                foreach (var target in new[] { page, page?.BindingContext })
                {
                    if (target == null || seen.Any(s => ReferenceEquals(s, target)))
                        continue;
                    seen.Add(target);
                    action(target, parameters);
                }
            }
        }
    }
}
