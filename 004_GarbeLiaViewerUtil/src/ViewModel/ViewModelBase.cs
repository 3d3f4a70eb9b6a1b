/*
 * Base for view models that raises PropertyChanged by name, by several names, or by a lambda
 * naming the property. It also keeps an Error string whose setter notifies both Error and the
 * derived HasError.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace GarbeLia.Viewer.Util.ViewModel
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        private string _error;

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            var h = PropertyChanged;
            if (h != null)
            {
                h(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void RaisePropertyChanged(params string[] propertyNames)
        {
            foreach (var p in propertyNames)
            {
                RaisePropertyChanged(p);
            }
        }

        /// <summary>
        /// Accepts a lambda whose body is a member access, or a conversion wrapping one, such as a
        /// value-type property boxed to object; any other body, like a method call or a constant,
        /// throws NotSupportedException.
        /// </summary>
        public void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            MemberExpression memberExp;
            if (propertyExpression.Body is UnaryExpression)
            {
                memberExp = (((UnaryExpression)propertyExpression.Body).Operand) as MemberExpression;
                }
            else
            {
                memberExp = propertyExpression.Body as MemberExpression;
            }
            if (memberExp != null)
            {
                RaisePropertyChanged(memberExp.Member.Name);
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        public string Error
        {
            get { return _error; }
            protected set
            {
                _error = value;
                // HasError is computed from Error and has no setter of its own, so its change must
                // be raised here as well.
                RaisePropertyChanged(() => Error);
                RaisePropertyChanged(() => HasError);
            }
        }

        /// <summary>
        /// Null, empty and whitespace-only strings all count as no error.
        /// </summary>
        public bool HasError => !String.IsNullOrWhiteSpace(Error);
    }
}
