namespace Dalneto.Utils.Behaviors
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interactivity;
    using System.Windows.Navigation;

    /// <summary>
    /// Passes WebBrowser navigation events to bound commands, using the event args themselves as
    /// the command parameter.
    /// </summary>
    public class WebBrowserNavigateBehavior : Behavior<WebBrowser>
    {
        #region Dependency Properties

        /// <summary>
        /// DependencyProperty for the <see cref="OnNavigatingCommand"/> property.
        /// </summary>
        public static readonly DependencyProperty OnNavigatingCommandProperty =
                DependencyProperty.Register("OnNavigatingCommand", typeof(ICommand), typeof(WebBrowserNavigateBehavior), new UIPropertyMetadata());

        /// <summary>
        /// DependencyProperty for the <see cref="OnNavigatedCommand"/> property.
        /// </summary>
        public static readonly DependencyProperty OnNavigatedCommandProperty =
                DependencyProperty.Register("OnNavigatedCommand", typeof(ICommand), typeof(WebBrowserNavigateBehavior), new UIPropertyMetadata());
        #endregion

        //---------------------------------------------------------------------
        // Class Public Properties
        //---------------------------------------------------------------------

        #region Class Public Properties

        /// <summary>
        /// Gets or sets command to be called on navigating
        /// </summary>
        public ICommand OnNavigatingCommand
        {
            get
            {
                return (ICommand)this.GetValue(OnNavigatingCommandProperty);
            }

            set
            {
                this.SetValue(OnNavigatingCommandProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets command to be called on navigated
        /// </summary>
        public ICommand OnNavigatedCommand
        {
            get
            {
                return (ICommand)this.GetValue(OnNavigatedCommandProperty);
            }

            set
            {
                this.SetValue(OnNavigatedCommandProperty, value);
            }
        }
    
        #endregion

        //---------------------------------------------------------------------
        // Class Protected Methods
        //---------------------------------------------------------------------

        #region Class Protected Methods
        /// <summary>
        /// Subscribes to the navigation events of the browser.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.Navigating += this.OnNavigating;
            this.AssociatedObject.Navigated += this.OnNavigated;
        }

        /// <summary>
        /// Unsubscribes from the navigation events of the browser.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Both handlers are removed so the browser keeps no reference to this behavior.
            this.AssociatedObject.Navigating -= this.OnNavigating;
            this.AssociatedObject.Navigated -= this.OnNavigated;
        }
        #endregion

        //---------------------------------------------------------------------
        // Class Private Methods
        //---------------------------------------------------------------------

        #region Class Private Methods
        /// <summary>
        /// Calls the command when navigating event is called.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnNavigating(object sender, NavigatingCancelEventArgs e)
        {
            // The command gets the NavigatingCancelEventArgs, so it can cancel the navigation
            // through that parameter.
            this.DoCommand(this.OnNavigatingCommand, e);
        }

        /// <summary>
        /// Calls the command when navigated event is called.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnNavigated(object sender, NavigationEventArgs e)
        {
            this.DoCommand(this.OnNavigatedCommand, e);
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="command">Command to execute.</param>
        /// <param name="parameter">Command parameter.</param>
        private void DoCommand(ICommand command, object parameter)
        {
            // Having no command bound is allowed and does nothing.
            if (command == null)
            {
                return;
            }

            // Execute runs only when CanExecute agrees for this same parameter.
            if (!command.CanExecute(parameter))
            {
                return;
            }

            command.Execute(parameter);
        }
        #endregion
    }
}
