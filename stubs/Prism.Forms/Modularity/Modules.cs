// Stand-in for Prism.Forms: Prism.Modularity (modules and the catalog the application fills).
using System;
using System.Collections.Generic;
using Prism.Ioc;

namespace Prism.Modularity
{
    public interface IModule
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
        void OnInitialized(IContainerProvider containerProvider);
    }

    public enum InitializationMode
    {
        /// <summary>Registered and initialised at start-up, in catalog order.</summary>
        WhenAvailable,
        /// <summary>Kept in the catalog only.</summary>
        OnDemand
    }

    public interface IModuleCatalog
    {
        IModuleCatalog AddModule<T>(InitializationMode mode = InitializationMode.WhenAvailable) where T : IModule;
    }

    internal sealed class ModuleCatalog : IModuleCatalog
    {
        public List<KeyValuePair<Type, InitializationMode>> Modules { get; } = new List<KeyValuePair<Type, InitializationMode>>();

        public IModuleCatalog AddModule<T>(InitializationMode mode = InitializationMode.WhenAvailable) where T : IModule
        {
            Modules.Add(new KeyValuePair<Type, InitializationMode>(typeof(T), mode));
            return this;
        }
    }
}
