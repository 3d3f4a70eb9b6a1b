using System;
using System.Windows.Input;

namespace GarbeLia.Report.ViewModels
{
    /// <summary>
    /// ICommand over an action that takes the command parameter; without a canExec the command is
    /// always enabled.
    /// </summary>
    internal sealed class DelegateCommand : ICommand
    {
        private readonly Action<object> _exec;
        private readonly Func<object, bool> _canExec;

        public DelegateCommand(Action<object> exec, Func<object, bool> canExec)
        {
            _exec = exec;
            _canExec = canExec;
        }

        public void Execute(object parameter)
        {
            if (_exec != null)
                _exec(parameter);
        }

        public bool CanExecute(object parameter)
        {
            return _canExec == null || _canExec(parameter);
        }

        public event EventHandler CanExecuteChanged;
    }
}
