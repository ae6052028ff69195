// Stand-in for Xamarin.Forms.Platform.Android: Platform.GetRenderer, IVisualElementRenderer,
// ElementChangedEventArgs, Color.ToAndroid(), and the private helper PageTracker, the platform's
// part in showing pages. After each run of the main looper it works out the pages on screen
// (MainPage, or the top modal page; in a MasterDetailPage the Detail, and the Master too while
// presented; in a NavigationPage its CurrentPage, recursively), sends Disappearing to the pages
// that left and Appearing to the pages that came, lays the screen out (360x640 units) and creates
// a renderer for every element shown (popups' too) whose type has a renderer an assembly exports
// with [assembly: ExportRenderer]; elements with only Xamarin.Forms' own renderers get none.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;
using AColor = global::Android.Graphics.Color;
using AContext = global::Android.Content.Context;
using AView = global::Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>The native side of an element.</summary>
    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }

        AView View { get; }

        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement NewElement { get; }

        public TElement OldElement { get; }
    }

    public static class ColorExtensions
    {
        /// <summary>The Android colour; Color.Default is the default text colour (black).</summary>
        public static AColor ToAndroid(this Color self)
        {
            if (self.IsDefault)
                return AColor.Black;
            return new AColor((byte)(byte.MaxValue * self.R), (byte)(byte.MaxValue * self.G), (byte)(byte.MaxValue * self.B), (byte)(byte.MaxValue * self.A));
        }
    }

    public static class Platform
    {
        private static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> Renderers =
            new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        /// <summary>The renderer made for the element when it was shown, or null.</summary>
        public static IVisualElementRenderer GetRenderer(VisualElement bindable)
        {
            if (bindable == null)
                return null;
            return Renderers.TryGetValue(bindable, out var renderer) ? renderer : null;
        }

        /// <summary>Creates the element's exported renderer, if it has one and none was made yet.</summary>
        internal static void EnsureRenderer(VisualElement element, AContext context)
        {
            if (Renderers.TryGetValue(element, out _))
                return;
            var handler = Registrar.Registered.GetHandlerType(element.GetType());
            if (handler == null || !ExportedRenderers.Contains(handler))
                return;
            var renderer = (IVisualElementRenderer)Activator.CreateInstance(handler, context);
            Renderers.Add(element, renderer);
            renderer.SetElement(element);
        }

        private static readonly object ExportedGate = new object();
        private static HashSet<Type> _exported;
        private static int _exportedAssemblyCount;

        /// <summary>The renderer types named by [assembly: ExportRenderer] in the loaded assemblies.</summary>
        private static HashSet<Type> ExportedRenderers
        {
            get
            {
                lock (ExportedGate)
                {
                    var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                    if (_exported != null && assemblies.Length == _exportedAssemblyCount)
                        return _exported;
                    var exported = new HashSet<Type>();
                    foreach (var assembly in assemblies)
                    {
                        if (assembly.IsDynamic)
                            continue;
                        IList<CustomAttributeData> attributes;
                        try
                        {
                            attributes = assembly.GetCustomAttributesData();
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        foreach (var attribute in attributes)
                        {
                            if (attribute.AttributeType != typeof(ExportRendererAttribute))
                                continue;
                            foreach (var argument in attribute.ConstructorArguments)
                            {
                                if (argument.Value is Type type && typeof(IVisualElementRenderer).IsAssignableFrom(type))
                                    exported.Add(type);
                            }
                        }
                    }
                    _exported = exported;
                    _exportedAssemblyCount = assemblies.Length;
                    return exported;
                }
            }
        }
    }

    /// <summary>The platform's part in showing the running app's pages (see the file's top).</summary>
    internal sealed class PageTracker
    {
        private readonly AContext _context;
        private readonly Application _application;
        private List<Page> _shown = new List<Page>();
        private readonly ConditionalWeakTable<Page, object> _laidOut = new ConditionalWeakTable<Page, object>();

        public PageTracker(AContext context, Application application)
        {
            _context = context;
            _application = application;
        }

        /// <summary>Brings the platform up to date with the pages on screen.</summary>
        public void Update()
        {
            for (var pass = 0; pass < 20; pass++)
            {
                var shown = PagesOnScreen().ToList();
                var left = _shown.Where(p => !shown.Contains(p)).ToList();
                var came = shown.Where(p => !_shown.Contains(p)).ToList();
                if (left.Count == 0 && came.Count == 0)
                    break;
                _shown = shown;
                foreach (var page in left)
                    page.SendDisappearing();
                foreach (var root in Roots())
                    Prepare(root, relayout: true);
                foreach (var page in came)
                {
                    if (_shown.Contains(page))
                        page.SendAppearing();
                }
            }
            foreach (var root in Roots())
                Prepare(root, relayout: false);
        }

        /// <summary>Sends Disappearing to the pages on screen (the activity is going away).</summary>
        public void Stop()
        {
            foreach (var page in _shown)
                page.SendDisappearing();
            _shown.Clear();
        }

        /// <summary>The pages shown, containers first: the root's chain, then the chains inside it.</summary>
        private IEnumerable<Page> PagesOnScreen()
        {
            var main = _application.MainPage;
            if (main == null)
                return Enumerable.Empty<Page>();
            var modals = main.Navigation.ModalStack;
            var top = modals.Count > 0 ? modals[modals.Count - 1] : main;
            return Chain(top);
        }

        private static IEnumerable<Page> Chain(Page page)
        {
            if (page == null)
                yield break;
            yield return page;
            switch (page)
            {
                case FlyoutPage flyout:
                    if (flyout.IsPresented)
                    {
                        foreach (var p in Chain(flyout.Flyout))
                            yield return p;
                    }
                    foreach (var p in Chain(flyout.Detail))
                        yield return p;
                    break;
                case IPageContainer<Page> container:
                    foreach (var p in Chain(container.CurrentPage))
                        yield return p;
                    break;
            }
        }

        /// <summary>The pages laid out over the whole screen: MainPage, the modal pages, the popups.</summary>
        private IEnumerable<Page> Roots()
        {
            var main = _application.MainPage;
            if (main != null)
            {
                yield return main;
                foreach (var modal in main.Navigation.ModalStack)
                    yield return modal;
            }
            foreach (var popup in PopupNavigation.Instance.PopupStack)
                yield return popup;
        }

        /// <summary>
        /// Marks the root's elements as shown by the platform, lays it out over the screen (again when
        /// relayout: pages came into it), and creates their renderers.
        /// </summary>
        private void Prepare(Page root, bool relayout)
        {
            var elements = Shown(root).ToList();
            foreach (var element in elements)
            {
                if (element is VisualElement visual && !visual.IsPlatformEnabled)
                    visual.IsPlatformEnabled = true;
            }
            if (!_laidOut.TryGetValue(root, out _))
            {
                _laidOut.Add(root, null);
                var screen = Device.Info.ScaledScreenSize;
                root.Layout(new Rectangle(0, 0, screen.Width, screen.Height));
            }
            else if (relayout)
            {
                root.ForceLayout();
            }
            foreach (var element in elements)
            {
                if (element is VisualElement visual)
                    Platform.EnsureRenderer(visual, _context);
            }
        }

        /// <summary>The root and the elements shown in it: for pages that hold pages, only those on screen.</summary>
        private IEnumerable<Element> Shown(Element root)
        {
            var pending = new Stack<Element>();
            pending.Push(root);
            while (pending.Count > 0)
            {
                var element = pending.Pop();
                yield return element;
                IEnumerable<Element> children;
                if (element is Page page && (page is FlyoutPage || page is IPageContainer<Page>))
                    children = Chain(page).Skip(1).Where(p => p.Parent == element).Cast<Element>();
                else
                    children = element.LogicalChildren;
                foreach (var child in children.Reverse())
                    pending.Push(child);
            }
        }
    }
}
