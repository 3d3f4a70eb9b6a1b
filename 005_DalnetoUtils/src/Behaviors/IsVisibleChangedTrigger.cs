namespace Dalneto.Utils.Behaviors
{
    using System.Windows;
    using System.Windows.Interactivity;

    /// <summary>
    /// The is visible changed trigger.
    /// </summary>
    public class IsVisibleChangedTrigger : TriggerBase<FrameworkElement>
    {
        #region Dependency Property

        /// <summary>
        /// The source object property.
        /// </summary>
        public static readonly DependencyProperty SourceObjectProperty =
            DependencyProperty.Register("SourceObject", typeof(FrameworkElement), typeof(IsVisibleChangedTrigger), new UIPropertyMetadata(null, OnSourceObjectPropertyChanged));

        /// <summary>
        /// The raise when visible property.
        /// </summary>
        public static readonly DependencyProperty RaiseWhenVisibleProperty =
            DependencyProperty.Register("RaiseWhenVisible", typeof(bool), typeof(IsVisibleChangedTrigger), new UIPropertyMetadata(true));

        /// <summary>
        /// The raise when collapsed property.
        /// </summary>
        public static readonly DependencyProperty RaiseWhenCollapsedProperty =
            DependencyProperty.Register("RaiseWhenCollapsed", typeof(bool), typeof(IsVisibleChangedTrigger), new UIPropertyMetadata(true));

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the source object.
        /// </summary>
        [CustomPropertyValueEditor(CustomPropertyValueEditor.ElementBinding)]
        public FrameworkElement SourceObject
        {
            get { return (FrameworkElement)this.GetValue(SourceObjectProperty); }
            set { this.SetValue(SourceObjectProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether raise when visible.
        /// </summary>
        public bool RaiseWhenVisible
        {
            get { return (bool)this.GetValue(RaiseWhenVisibleProperty); }
            set { this.SetValue(RaiseWhenVisibleProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether raise when collapsed.
        /// </summary>
        public bool RaiseWhenCollapsed
        {
            get { return (bool)this.GetValue(RaiseWhenCollapsedProperty); }
            set { this.SetValue(RaiseWhenCollapsedProperty, value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The on attached.
        /// </summary>
        protected override void OnAttached()
        {
            // Only one element is watched: SourceObject if it is set at attach time, and otherwise
            // the associated element.
            if (this.SourceObject != null)
            {
                this.SourceObject.IsVisibleChanged += this.OnIsVisibleChanged;
            }
            else
            {
                this.AssociatedObject.IsVisibleChanged += this.OnIsVisibleChanged;
            }
        }

        /// <summary>
        /// The on detaching.
        /// </summary>
        protected override void OnDetaching()
        {
            if (this.SourceObject != null)
            {
                this.SourceObject.IsVisibleChanged -= this.OnIsVisibleChanged;
            }

            // The handler is also removed from AssociatedObject, since
            // OnSourceObjectPropertyChanged may have detached it, or it may have been the element
            // watched all along.
            this.AssociatedObject.IsVisibleChanged -= this.OnIsVisibleChanged;
        }

        /// <summary>
        /// The on source object property changed.
        /// </summary>
        /// <param name="d">
        /// The d.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void OnSourceObjectPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trigger = (IsVisibleChangedTrigger)d;
            // Setting SourceObject moves the listening away from the associated element. Before
            // the trigger is attached, nothing is done here; OnAttached subscribes SourceObject.
            if (trigger.AssociatedObject == null)
            {
                return;
            }

            trigger.AssociatedObject.IsVisibleChanged -= trigger.OnIsVisibleChanged;
            var oldTarget = e.OldValue as FrameworkElement;
            if (oldTarget != null)
            {
                oldTarget.IsVisibleChanged -= trigger.OnIsVisibleChanged;
            }

            var newTarget = e.NewValue as FrameworkElement;
            if (newTarget != null)
            {
                // If the new value is null, nothing is watched until the trigger is attached
                // again.
                newTarget.IsVisibleChanged += trigger.OnIsVisibleChanged;
            }
        }

        /// <summary>
        /// The on is visible changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        protected void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is the element's new IsVisible value. When it is false, the element is
            // collapsed, hidden, or has an ancestor that is not visible.
            var isVisible = (bool)e.NewValue;
            if (isVisible && !this.RaiseWhenVisible)
            {
                return;
            }

            if (!isVisible && !this.RaiseWhenCollapsed)
            {
                return;
            }

            // The event args are passed as the parameter to every attached action.
            this.InvokeActions(e);
        }

        #endregion
    }
}
