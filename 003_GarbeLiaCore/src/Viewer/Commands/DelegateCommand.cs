/*
 * Adapts plain delegates to WPF's ICommand so view-models can bind buttons to lambdas. The
 * non-generic form ignores the command parameter, and the generic form casts it to T before
 * passing it to both delegates. CanExecuteChanged fires only when the owner calls
 * RaiseCanExecuteChanged, so a bound control keeps its enabled state until then.
 */
using System;
using System.Windows.Input;

namespace GarbeLia.Core.Viewer.Commands
{
    internal class DelegateCommand : ICommand
    {
        private Action _exec;
        private Func<bool> _canExec;

        public DelegateCommand(Action exec)
        {
            this._exec = exec;
        }

        public DelegateCommand(Action exec, Func<bool> canExec)
        {
            this._exec = exec;
            this._canExec = canExec;
        }

        public void Execute(object parameter)
        {
            if (this._exec != null)
            {
                this._exec();
            }
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate supplied, the command is always executable.
            return this._canExec == null || this._canExec();
        }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            if (this.CanExecuteChanged != null)
                this.CanExecuteChanged(this, EventArgs.Empty);
        }
    }

    internal class DelegateCommand<T> : ICommand
    {
        private Action<T> _exec;
        private Func<T, bool> _canExec;

        public DelegateCommand(Action<T> exec)
        {
            this._exec = exec;
        }

        public DelegateCommand(Action<T> exec, Func<T, bool> canExec)
        {
            this._exec = exec;
            this._canExec = canExec;
        }

        public void Execute(object parameter)
        {
            if (this._exec != null)
            {
                // The parameter is cast, not converted. A null parameter with a value-type T
                // throws NullReferenceException, and a parameter of another type throws
                // InvalidCastException.
                this._exec((T)parameter);
            }
        }

        public bool CanExecute(object parameter)
        {
            // CanExecute uses the same cast as Execute, so a mismatched parameter throws here
            // instead of returning false.
            return this._canExec == null || this._canExec((T)parameter);
        }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            if (this.CanExecuteChanged != null)
                this.CanExecuteChanged(this, EventArgs.Empty);
        }
    }
}
