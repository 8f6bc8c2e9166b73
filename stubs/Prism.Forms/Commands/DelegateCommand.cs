// Stand-in for Prism.Forms: Prism.Commands.DelegateCommand and DelegateCommand<T> (ICommand over delegates).
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>
    /// Prism's DelegateCommand also has a constructor taking a canExecute delegate,
    /// RaiseCanExecuteChanged and ObservesProperty, and none of them exist here.
    /// </summary>
    public abstract class DelegateCommandBase : ICommand
    {
        /// <summary>No caller gives a CanExecute: a command can always run, so the answer never changes.</summary>
        event EventHandler ICommand.CanExecuteChanged { add { } remove { } }

        protected abstract void Execute(object parameter);

        void ICommand.Execute(object parameter) => Execute(parameter);
        bool ICommand.CanExecute(object parameter) => true;
    }

    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _execute;

        public DelegateCommand(Action executeMethod)
        {
            _execute = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        public void Execute() => _execute();

        protected override void Execute(object parameter) => Execute();
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _execute;

        public DelegateCommand(Action<T> executeMethod)
        {
            _execute = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        public void Execute(T parameter) => _execute(parameter);

        protected override void Execute(object parameter) => Execute(parameter == null ? default(T) : (T)parameter);
    }
}
