/*
 * Adapts a parameterless action and an optional guard to ICommand for binding. The command
 * parameter is ignored throughout, and RaiseCanExecuteChanged must be called when the guard's
 * inputs change so bound controls query CanExecute again.
 */
using System;
using System.Windows.Input;

namespace Zalvaren.App.Core.Extensions
{
    //https://stackoverflow.com/questions/31295216/using-command-binding-with-a-parameter-in-xamarin-forms
    public class RelayCommand : ICommand
    {
        private readonly Func<bool> _canExecute;
        private readonly Action _execute;

        public event EventHandler CanExecuteChanged;

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            // A null action fails at construction, so Execute never has to check it.
            _execute = execute ?? throw new ArgumentNullException();

            if (canExecute != null)
                _canExecute = canExecute;
        }

        public RelayCommand(Action execute)
            : this(execute, null) { }

        public bool CanExecute(object parameter)
        {
            // Without a guard the command stays enabled.
            return _canExecute == null ? true : _canExecute();
        }

        public virtual void Execute(object parameter)
        {
            // Rechecking the guard here stops callers that invoke Execute directly from bypassing
            // it.
            if (CanExecute(parameter))
                _execute();
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
