/*
 * Base class for view models that implements INotifyPropertyChanged. It can raise change notices
 * by name, by several names, or from a lambda naming the property, and it provides an Error string
 * whose changes also notify the derived HasError.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace ValviZo.Viewer.Util.ViewModel
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// PropertyChangedイベントハンドラ
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PropertyChangedイベント
        /// </summary>
        /// <param name="propertyName"></param>
        public void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the call does nothing.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// PropertyChangedイベント
        /// </summary>
        /// <param name="propertyNames"></param>
        public void RaisePropertyChanged(params string[] propertyNames)
        {
            // Raised one at a time in the given order.
            foreach (var name in propertyNames)
            {
                RaisePropertyChanged(name);
            }
        }

        /// <summary>
        /// PropertyChangedイベント(式ツリー版)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyExpression"></param>
        public void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            MemberExpression memberExpression;
            // The body is a UnaryExpression when the property value is converted, e.g. a value
            // type boxed to object; the conversion is unwrapped to reach the member.
            if (propertyExpression.Body is UnaryExpression)
            {
                memberExpression = ((UnaryExpression)propertyExpression.Body).Operand as MemberExpression;
            }
            else
            {
                memberExpression = propertyExpression.Body as MemberExpression;
            }

            if (memberExpression != null)
            {
                RaisePropertyChanged(memberExpression.Member.Name);
            }
            else
            {
                // Bodies that are not member accesses, such as method calls, are rejected.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// エラー通知
        /// </summary>
        private string _error;

        /// <summary>
        /// エラー状態ゲッター
        /// </summary>
        public string Error {
            get
            {
                return this._error;
            }
            protected set
            {
                this._error = value;
                this.RaisePropertyChanged(() => this.Error);
                // HasError is computed from _error, so it must be announced whenever Error
                // changes.
                this.RaisePropertyChanged(() => this.HasError);
            }
        }

        /// <summary>
        /// エラー状態を有しているか判定
        /// </summary>
        public bool HasError {
            get {
                // Null, empty and whitespace-only text all count as no error.
                return !string.IsNullOrWhiteSpace(this._error);
            }
        }
    }
}
