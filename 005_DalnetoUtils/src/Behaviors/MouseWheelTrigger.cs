namespace Dalneto.Utils.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interactivity;

    /// <summary>
    ///  Invokes actions based on MouseWheel events.
    /// </summary>
    public class MouseWheelTrigger : EventTriggerBase<UIElement>
    {
        //---------------------------------------------------------------------
        // Class Properties
        //---------------------------------------------------------------------

        #region Class Properties

        /// <summary>
        ///  Gets or sets the direction of the MouseWheel event this trigger will invoke on.
        /// </summary>
        public WheelDirectionType WheelDirection
        {
            get { return (WheelDirectionType)this.GetValue(WheelDirectionProperty); }
            set { this.SetValue(WheelDirectionProperty, value); }
        }

        /// <summary>
        ///  Dependency property for the <see cref = "WheelDirection"/> property.
        /// </summary>
        public static readonly DependencyProperty WheelDirectionProperty =
            DependencyProperty.Register(
                "WheelDirection",
                typeof(WheelDirectionType),
                typeof(MouseWheelTrigger),
                new UIPropertyMetadata(WheelDirectionType.Both));

        #endregion

        //---------------------------------------------------------------------
        // Class Public Methods
        //---------------------------------------------------------------------

        #region Class Public Methods

        /// <summary>
        /// Returns the name of the event the trigger listens to.
        /// </summary>
        protected override string GetEventName() { return "MouseWheel"; }

        #endregion

        //---------------------------------------------------------------------
        // Class Protected Methods
        //---------------------------------------------------------------------
        #region Class Protected Methods

        /// <summary>
        /// Executes the actions.
        /// </summary>
        /// <param name="eventArgs">An EventArgs that is to be used to provide information about the event to the actions.</param>
        protected override void OnEvent(EventArgs eventArgs)
        {
            // Any other event args are ignored, so the accumulated delta is left unchanged.
            MouseWheelEventArgs e = eventArgs as MouseWheelEventArgs;
            if (e == null)
            {
                return;
            }
            // A turn in the opposite direction discards what was gathered so far and starts over
            // from this event's delta; the product is negative only when the signs differ.
            if (this._delta * e.Delta < 0)
            {
                this._delta = e.Delta;
            }
            else
            {
                // Same direction, or a fresh start from zero, so small deltas add up until they
                // reach the threshold.
                this._delta += e.Delta;
            }
            // Fires only once at least 60 units have built up, e.g. three turns of 20 or half of a
            // standard 120 notch. Up needs a positive total and Down needs a negative one; a total
            // of exactly zero never gets past the 60 check.
            if (Math.Abs(this._delta) < 60 || this.WheelDirection == WheelDirectionType.Up && this._delta < 0 || this.WheelDirection == WheelDirectionType.Down && this._delta >= 0)
            {
                return;
            }
            // The total is reset before the actions run, so each firing uses up exactly what was
            // gathered.
            this._delta = 0;
            base.OnEvent(eventArgs);
        }

        #endregion

        //---------------------------------------------------------------------
        // Private Variables
        //---------------------------------------------------------------------

        private int _delta;

        //---------------------------------------------------------------------
        // Constructors
        //---------------------------------------------------------------------
        #region Constructors
        /// <summary>
        ///  Constructor
        /// </summary>
        public MouseWheelTrigger()
        {
        }
        #endregion
        //---------------------------------------------------------------------
        // Public
        //---------------------------------------------------------------------
        #region Nested Types
        
		/// <summary>
        /// Value for the <see cref="WheelDirection"/> dependency property.
        /// </summary>
        public enum WheelDirectionType
        {
            /// <summary>
            /// Trigger on events in either the up/away from the user or down/towards the user direction.
            /// </summary>
            Both,
            /// <summary>
            /// Trigger on events in the up/away from the user direction.
            /// </summary>
            Up,
            /// <summary>
            /// Trigger on events in the down/towards the user direction.
            /// </summary>
            Down,
        }
        #endregion
    }   
}
