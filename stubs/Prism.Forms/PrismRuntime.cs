// Stand-in for Prism.Forms: the state the application shares with navigation and view-model wiring
// (container, names registered for navigation, view to view-model pairs).
using System;
using System.Collections.Generic;
using System.Reflection;
using Prism.Ioc;

namespace Prism
{
    internal static class PrismRuntime
    {
        private static readonly object Gate = new object();
        private static readonly Dictionary<string, KeyValuePair<Type, Type>> Names = new Dictionary<string, KeyValuePair<Type, Type>>(StringComparer.Ordinal);
        private static readonly Dictionary<Type, Type> ViewModels = new Dictionary<Type, Type>();

        /// <summary>Set by PrismApplication before anything is registered.</summary>
        public static IContainerProvider Container { get; set; }

        /// <summary>Forgets the registrations of an earlier application instance.</summary>
        public static void Reset()
        {
            lock (Gate)
            {
                Names.Clear();
                ViewModels.Clear();
                Container = null;
            }
        }

        public static void RegisterView(string name, Type view, Type viewModel)
        {
            lock (Gate)
            {
                Names[name ?? view.Name] = new KeyValuePair<Type, Type>(view, viewModel);
                if (viewModel != null)
                    ViewModels[view] = viewModel;
            }
        }

        public static Type ViewFor(string name)
        {
            lock (Gate)
                return Names.TryGetValue(name, out var e) ? e.Key : null;
        }

        /// <summary>
        /// The pair registered under the name, else the pair registered for the view type, else by convention:
        /// "N.Views.X" -> "N.ViewModels.XViewModel" or "N.ViewModels.XPageViewModel" in the view's assembly.
        /// </summary>
        public static Type ViewModelFor(Type view, string name)
        {
            lock (Gate)
            {
                if (name != null && Names.TryGetValue(name, out var e) && e.Value != null)
                    return e.Value;
                if (ViewModels.TryGetValue(view, out var vm))
                    return vm;
            }
            var full = view.FullName ?? "";
            if (!full.Contains(".Views."))
                return null;
            var baseName = full.Replace(".Views.", ".ViewModels.");
            var assembly = view.GetTypeInfo().Assembly;
            return assembly.GetType(baseName + "ViewModel") ?? assembly.GetType(baseName + "PageViewModel");
        }

        /// <summary>A view from its parameterless constructor, else from the container.</summary>
        public static object CreateView(Type view)
        {
            var ctor = view.GetTypeInfo().GetConstructor(Type.EmptyTypes);
            if (ctor != null)
            {
                try
                {
                    return ctor.Invoke(null);
                }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
            var container = Container ?? throw new InvalidOperationException("No container: the PrismApplication has not been created.");
            return container.Resolve(view);
        }
    }
}
