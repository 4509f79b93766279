/*
 * Adapts two delegates to ICommand: Execute runs the given action, and CanExecute asks the
 * optional predicate, answering true when there is none.
 */
using System;
using System.Windows.Input;

namespace UI.Common.ViewModel
{
    public class CommandBase : ICommand
    {
        private readonly Action<object> _executeAction;
        private readonly Func<object, bool> _canExecuteAction;

        public CommandBase(Action<object> executeAction, Func<object, bool> canExecuteAction)
        {
            _executeAction = executeAction;
            _canExecuteAction = canExecuteAction;
        }

        public void Execute(object parameter)
        {
            _executeAction.Invoke(parameter);
        }

        public bool CanExecute(object parameter)
        {
            bool? canExecute = null;

            if (_canExecuteAction != null)
            {
                canExecute = _canExecuteAction.Invoke(parameter);
            }

            return canExecute ?? true;
        }

        /// <summary>
        /// Handlers join CommandManager.RequerySuggested only when a predicate exists, since
        /// without one CanExecute is always true.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { if (_canExecuteAction != null) CommandManager.RequerySuggested += value; }
            remove { if (_canExecuteAction != null) CommandManager.RequerySuggested -= value; }
        }
    }
}
