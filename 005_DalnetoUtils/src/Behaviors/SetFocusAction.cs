namespace Dalneto.Utils.Behaviors
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interactivity;

    /// <summary>
    ///  Sets the focus on the element passed into the execute method. 
    /// </summary>
    public class SetFocusAction : TriggerAction<UIElement>
    {
        #region Dependency Properties

        /// <summary>
        /// DependencyProperty for the <see cref="Scope"/> property.
        /// </summary>
        public static readonly DependencyProperty ScopeProperty =
                DependencyProperty.Register("Scope", typeof(UIElement), typeof(SetFocusAction), new UIPropertyMetadata());

        /// <summary>
        /// DependencyProperty for the <see cref="Target"/> property.
        /// </summary>
        public static readonly DependencyProperty TargetProperty =
                DependencyProperty.Register("Target", typeof(UIElement), typeof(SetFocusAction), new UIPropertyMetadata());

        #endregion

        //---------------------------------------------------------------------
        // Methods
        //---------------------------------------------------------------------

        /// <summary>
        /// Performs the action to focus the target associated object.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            // Target takes precedence; the associated object is only the fallback.
            if (this.Target != null)
            {
                this.SetFocus(this.Target);
            }
            else if (this.AssociatedObject != null)
            {
                this.SetFocus(this.AssociatedObject);
            }
        }

        #region Class Public Properties

        /// <summary>
        /// Optional focus scope whose logical focus is set to the focused element.
        /// </summary>
        [CustomPropertyValueEditor(CustomPropertyValueEditor.Element)]
        public UIElement Scope
        {
            get
            {
                return (UIElement)this.GetValue(ScopeProperty);
            }

            set
            {
                this.SetValue(ScopeProperty, value);
            }
        }

        /// <summary>
        /// Element to focus; when null, the element the action is attached to gets focus.
        /// </summary>
        [CustomPropertyValueEditor(CustomPropertyValueEditor.Element)]
        public UIElement Target
        {
            get
            {
                return (UIElement)this.GetValue(TargetProperty);
            }

            set
            {
                this.SetValue(TargetProperty, value);
            }
        }
        #endregion

        //---------------------------------------------------------------------
        // Class Private Methods
        //---------------------------------------------------------------------

        #region Class Private Methods

        /// <summary>
        /// Sets keyboard focus on the given element.
        /// </summary>
        /// <param name="element">Element to get focus.</param>
        private void SetFocus(UIElement element)
        {
            // Focus is first recorded as the logical focus of Scope, so the scope keeps this
            // element when keyboard focus comes back to it.
            if (Scope != null)
            {
                FocusManager.SetFocusedElement(Scope, element);
            }
            // Keyboard focus is requested directly, then through the element's own Focus method as
            // well.
            Keyboard.Focus(element);
            element.Focus();
        }

        #endregion
    }
}
