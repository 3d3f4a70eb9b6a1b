/*
 * Wraps an execute action and an optional predicate as an ICommand. Execute hands the parameter to
 * the action. CanExecute is true when no predicate was given, and otherwise returns whatever the
 * predicate returns for that parameter.
 */
using System;
using System.Windows.Input;

namespace GarbeLia.EnvChecker.ViewModels
{
    /// <summary>
    /// ICommand over an action that takes the command parameter.
    /// </summary>
    internal sealed class DelegateCommand : ICommand
    {
        private readonly Action<object> exec;
        private readonly Func<object, bool> canExec;

        public DelegateCommand(Action<object> exec, Func<object, bool> canExec)
        {
            this.exec = exec;
            this.canExec = canExec;
        }

        public void Execute(object parameter)
        {
            this.exec(parameter);
        }

        public bool CanExecute(object parameter)
        {
            return this.canExec == null || this.canExec(parameter);
        }

        public event EventHandler CanExecuteChanged;
    }
}
