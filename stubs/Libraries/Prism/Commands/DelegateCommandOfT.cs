// Stand-in for Prism's Prism.Commands.DelegateCommand<T>: an ICommand that runs an Action<T> with its parameter.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _executeMethod;

        public DelegateCommand(Action<T> executeMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(T parameter)
        {
            _executeMethod(parameter);
        }

        /// <summary>
        /// Always true; Prism can also take a canExecute delegate.
        /// </summary>
        bool ICommand.CanExecute(object parameter) => true;

        void ICommand.Execute(object parameter) => Execute(parameter == null ? default(T) : (T)parameter);
    }
}
