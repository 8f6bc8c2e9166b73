// Stand-in for Prism.Forms: Prism.Behaviors.EventToCommandBehavior (runs a command when the element raises an event).
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Prism.Behaviors
{
    /// <summary>
    /// On the event named EventName, executes Command (if it can execute) with the event arguments, or with the
    /// value found along EventArgsParameterPath on them (e.g. "Item" of ItemTappedEventArgs).
    /// Takes the element's BindingContext so its bindings see the view model.
    /// </summary>
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), null,
                propertyChanged: (b, o, n) => ((EventToCommandBehavior)b).Hook());

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        public static readonly BindableProperty EventArgsParameterPathProperty =
            BindableProperty.Create(nameof(EventArgsParameterPath), typeof(string), typeof(EventToCommandBehavior));

        private VisualElement _element;
        private EventInfo _event;
        private Delegate _handler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public string EventArgsParameterPath
        {
            get => (string)GetValue(EventArgsParameterPathProperty);
            set => SetValue(EventArgsParameterPathProperty, value);
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            _element = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnElementBindingContextChanged;
            Hook();
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            Unhook();
            bindable.BindingContextChanged -= OnElementBindingContextChanged;
            _element = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnElementBindingContextChanged(object sender, EventArgs e) => BindingContext = _element?.BindingContext;

        private void Hook()
        {
            Unhook();
            if (_element == null || string.IsNullOrEmpty(EventName))
                return;
            _event = _element.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException("EventToCommandBehavior: " + _element.GetType().Name + " has no event '" + EventName + "'.");
            _handler = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)).CreateDelegate(_event.EventHandlerType, this);
            _event.AddEventHandler(_element, _handler);
        }

        private void Unhook()
        {
            if (_event != null && _element != null)
                _event.RemoveEventHandler(_element, _handler);
            _event = null;
            _handler = null;
        }

        /// <summary>
        /// Prism's EventToCommandBehavior also has CommandParameter, EventArgsConverter and
        /// EventArgsConverterParameter. None of these exist in this stub, so the command always
        /// gets the raw event arguments or the value found along EventArgsParameterPath.
        /// </summary>
        private void OnEvent(object sender, EventArgs eventArgs)
        {
            var command = Command;
            if (command == null)
                return;
            object parameter = eventArgs;
            if (!string.IsNullOrEmpty(EventArgsParameterPath))
            {
                foreach (var name in EventArgsParameterPath.Split('.'))
                    parameter = parameter?.GetType().GetRuntimeProperty(name)?.GetValue(parameter);
            }
            if (command.CanExecute(parameter))
                command.Execute(parameter);
        }
    }
}
