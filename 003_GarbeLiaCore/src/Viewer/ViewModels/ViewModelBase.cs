/*
 * Base class for the viewer's view models. It raises INotifyPropertyChanged by a single name, by
 * several names, or from a lambda naming the property. It also carries an Error text that
 * subclasses set to report failures to the view.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;

namespace GarbeLia.Core.Viewer.ViewModels
{
	public abstract class ViewModelBase : INotifyPropertyChanged
	{	
        #region property
        private	string _error;
        #endregion

		public	event	PropertyChangedEventHandler	PropertyChanged;

		public ViewModelBase()
		{
		}

		public	void	RaisePropertyChanged(string propertyName)
		{	
			// With no subscribers attached, no event is raised.
			if(PropertyChanged != null)	{	PropertyChanged(this, new PropertyChangedEventArgs(propertyName));	}
		}

		public	void	RaisePropertyChanged(params string[]	propertyNames)
		{	
			foreach(	string	s	in	propertyNames	)	{	RaisePropertyChanged(s);	}
		}

		public	void	RaisePropertyChanged<T>(	Expression<Func<T>>	propertyExpression	)
		{	
			MemberExpression	m	=	null;
			// A UnaryExpression wrapper such as a conversion is unwrapped to reach the member, so
			// () => this.Error yields "Error". A body that does not resolve to a member access
			// throws NotSupportedException.
			if(	propertyExpression.Body is UnaryExpression	)
			{	m	= ( (propertyExpression.Body as	UnaryExpression).Operand as MemberExpression);	}
			else	{	m	=	(propertyExpression.Body as	MemberExpression);	}
			if(	m	!=	null	){	RaisePropertyChanged(m.Member.Name);	}	else	{	throw	new	NotSupportedException();	}	
		}

        public string Error 
        {

            get
            {
                return (_error);
            }
            // Protected, so only subclasses can report errors; setting null or whitespace makes
            // HasError false again.
            protected set
            {
                _error = value;
                RaisePropertyChanged(() => this.Error);
                RaisePropertyChanged(() => this.HasError);
            }
        }

        /// <summary>
        /// True only when Error holds non-whitespace text. Its change notification is raised with
        /// Error's.
        /// </summary>
        public bool HasError
        {
            get
            {
                return (!String.IsNullOrWhiteSpace(this.Error));
            }
        }
	}
}
