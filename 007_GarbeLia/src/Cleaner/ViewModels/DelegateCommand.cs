using System;
using System.Windows.Input;

namespace GarbeLia.Cleaner.ViewModels
{
    /// <summary>
    /// ICommand over an action that takes the command parameter; WPF asks CanExecute again
    /// whenever it re-evaluates its commands.
    /// </summary>
    internal sealed class DelegateCommand : ICommand
    {
        private readonly Action<Object> exec;
        private readonly Func<Object, Boolean> canExec;

        public DelegateCommand(Action<Object> exec, Func<Object, Boolean> canExec)
        {
            this.exec = exec;
            this.canExec = canExec;
        }

        public void Execute(Object parameter)
        {
            this.exec(parameter);
        }

        public Boolean CanExecute(Object parameter)
        {
            return this.canExec == null || this.canExec(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
