// Stand-in for the Prism.Forms library (Prism.Unity.Forms), written from the app's calls, not Prism's code.
using System;
using System.Collections.Generic;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Unity;
using Unity.Injection;
using Unity.Resolution;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }
}

namespace Prism.Ioc
{
    /// <summary>
    /// Prism's IContainerRegistry also has Type-based and named registrations, such as
    /// Register(Type, Type, string); this stub has only the generic calls listed here, so a named
    /// or Type-based registration has nothing to call.
    /// </summary>
    public interface IContainerRegistry
    {
        void Register<T>();
        void Register<TFrom, TTo>() where TTo : TFrom;
        void RegisterInstance<T>(T instance);
        void RegisterSingleton<T>();
        void RegisterSingleton<TFrom, TTo>() where TTo : TFrom;
        void RegisterForNavigation<TView>(string name = null) where TView : Page;
        void RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page;
    }

    public interface IContainerProvider
    {
        object Resolve(Type type);
        T Resolve<T>();
    }

    public interface IContainerExtension : IContainerRegistry, IContainerProvider
    {
    }
}

namespace Prism.Unity
{
    /// <summary>The Unity-backed container; also keeps the page names registered for navigation.</summary>
    internal sealed class UnityContainerExtension : IContainerExtension
    {
        private readonly IUnityContainer _unity = new UnityContainer();
        private readonly Dictionary<string, Type> _pages = new Dictionary<string, Type>();

        public UnityContainerExtension()
        {
            _unity.RegisterInstance<IContainerExtension>(this);
            _unity.RegisterInstance<IContainerProvider>(this);
            _unity.RegisterInstance<IContainerRegistry>(this);
            // A new, unbound service per resolve; view models get one bound to their page (ResolveViewModel).
            _unity.RegisterFactory<INavigationService>(c => new PageNavigationService(this, null));
        }

        public void Register<T>() => _unity.RegisterType<T>();
        public void Register<TFrom, TTo>() where TTo : TFrom => _unity.RegisterType<TFrom, TTo>();
        public void RegisterInstance<T>(T instance) => _unity.RegisterInstance(instance);
        public void RegisterSingleton<T>() => _unity.RegisterSingleton<T>();
        public void RegisterSingleton<TFrom, TTo>() where TTo : TFrom => _unity.RegisterSingleton<TFrom, TTo>();
        public void RegisterForNavigation<TView>(string name = null) where TView : Page => RegisterPage(typeof(TView), null, name);
        public void RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page => RegisterPage(typeof(TView), typeof(TViewModel), name);
        public object Resolve(Type type) => _unity.Resolve(type);
        public T Resolve<T>() => _unity.Resolve<T>();

        private void RegisterPage(Type view, Type viewModel, string name)
        {
            _pages[string.IsNullOrEmpty(name) ? view.Name : name] = view;
            if (viewModel != null)
                ViewModelLocator.Mappings[view] = viewModel;
            // Pages are built by XAML through their parameterless constructor; without this Unity would
            // pick the longest one (e.g. NavigationPage(Page root)) and invent a root page.
            if (view.GetConstructor(Type.EmptyTypes) != null)
                _unity.RegisterType(view, new InjectionConstructor());
        }

        internal Type GetPageType(string name) =>
            _pages.TryGetValue(name, out var type) ? type
            : throw new KeyNotFoundException($"No page is registered for navigation with the name '{name}'.");

        internal object ResolveViewModel(Type viewModelType, BindableObject view) =>
            _unity.Resolve(viewModelType, new DependencyOverride(typeof(INavigationService), new PageNavigationService(this, view as Element)));
    }
}
