namespace Dalneto.Utils.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Interactivity;

    /// <summary>
    ///  Creates and shows a window of the given type.
    /// </summary>
    public class ShowWindowAction : TriggerAction<UIElement>
    {
        #region Dependency Properties

        /// <summary>
        /// DependencyProperty for the <see cref="WindowType"/> property.
        /// </summary>
        public static readonly DependencyProperty WindowTypeProperty =
                DependencyProperty.Register("WindowType", typeof(Type), typeof(ShowWindowAction), new UIPropertyMetadata());

        /// <summary>
        /// DependencyProperty for the <see cref="DataContext"/> property.
        /// </summary>
        public static readonly DependencyProperty DataContextProperty =
                DependencyProperty.Register("DataContext", typeof(object), typeof(ShowWindowAction), new UIPropertyMetadata());

        /// <summary>
        /// DependencyProperty for the <see cref="IsDialog"/> property.
        /// </summary>
        public static readonly DependencyProperty IsDialogProperty =
                DependencyProperty.Register("IsDialog", typeof(bool), typeof(ShowWindowAction), new UIPropertyMetadata(false));

        /// <summary>
        /// DependencyProperty for the <see cref="DialogOwner"/> property.
        /// </summary>
        public static readonly DependencyProperty DialogOwnerProperty =
                DependencyProperty.Register("DialogOwner", typeof(Window), typeof(ShowWindowAction), new UIPropertyMetadata());
        #endregion

        //---------------------------------------------------------------------
        // Constructors
        //---------------------------------------------------------------------

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the ShowWindowAction class.
        /// </summary>
        public ShowWindowAction()
        {
        }
        #endregion

        //---------------------------------------------------------------------
        // Class Public Properties
        //---------------------------------------------------------------------

        #region Class Public Properties

        /// <summary>
        /// Gets or sets window type to show.
        /// </summary>
        public Type WindowType
        {
            get
            {
                return (Type)this.GetValue(WindowTypeProperty);
            }

            set
            {
                this.SetValue(WindowTypeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets window data context
        /// </summary>
        public object DataContext
        {
            get { return this.GetValue(DataContextProperty); }
            set { this.SetValue(DataContextProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the window is shown as a modal dialog
        /// </summary>
        public bool IsDialog
        {
            get
            {
                return (bool)this.GetValue(IsDialogProperty);
            }

            set
            {
                this.SetValue(IsDialogProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets dialog owner
        /// </summary>
        [CustomPropertyValueEditor(CustomPropertyValueEditor.Element)]
        public Window DialogOwner
        {
            get
            {
                return (Window)this.GetValue(DialogOwnerProperty);
            }

            set
            {
                this.SetValue(DialogOwnerProperty, value);
            }
        }
        #endregion

        //---------------------------------------------------------------------
        // Class Overriden Methods
        //---------------------------------------------------------------------

        #region Class Overriden Methods

        /// <summary>
        /// Creates the window and shows it, modally if requested.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            // A missing WindowType is a usage error, so this throws rather than doing nothing.
            if (this.WindowType == null)
            {
                throw new ArgumentNullException("WindowType");
            }
            // WindowType needs a public parameterless constructor. A type that is not a Window
            // gives null here.
            Window window = Activator.CreateInstance(WindowType) as Window;
            // When no DataContext is set, the new window keeps its own, or inherits one.
            if (this.DataContext != null)
            {
                window.DataContext = this.DataContext;
            }
            if (IsDialog)
            {
                // The owner is applied only in dialog mode. A window shown without a dialog never
                // gets an owner.
                if (this.DialogOwner != null)
                {
                    window.Owner = this.DialogOwner;
                }
                // Blocks until the dialog is closed.
                window.ShowDialog();
            }
            else
            {
                window.Show();
            }
        }
        #endregion
    }
}
