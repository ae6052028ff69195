// Stand-in for the Prism.Forms library (Prism.Unity.Forms), written from the app's calls, not Prism's code.
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Unity
{
    public abstract class PrismApplication : Application
    {
        protected PrismApplication(IPlatformInitializer initializer = null)
        {
            var container = new UnityContainerExtension();
            Container = container;
            ViewModelLocator.Factory = container.ResolveViewModel;
            // Registers NavigationPage for navigation itself; Prism's PrismApplication leaves that
            // to the app's own RegisterTypes.
            container.RegisterForNavigation<NavigationPage>("NavigationPage");
            NavigationService = new PageNavigationService(container, null);
            initializer?.RegisterTypes(container);
            RegisterTypes(container);
            OnInitialized();
        }

        public IContainerExtension Container { get; }

        protected INavigationService NavigationService { get; }

        protected virtual void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        protected abstract void OnInitialized();
    }
}
