// Stand-in for Prism.Forms: Prism.Ioc (what modules and the application register and resolve; navigation names).
using System;
using Xamarin.Forms;

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        /// <summary>A new instance on every resolve.</summary>
        IContainerRegistry Register(Type from, Type to);
        /// <summary>One instance, created on first resolve.</summary>
        IContainerRegistry RegisterSingleton(Type from, Type to);
        IContainerRegistry RegisterInstance(Type type, object instance);
    }

    public interface IContainerProvider
    {
        object Resolve(Type type);
        /// <summary>Resolves with the given instances used for every dependency of their types.</summary>
        object Resolve(Type type, params (Type Type, object Instance)[] parameters);
        T Resolve<T>();
    }

    public static class ContainerRegistryExtensions
    {
        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom
            => registry.Register(typeof(TFrom), typeof(TTo));

        public static IContainerRegistry Register<T>(this IContainerRegistry registry)
            => registry.Register(typeof(T), typeof(T));

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom
            => registry.RegisterSingleton(typeof(TFrom), typeof(TTo));

        public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry registry)
            => registry.RegisterSingleton(typeof(T), typeof(T));

        /// <summary>Makes the page reachable by name (default: its type name); its view model is found by convention.</summary>
        public static IContainerRegistry RegisterForNavigation<TView>(this IContainerRegistry registry, string name = null) where TView : Page
        {
            PrismRuntime.RegisterView(name ?? typeof(TView).Name, typeof(TView), null);
            return registry;
        }

        /// <summary>Makes the page reachable by name (default: its type name) with the given view model.</summary>
        public static IContainerRegistry RegisterForNavigation<TView, TViewModel>(this IContainerRegistry registry, string name = null)
            where TView : Page where TViewModel : class
        {
            PrismRuntime.RegisterView(name ?? typeof(TView).Name, typeof(TView), typeof(TViewModel));
            return registry;
        }
    }
}
