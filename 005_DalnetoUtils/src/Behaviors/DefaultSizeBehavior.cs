/*
 * Sets the attached element's Width and Height from explicit values, falling back to default
 * values while the explicit one is NaN. A change to either value of a pair re-applies that
 * dimension, and OnAttached applies both once, so values set before attaching still take effect.
 */
using System.Windows;
using System.Windows.Interactivity;

namespace Dalneto.Utils.Behaviors
{
    public class DefaultSizeBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// NaN, the default, means that DefaultWidth is used.
        /// </summary>
        public static readonly DependencyProperty WidthProperty =
           DependencyProperty.Register("Width", typeof(double), typeof(DefaultSizeBehavior), new UIPropertyMetadata(double.NaN,
               (d, e) => ((DefaultSizeBehavior)d).UpdateWidth()));

        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("Height", typeof(double), typeof(DefaultSizeBehavior), new UIPropertyMetadata(double.NaN,
                (d, e) => ((DefaultSizeBehavior)d).UpdateHeight()));

        /// <summary>
        /// If both Width and DefaultWidth are NaN, the element receives NaN, which a
        /// FrameworkElement treats as automatic sizing.
        /// </summary>
        public static readonly DependencyProperty DefaultWidthProperty =
            DependencyProperty.Register("DefaultWidth", typeof(double), typeof(DefaultSizeBehavior), new UIPropertyMetadata(double.NaN,
                (d, e) => ((DefaultSizeBehavior)d).UpdateWidth()));

        public static readonly DependencyProperty DefaultHeighttProperty =
            DependencyProperty.Register("DefaultHeight", typeof(double), typeof(DefaultSizeBehavior), new UIPropertyMetadata(double.NaN,
                (d, e) => ((DefaultSizeBehavior)d).UpdateHeight()));

        public DefaultSizeBehavior()
        {
        }

        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        public double DefaultWidth
        {
            get { return (double)GetValue(DefaultWidthProperty); }
            set { SetValue(DefaultWidthProperty, value); }
        }

        public double DefaultHeight
        {
            get { return (double)GetValue(DefaultHeighttProperty); }
            set { SetValue(DefaultHeighttProperty, value); }
        }

        /// <summary>
        /// Property callbacks that ran before attaching were skipped by the null check in
        /// UpdateWidth and UpdateHeight, so this call applies their values.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            UpdateSize();
        }

        #region Unload

        protected override void OnDetaching()
        {
            base.OnDetaching();
        }

        #endregion

        private void UpdateSize()
        {
            UpdateWidth();
            UpdateHeight();
        }

        /// <summary>
        /// Example: Width NaN and DefaultWidth 200 set 200; setting Width to 300 then sets 300;
        /// setting Width back to NaN restores 200.
        /// </summary>
        private void UpdateWidth()
        {
            if (AssociatedObject == null)
            {
                return;
            }

            if (double.IsNaN(Width))
            {
                AssociatedObject.Width = DefaultWidth;
            }
            else
            {
                AssociatedObject.Width = Width;
            }
        }

        /// <summary>
        /// Same rule as UpdateWidth, applied to Height and DefaultHeight.
        /// </summary>
        private void UpdateHeight()
        {
            if (AssociatedObject == null)
            {
                return;
            }

            if (double.IsNaN(Height))
            {
                AssociatedObject.Height = DefaultHeight;
            }
            else
            {
                AssociatedObject.Height = Height;
            }
        }
    }
}
