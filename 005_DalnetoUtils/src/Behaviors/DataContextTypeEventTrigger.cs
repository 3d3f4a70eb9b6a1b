/*
 * Narrows an event trigger by the runtime type of a data context. When the event fires, it takes
 * Traget's DataContext if Traget is a FrameworkElement and Traget itself otherwise, and runs the
 * actions only when that object's type equals DataContextType. ForceHandled can then mark a routed
 * event as handled.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;

namespace Dalneto.Utils.Behaviors
{
    public class DataContextTypeEventTrigger : System.Windows.Interactivity.EventTrigger
    {
        public static readonly DependencyProperty DataContextTypeProperty =
        DependencyProperty.Register("DataContextType", typeof(Type),
        typeof(DataContextTypeEventTrigger),
        new UIPropertyMetadata());

        public static readonly DependencyProperty ForceHandledProperty =
        DependencyProperty.Register("ForceHandled", typeof(bool),
        typeof(DataContextTypeEventTrigger),
        new UIPropertyMetadata(false));

        /// <summary>
        /// Element or value whose data context is tested; it is separate from the element that
        /// raises the event.
        /// </summary>
        public static readonly DependencyProperty TragetProperty =
        DependencyProperty.Register("Traget", typeof(object),
        typeof(DataContextTypeEventTrigger),
        new UIPropertyMetadata());

        public DataContextTypeEventTrigger()
        {
        }

        public Type DataContextType
        {
            get { return (Type)GetValue(DataContextTypeProperty); }
            set { SetValue(DataContextTypeProperty, value); }
        }

        public bool ForceHandled
        {
            get { return (bool)GetValue(ForceHandledProperty); }
            set { SetValue(ForceHandledProperty, value); }
        }

        [CustomPropertyValueEditor(CustomPropertyValueEditor.ElementBinding)]
        public object Traget
        {
            get { return (object)GetValue(TragetProperty); }
            set { SetValue(TragetProperty, value); }
        }

        /// <summary>
        /// Equals compares exact types, so an instance of a subclass of DataContextType does not
        /// match, and a null DataContext or an unset Traget never fires.
        /// </summary>
        protected override void OnEvent(EventArgs eventArgs)
        {
            object dataContext = null;
            var fwe = Traget as FrameworkElement;
            if (fwe != null)
            {
                dataContext = fwe.DataContext;
            }
            else
            {
                dataContext = Traget;
            }

            if (dataContext != null && dataContext.GetType().Equals(DataContextType))
            {
                base.OnEvent(eventArgs);
                // Handled is set only after the actions ran and only for routed events; other
                // event args pass through unchanged.
                if (ForceHandled)
                {
                    var routedEventArgs = eventArgs as RoutedEventArgs;
                    if (routedEventArgs != null)
                    {
                        routedEventArgs.Handled = true;
                    }
                }
            }
        }
    }
}
