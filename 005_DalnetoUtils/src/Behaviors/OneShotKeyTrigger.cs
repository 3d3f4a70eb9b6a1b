namespace Dalneto.Utils.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interactivity;

    using Microsoft.Expression.Interactivity.Input;

    /// <summary>
    ///  Invokes actions based on input key events.
    /// </summary>
    public class OneShotKeyTrigger : EventTriggerBase<UIElement>
    {
        /// <summary>
        /// Initializes a new instance of the OneShotKeyTrigger class.
        /// </summary>
        public OneShotKeyTrigger()
        {
        }

        //---------------------------------------------------------------------
        // Class Properties
        //---------------------------------------------------------------------
        #region Class Properties

        /// <summary>
        ///  Gets or sets whether the actions are only valid the associated UIElement containing focus.
        /// </summary>
        public bool ActiveOnFocus
        {
            get { return (bool)this.GetValue(ActiveOnFocusProperty); }
            set { this.SetValue(ActiveOnFocusProperty, value); }
        }


        /// <summary>
        ///  Dependency property for the <see cref = "ActiveOnFocus"/> property.
        /// </summary>
        public static readonly DependencyProperty ActiveOnFocusProperty =
            DependencyProperty.Register(
                "ActiveOnFocus",
                typeof(bool),
                typeof(OneShotKeyTrigger),
                new UIPropertyMetadata(false));

        /// <summary>
        ///  Gets or sets the name of the event that will trigger the associated actions.
        /// </summary>
        public KeyTriggerFiredOn FiredOn
        {
            get { return (KeyTriggerFiredOn)this.GetValue(FiredOnProperty); }
            set { this.SetValue(FiredOnProperty, value); }
        }

        /// <summary>
        ///  Dependency property for the <see cref = "FiredOn"/> property.
        /// </summary>
        public static readonly DependencyProperty FiredOnProperty =
            DependencyProperty.Register(
                "FiredOn",
                typeof(KeyTriggerFiredOn),
                typeof(OneShotKeyTrigger),
                new UIPropertyMetadata(KeyTriggerFiredOn.KeyDown));

        /// <summary>
        ///  Gets or sets the key that will trigger the associated actions.
        /// </summary>
        public Key Key
        {
            get { return (Key)this.GetValue(KeyProperty); }
            set { this.SetValue(KeyProperty, value); }
        }

        /// <summary>
        ///  Dependency property for the <see cref = "Key"/> property.
        /// </summary>
        public static readonly DependencyProperty KeyProperty =
            DependencyProperty.Register(
                "Key",
                typeof(Key),
                typeof(OneShotKeyTrigger),
                new UIPropertyMetadata(Key.None));

        /// <summary>
        ///  Gets or sets the modifier key pressed that will need to accompany the the key in order to trigger the associated actions.
        /// </summary>
        public ModifierKeys Modifiers
        {
            get { return (ModifierKeys)this.GetValue(ModifiersProperty); }
            set { this.SetValue(ModifiersProperty, value); }
        }

        /// <summary>
        ///  Dependency property for the <see cref = "Modifiers"/> property.
        /// </summary>
        public static readonly DependencyProperty ModifiersProperty =
            DependencyProperty.Register(
                "Modifiers",
                typeof(ModifierKeys),
                typeof(OneShotKeyTrigger),
                new UIPropertyMetadata(ModifierKeys.None));

        public bool IgnoreRepeat
        {
            get { return (bool)this.GetValue(IgnoreRepeatProperty); }
            set { this.SetValue(IgnoreRepeatProperty, value); }
        }

        /// <summary>
        ///  Dependency property for the <see cref = "IgnoreRepeat"/> property.
        /// </summary>
        public static readonly DependencyProperty IgnoreRepeatProperty =
            DependencyProperty.Register(
                "IgnoreRepeat",
                typeof(bool),
                typeof(OneShotKeyTrigger),
                new UIPropertyMetadata(false));

        #endregion

        //---------------------------------------------------------------------
        // Class Public Methods
        //---------------------------------------------------------------------
        #region Class Public Methods

        protected override string GetEventName()
        {
            // KeyDown is used for every FiredOn value except KeyUp.
            if (this.FiredOn == KeyTriggerFiredOn.KeyUp)
            {
                return "KeyUp";
            }
            return "KeyDown";
        }

        #endregion

        //---------------------------------------------------------------------
        // Class Protected Methods
        //---------------------------------------------------------------------
        #region Class Protected Methods

        protected override void OnEvent(EventArgs eventArgs)
        {
            // Without a source there is nothing to test for focus.
            if (this.Source == null)
            {
                return;
            }
            KeyEventArgs keyEventArgs = eventArgs as KeyEventArgs;
            if (keyEventArgs == null)
            {
                return;
            }
            // With ActiveOnFocus set, the source itself must hold focus; focus on a child element
            // does not count.
            if (this.ActiveOnFocus && !this.Source.IsFocused)
            {
                return;
            }
            // Auto-repeat events are dropped only when IgnoreRepeat is set. Otherwise a held key
            // fires again with each repeat.
            if (this.IgnoreRepeat && keyEventArgs.IsRepeat)
            {
                return;
            }
            Key pressedKey = keyEventArgs.Key == Key.System ? keyEventArgs.SystemKey : keyEventArgs.Key;
            if (pressedKey != this.Key)
            {
                return;
            }
            // Requires at least one of the configured modifiers to be down, not all of them and
            // not only them. With Modifiers set to None, any modifier state passes.
            if (this.Modifiers != ModifierKeys.None && (Keyboard.Modifiers & this.Modifiers) <= ModifierKeys.None)
            {
                return;
            }
            base.OnEvent(eventArgs);
        }

        #endregion
    }
}
