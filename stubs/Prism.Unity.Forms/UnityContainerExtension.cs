// Stand-in for Prism.Unity.Forms: Prism's registry and provider over the served Unity container.
using System;
using System.Linq;
using Prism.Ioc;
using Unity;
using Unity.Lifetime;
using Unity.Resolution;

namespace Prism.Unity
{
    internal sealed class UnityContainerExtension : IContainerRegistry, IContainerProvider
    {
        public UnityContainerExtension(IUnityContainer container)
        {
            Instance = container;
        }

        public IUnityContainer Instance { get; }

        public IContainerRegistry Register(Type from, Type to)
        {
            Instance.RegisterType(from, to, null, new TransientLifetimeManager());
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            Instance.RegisterType(from, to, null, new ContainerControlledLifetimeManager());
            return this;
        }

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            Instance.RegisterInstance(type, null, instance, new ContainerControlledLifetimeManager());
            return this;
        }

        public object Resolve(Type type) => Instance.Resolve(type, null);

        public object Resolve(Type type, params (Type Type, object Instance)[] parameters)
            => Instance.Resolve(type, null, parameters.Select(p => (ResolverOverride)new DependencyOverride(p.Type, p.Instance)).ToArray());

        public T Resolve<T>() => (T)Resolve(typeof(T));
    }
}
