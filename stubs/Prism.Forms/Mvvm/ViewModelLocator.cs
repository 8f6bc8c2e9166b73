// Stand-in for Prism.Forms: Prism.Mvvm.ViewModelLocator (AutowireViewModel attached property; view models built
// by the container, each with its own INavigationService bound to its page).
using System.Runtime.CompilerServices;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        private static readonly ConditionalWeakTable<BindableObject, object> Wired = new ConditionalWeakTable<BindableObject, object>();

        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool), typeof(ViewModelLocator), false,
                propertyChanged: (b, oldValue, newValue) =>
                {
                    if ((bool)newValue)
                        Autowire(b, null);
                });

        public static bool GetAutowireViewModel(BindableObject bindable) => (bool)bindable.GetValue(AutowireViewModelProperty);

        /// <summary>Whether navigation may wire the view: not when it said AutowireViewModel="False" or is wired already.</summary>
        internal static bool MayAutowire(BindableObject view)
        {
            if (view.IsSet(AutowireViewModelProperty) && !GetAutowireViewModel(view))
                return false;
            return !Wired.TryGetValue(view, out _);
        }

        /// <summary>Sets the view's BindingContext to a new view model, when one is found for it.</summary>
        internal static void Autowire(BindableObject view, string registeredName)
        {
            if (Wired.TryGetValue(view, out _))
                return;
            var container = PrismRuntime.Container;
            var viewModelType = PrismRuntime.ViewModelFor(view.GetType(), registeredName);
            if (container == null || viewModelType == null)
                return;
            var navigation = new PageNavigationService { Page = view as Page };
            view.BindingContext = container.Resolve(viewModelType, (typeof(INavigationService), navigation));
            Wired.Add(view, viewModelType);
        }
    }
}
