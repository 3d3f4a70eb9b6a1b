namespace Dalneto.Utils.Behaviors
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interactivity;

    /// <summary>
    /// Describes whether an item can be dragged, and whether dragging should use touch capture.
    /// </summary>
    public interface IDraggable
    {
        bool IsDraggable { get; }

        bool UseTouchCapture { get; }
    }

    /// <summary>
    /// Passes the dropped data object to OnDropCommand, and only when the command accepts it.
    /// </summary>
    public class DropBehavior : Behavior<UIElement>
    {
        #region Dependency Properties

        /// <summary>
        /// DependencyProperty for the <see cref="OnDropCommand"/> property.
        /// </summary>
        public static readonly DependencyProperty OnDropCommandProperty =
                DependencyProperty.Register("OnDropCommand", typeof(ICommand), typeof(DropBehavior), new UIPropertyMetadata());
        #endregion

        //---------------------------------------------------------------------
        // Class Public Properties
        //---------------------------------------------------------------------

        #region Class Public Properties
        /// <summary>
        /// Gets or sets command to be called on drop
        /// </summary>
        public ICommand OnDropCommand
        {
            get
            {
                return (ICommand)this.GetValue(OnDropCommandProperty);
            }

            set
            {
                this.SetValue(OnDropCommandProperty, value);
            }
        }
        #endregion

        //---------------------------------------------------------------------
        // Class Protected Methods
        //---------------------------------------------------------------------

        #region Class Protected Methods
        /// <summary>
        /// Subscribes to the drop event of the associated element.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.Drop += this.OnDrop;
        }

        /// <summary>
        /// Unsubscribes from the drop event of the associated element.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.Drop -= this.OnDrop;
        }
        #endregion

        //---------------------------------------------------------------------
        // Class Private Methods
        //---------------------------------------------------------------------

        #region Class Private Methods
        /// <summary>
        /// Calls the command when drop event is called.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnDrop(object sender, DragEventArgs e)
        {
            if (this.OnDropCommand == null)
            {
                return;
            }
            // The same e.Data object is used for both the CanExecute check and Execute.
            if (!this.OnDropCommand.CanExecute(e.Data))
            {
                return;
            }
            // The event is not marked handled, so it keeps routing to other handlers.
            this.OnDropCommand.Execute(e.Data);
        }
        #endregion
    }
}

namespace Dalneto.Utils.Controls.Utils
{
    /// <summary>
    /// Implemented by parents that can receive data meant for their grandchildren.
    /// </summary>
    public interface IHasDroppableGrandChild
    {
        bool IsGrandChildData(object obj);

        bool CanAcceptData(object obj);

        void GrandChildDataDropped(object parentDataObj, object dataObj);
    }   
}
