/*
 * Base class for view models that raise PropertyChanged. The event can be raised by a property
 * name, by several names in the given order, or by a lambda that selects the property. It also
 * carries an error message whose setter notifies both Error and the derived HasError.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace GarbeLia.Core.Viewer
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        #region Fields

        private string _Error;

        #endregion Fields

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events

        #region Methods

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void RaisePropertyChanged(params string[] propertyNames)
        {
            foreach (var name in propertyNames)
            {
                RaisePropertyChanged(name);
            }
        }

        /// <summary>
        /// Takes a lambda such as () =&gt; Error. A body wrapped in a conversion, as when a
        /// value-type property is read as object, is unwrapped to reach the member access. Any
        /// other body, such as () =&gt; 5, throws NotSupportedException.
        /// </summary>
        public void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            var memberExpression =
                propertyExpression.Body is UnaryExpression
                    ? ((UnaryExpression)propertyExpression.Body).Operand as MemberExpression
                    : propertyExpression.Body as MemberExpression;
            if (memberExpression != null)
            {
                RaisePropertyChanged(memberExpression.Member.Name);
                return;
            }

            throw new NotSupportedException();
        }

        #endregion Methods

        #region Properties

        public string Error
        {
            get
            {
                return _Error;
            }
            protected set
            {
                _Error = value;
                this.RaisePropertyChanged(() => Error);
                this.RaisePropertyChanged(() => HasError);
            }
        }

        /// <summary>
        /// True when Error is non-null and not whitespace. It has no setter, so the Error setter
        /// raises its change notification as well.
        /// </summary>
        public bool HasError => !string.IsNullOrWhiteSpace(this.Error);

        #endregion Properties
    }
}
