// Stand-in for Microsoft.Expression.Interactions (Blend SDK, not served): ei:KeyTrigger as the
// page views and GarbeLiaViewer use it: runs its actions when Key is pressed (or released, by
// FiredOn) with exactly the Modifiers given, while focus is inside the element it is attached to.
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Microsoft.Expression.Interactivity.Input
{
    public enum KeyTriggerFiredOn
    {
        KeyDown,
        KeyUp,
    }

    public class KeyTrigger : EventTriggerBase<UIElement>
    {
        public static readonly DependencyProperty KeyProperty =
            DependencyProperty.Register("Key", typeof(Key), typeof(KeyTrigger), new PropertyMetadata(Key.None));

        public static readonly DependencyProperty ModifiersProperty =
            DependencyProperty.Register("Modifiers", typeof(ModifierKeys), typeof(KeyTrigger), new PropertyMetadata(ModifierKeys.None));

        public static readonly DependencyProperty FiredOnProperty =
            DependencyProperty.Register("FiredOn", typeof(KeyTriggerFiredOn), typeof(KeyTrigger), new PropertyMetadata(KeyTriggerFiredOn.KeyDown));

        public Key Key
        {
            get { return (Key)GetValue(KeyProperty); }
            set { SetValue(KeyProperty, value); }
        }

        public ModifierKeys Modifiers
        {
            get { return (ModifierKeys)GetValue(ModifiersProperty); }
            set { SetValue(ModifiersProperty, value); }
        }

        public KeyTriggerFiredOn FiredOn
        {
            get { return (KeyTriggerFiredOn)GetValue(FiredOnProperty); }
            set { SetValue(FiredOnProperty, value); }
        }

        protected override string GetEventName()
        {
            return FiredOn == KeyTriggerFiredOn.KeyUp ? "KeyUp" : "KeyDown";
        }

        protected override void OnEvent(EventArgs eventArgs)
        {
            var args = eventArgs as KeyEventArgs;
            if (args == null)
                return;
            // With Alt held, WPF reports the key as System and the real one in SystemKey.
            var key = args.Key == Key.System ? args.SystemKey : args.Key;
            if (key == Key && Keyboard.Modifiers == Modifiers)
                InvokeActions(eventArgs);
        }
    }
}
