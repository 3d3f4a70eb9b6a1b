// Stand-in for Microsoft.Expression.Interactions (Blend SDK, not served): ei:KeyTrigger as the
// page views and GarbeLiaViewer use it: runs its actions when Key is pressed (or released, by
// FiredOn) with exactly the Modifiers given, anywhere in the window of the element it is attached to.
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Interactivity;

namespace Microsoft.Expression.Interactivity.Input
{
    public enum KeyTriggerFiredOn
    {
        KeyDown,
        KeyUp,
    }

    public class KeyTrigger : TriggerBase<FrameworkElement>
    {
        public static readonly DependencyProperty KeyProperty =
            DependencyProperty.Register("Key", typeof(Key), typeof(KeyTrigger), new PropertyMetadata(Key.None));

        public static readonly DependencyProperty ModifiersProperty =
            DependencyProperty.Register("Modifiers", typeof(ModifierKeys), typeof(KeyTrigger), new PropertyMetadata(ModifierKeys.None));

        public static readonly DependencyProperty FiredOnProperty =
            DependencyProperty.Register("FiredOn", typeof(KeyTriggerFiredOn), typeof(KeyTrigger), new PropertyMetadata(KeyTriggerFiredOn.KeyDown));

        private UIElement _root;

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

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.Unloaded += OnUnloaded;
            if (AssociatedObject.IsLoaded)
                OnLoaded(AssociatedObject, null);
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= OnLoaded;
            AssociatedObject.Unloaded -= OnUnloaded;
            OnUnloaded(AssociatedObject, null);
            base.OnDetaching();
        }

        /// <summary>
        /// Listens on the root of the element's tree (its window), so the keys work wherever the
        /// keyboard focus is in that window.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            OnUnloaded(sender, e);
            DependencyObject root = AssociatedObject;
            for (var parent = VisualTreeHelper.GetParent(root); parent != null; parent = VisualTreeHelper.GetParent(root))
                root = parent;
            _root = root as UIElement ?? AssociatedObject;
            _root.KeyDown += OnKey;
            _root.KeyUp += OnKey;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (_root == null)
                return;
            _root.KeyDown -= OnKey;
            _root.KeyUp -= OnKey;
            _root = null;
        }

        private void OnKey(object sender, KeyEventArgs args)
        {
            if ((args.RoutedEvent == Keyboard.KeyUpEvent) != (FiredOn == KeyTriggerFiredOn.KeyUp))
                return;
            // With Alt held, WPF reports the key as System and the real one in SystemKey.
            var key = args.Key == Key.System ? args.SystemKey : args.Key;
            if (key == Key && Keyboard.Modifiers == Modifiers)
                InvokeActions(args);
        }
    }
}
