namespace Dalneto.Utils.Behaviors
{
    using System;
    using System.Security;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interactivity;

    /// <summary>
    /// Sets secure password.
    /// </summary>
    public class SetSecurePasswordBehavior : Behavior<PasswordBox>
    {
        #region DependencyProperties

        /// <summary>
        /// DependencyProperty for the <see cref="SecurePassword"/> property.
        /// </summary>
        public static readonly DependencyProperty SecurePasswordProperty =
            DependencyProperty.Register("SecurePassword", typeof(SecureString), typeof(SetSecurePasswordBehavior), new FrameworkPropertyMetadata(new SecureString(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        #endregion

        //---------------------------------------------------------------------
        // Class Public Properties
        //---------------------------------------------------------------------

        #region Class Public Properties
        /// <summary>
        /// Gets or sets secure password.
        /// </summary>
        public SecureString SecurePassword
        {
            get
            {
                return (SecureString)this.GetValue(SecurePasswordProperty);
            }

            set
            {
                this.SetValue(SecurePasswordProperty, value);
            }
        }
        #endregion

        //---------------------------------------------------------------------
        // Class Protected Methods
        //---------------------------------------------------------------------
        
        #region Class Protected Methods

        /// <summary>
        /// Subscribes to the password box's password changes.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.PasswordChanged += this.OnPasswordChanged;
        }

        /// <summary>
        /// Unsubscribes from the password box's password changes.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            // The handler is removed so the password box keeps no reference to this behavior.
            this.AssociatedObject.PasswordChanged -= this.OnPasswordChanged;
        }
        #endregion

        //---------------------------------------------------------------------
        // Class Private Methods
        //---------------------------------------------------------------------

        #region Class Private Methods
        /// <summary>
        /// Copies the password box's secure password into the <see cref="SecurePassword"/> property.
        /// </summary>
        private void OnPasswordChanged(object sender, EventArgs e)
        {
            // Each change replaces the bound value with the SecurePassword the box hands out,
            // which is pushed back through the two-way binding.
            this.SecurePassword = ((PasswordBox)sender).SecurePassword;
        }
        #endregion
    }
}
