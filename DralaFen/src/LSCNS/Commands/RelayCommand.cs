/*
 * Wraps delegates as a WPF ICommand. Execute calls the stored action, and CanExecute calls the
 * predicate or returns true when none was given. CanExecuteChanged subscribers are hooked to
 * CommandManager.RequerySuggested so WPF re-queries them.
 */
using System;
using System.Windows.Input;

namespace Evritra.SimpleTapAddOns.LSCNS.Commands
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;
        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute != null)
            {
                _execute = execute;
                _canExecute = canExecute;
            }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null ? true : _canExecute(parameter);
        }

        /// <summary>
        /// Handlers are forwarded rather than stored, so this command never raises the event
        /// itself, and WPF's requery timing decides when CanExecute runs again.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }
        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
