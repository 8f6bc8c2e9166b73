// Stand-in for Prism.Unity.Forms: Prism.Unity.PrismApplication, the application base that builds the Unity
// container, the Prism services and the modules, then hands over to the app's OnInitialized.
using System.Linq;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Navigation;
using Prism.Services;
using Unity;
using Xamarin.Forms;

namespace Prism.Unity
{
    public abstract class PrismApplication : Application
    {
        /// <summary>
        /// Start-up order: container and Prism services; initializer.RegisterTypes; RegisterTypes;
        /// ConfigureModuleCatalog; module by module in catalog order, each WhenAvailable module's RegisterTypes then
        /// its OnInitialized; OnInitialized.
        /// </summary>
        protected PrismApplication(IPlatformInitializer initializer = null)
        {
            PrismRuntime.Reset();
            var container = new UnityContainerExtension(new UnityContainer());
            PrismRuntime.Container = container;
            Container = container;

            container.RegisterInstance(typeof(IContainerProvider), container);
            container.RegisterInstance(typeof(IContainerRegistry), container);
            container.RegisterInstance(typeof(IEventAggregator), new EventAggregator());
            container.RegisterInstance(typeof(IPageDialogService), new PageDialogService());
            container.RegisterInstance(typeof(IModuleCatalog), new ModuleCatalog());
            container.Instance.RegisterFactory<INavigationService>(c => new PageNavigationService());

            initializer?.RegisterTypes(container);
            RegisterTypes(container);

            var catalog = (ModuleCatalog)container.Resolve<IModuleCatalog>();
            ConfigureModuleCatalog(catalog);
            foreach (var type in catalog.Modules.Where(m => m.Value == InitializationMode.WhenAvailable).Select(m => m.Key).ToList())
            {
                var module = (IModule)container.Resolve(type);
                module.RegisterTypes(container);
                module.OnInitialized(container);
            }

            NavigationService = container.Resolve<INavigationService>();
            ModalPopped += (sender, e) => PageNavigationService.OnModalPopped(e.Modal);
            OnInitialized();
        }

        public IContainerProvider Container { get; }

        /// <summary>Acts from the page the user sees; "/Name" replaces the main page.</summary>
        protected INavigationService NavigationService { get; set; }

        protected abstract void OnInitialized();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected virtual void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
        }
    }
}
