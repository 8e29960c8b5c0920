/*
 * ICommand that forwards to the supplied delegates. CanExecute returns the predicate's result, or
 * true when no predicate was given. Execute passes the parameter to the action.
 */
using System;
using System.Windows.Input;

namespace TotalControlLite.Interfaces
{
    public class DelegateCommand : ICommand
    {
        private Predicate<object> canExecute;
        private Action<object> execute;

        public DelegateCommand(Predicate<object> _canexecute, Action<object> _execute) : this()
        {
            canExecute = _canexecute;
            execute = _execute;
        }
        public DelegateCommand()
        {
        }
        public bool CanExecute(object parameter) => (canExecute != null) ? canExecute(parameter) : true;
        public event EventHandler CanExecuteChanged;
        public void Execute(object parameter) => execute(parameter);
    }
}
