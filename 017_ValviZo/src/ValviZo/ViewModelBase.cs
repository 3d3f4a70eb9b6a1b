/*
 * Base for view models that report property changes. Every RaisePropertyChanged overload ends in
 * the single-name one, which fires PropertyChanged only when a handler is attached. The Error
 * setter raises a change for Error and then for HasError, because HasError is computed from Error.
 */
using GalaSoft.MvvmLight;
using System;
using System.ComponentModel;

namespace ValviZo
{
    /// <summary>
    /// ViewModel親クラス
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// PropertyChangedイベントを取得
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Backing field for Error. It stays null until a derived class sets Error, and HasError
        /// treats null as no error.
        /// </summary>
        private string error;

        /// <summary>
        /// プロパティ変更時の処理
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        public void RaisePropertyChanged(string propertyName)
        {
            // Without this check, raising the event with no subscribers would throw
            // NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// プロパティ変更時の処理
        /// </summary>
        /// <param name="propertyNames">プロパティ名の配列</param>
        public void RaisePropertyChanged(params string[] propertyNames)
        {
            // An empty array raises nothing.
            foreach (var propertyName in propertyNames)
            {
                RaisePropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// PropertyChangedイベントの実行
        /// </summary>
        /// <typeparam name="T">プロパティの型</typeparam>
        /// <param name="propertyExpression">プロパティの情報が入った引数</param>
        public void RaisePropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> propertyExpression)
        {
            // When a property's type differs from T, the lambda body arrives wrapped in a Convert
            // node, so the operand is unwrapped first. For example, () => Count with T as object
            // gives Convert(Count), and its operand is the member access.
            var memberExpression =
                propertyExpression.Body is System.Linq.Expressions.UnaryExpression
                ? (propertyExpression.Body as System.Linq.Expressions.UnaryExpression).Operand as System.Linq.Expressions.MemberExpression
                : propertyExpression.Body as System.Linq.Expressions.MemberExpression;

            // A body that is not a member access, such as () => 5 or () => Foo(), ends with null
            // here and reaches the throw below.
            if (memberExpression != null)
            {
                RaisePropertyChanged(memberExpression.Member.Name);
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// エラー情報
        /// </summary>
        public string Error
        {
            get { return error; }
            // Only derived classes can set the error.
            protected set
            {
                error = value;
                // Raised after the field is written, so handlers that read Error or HasError see
                // the new value. HasError is raised too because it has no setter and depends
                // entirely on Error.
                RaisePropertyChanged(() => Error);
                RaisePropertyChanged(() => this.HasError);
            }
        }

        /// <summary>
        /// エラーの有無を確認
        /// </summary>
        public bool HasError
        {
            // Whitespace-only text counts as no error: " " gives false and "x" gives true.
            get { return !string.IsNullOrWhiteSpace(Error); }
        }
    }
}
