/*
 * ICommand implementations that forward Execute and CanExecute to delegates given at construction,
 * in a parameterless form and a typed-parameter form.
 */
using System;
using System.Windows.Input;

namespace GarbeLia.Viewer.Util.ViewModel
{
    public class DelegateCommand : ICommand
    {
        private Action _exec;
        private Func<bool> _canExec;

        public DelegateCommand(Action exec)
        {
            _exec = exec;
        }

        public DelegateCommand(Action exec, Func<bool> canExec)
        {
            _exec = exec;
            _canExec = canExec;
        }

        public void Execute(object parameter)
        {
            if (_exec != null)
            {
                _exec();
            }
        }

        public bool CanExecute(object parameter)
        {
            // Without a canExec delegate the command always reports itself as executable.
            return _canExec == null || _canExec();
        }

        public event EventHandler CanExecuteChanged;
        /// <summary>
        /// WPF does not re-query CanExecute on its own for this command; callers must invoke this
        /// after the state that canExec reads has changed.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            var h = CanExecuteChanged;
            if (h != null)
            {
                h(this, EventArgs.Empty);
            }
        }
    }

    public class DelegateCommand<T> : ICommand
    {
        private Action<T> _exec;
        private Func<T, bool> _canExec;

        public DelegateCommand(Action<T> exec)
        {
            _exec = exec;
        }

        public DelegateCommand(Action<T> exec, Func<T, bool> canExec)
        {
            _exec = exec;
            _canExec = canExec;
        }

        public void Execute(object parameter)
        {
            if (_exec != null)
            {
                // The parameter is cast directly, so an argument of the wrong type throws
                // InvalidCastException, and a null parameter throws when T is a value type.
                _exec((T)parameter);
            }
        }

        public bool CanExecute(object parameter)
        {
            return _canExec == null || _canExec((T)parameter);
        }

        public event EventHandler CanExecuteChanged;
        public void RaiseCanExecuteChanged()
        {
            var h = CanExecuteChanged;
            if (h != null)
            {
                h(this, EventArgs.Empty);
            }
        }
    }
}
