/*
 * Makes an element follow the mouse over another element, TrackArea, by rewriting the element's
 * Margin. On each MouseMove over TrackArea, the pointer position relative to TrackArea plus
 * OffsetX or OffsetY becomes the left and/or top margin. That margin is clamped to the optional
 * MinX/MaxX and MinY/MaxY bounds, and only X is tracked by default. The handler is hooked in
 * OnAttached and whenever TrackArea changes. It is unhooked from the old area on a change and in
 * OnDetaching. How the element moves therefore depends on how its container lays out margins.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Dalneto.Utils.Behaviors
{
    public class MouseTrackBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// A change moves the MouseMove subscription from the old element to the new one through
        /// OnTrackAreaPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty TrackAreaProperty =
            DependencyProperty.Register("TrackArea", typeof(UIElement), typeof(MouseTrackBehavior),
            new PropertyMetadata(null, new PropertyChangedCallback(OnTrackAreaPropertyChanged)));

        public static readonly DependencyProperty IsTrackXProperty =
            DependencyProperty.Register("IsTrackX", typeof(Boolean), typeof(MouseTrackBehavior),
            new PropertyMetadata(true));

        public static readonly DependencyProperty IsTrackYProperty =
            DependencyProperty.Register("IsTrackY", typeof(Boolean), typeof(MouseTrackBehavior),
            new PropertyMetadata(false));

        public static readonly DependencyProperty OffsetXProperty =
            DependencyProperty.Register("OffsetX", typeof(Double), typeof(MouseTrackBehavior),
            new PropertyMetadata(0.0));

        public static readonly DependencyProperty OffsetYProperty =
            DependencyProperty.Register("OffsetY", typeof(Double), typeof(MouseTrackBehavior),
            new PropertyMetadata(0.0));

        /// <summary>
        /// NaN, the default for all four bounds, means that side has no bound.
        /// </summary>
        public static readonly DependencyProperty MinXProperty =
            DependencyProperty.Register("MinX", typeof(Double), typeof(MouseTrackBehavior),
            new PropertyMetadata(Double.NaN));

        public static readonly DependencyProperty MaxXProperty =
            DependencyProperty.Register("MaxX", typeof(Double), typeof(MouseTrackBehavior),
            new PropertyMetadata(Double.NaN));

        public static readonly DependencyProperty MinYProperty =
            DependencyProperty.Register("MinY", typeof(Double), typeof(MouseTrackBehavior),
            new PropertyMetadata(Double.NaN));

        public static readonly DependencyProperty MaxYProperty =
            DependencyProperty.Register("MaxY", typeof(Double), typeof(MouseTrackBehavior),
                new PropertyMetadata(Double.NaN));

        public MouseTrackBehavior()
        {
        }

        [CustomPropertyValueEditor(CustomPropertyValueEditor.ElementBinding)]
        public UIElement TrackArea
        {
            get { return (UIElement)GetValue(TrackAreaProperty); }
            set { SetValue(TrackAreaProperty, value); }
        }

        public Boolean IsTrackX
        {
            get { return (Boolean)GetValue(IsTrackXProperty); }
            set { SetValue(IsTrackXProperty, value); }
        }

        public Boolean IsTrackY
        {
            get { return (Boolean)GetValue(IsTrackYProperty); }
            set { SetValue(IsTrackYProperty, value); }
        }

        public Double OffsetX
        {
            get { return (Double)GetValue(OffsetXProperty); }
            set { SetValue(OffsetXProperty, value); }
        }

        public Double OffsetY
        {
            get { return (Double)GetValue(OffsetYProperty); }
            set { SetValue(OffsetYProperty, value); }
        }

        public Double MinX
        {
            get { return (Double)GetValue(MinXProperty); }
            set { this.SetValue(MinXProperty, value); }
        }

        public Double MaxX
        {
            get { return (Double)GetValue(MaxXProperty); }
            set { SetValue(MaxXProperty, value); }
        }

        public Double MinY
        {
            get { return (Double)GetValue(MinYProperty); }
            set { SetValue(MinYProperty, value); }
        }

        public Double MaxY
        {
            get { return (Double)GetValue(MaxYProperty); }
            set { SetValue(MaxYProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            if (TrackArea != null) TrackArea.MouseMove += OnMouseMove;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            if (TrackArea != null) TrackArea.MouseMove -= OnMouseMove;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (this.AssociatedObject == null && this.TrackArea != null) return;

            // The position is relative to TrackArea and is used directly as a margin value.
            var mousePosition = e.GetPosition(TrackArea);
            // Thickness is a value type, so this is a copy and edits take effect only when
            // assigned back at the end. The right and bottom margins, and any untracked axis, keep
            // their current values.
            var margin = AssociatedObject.Margin;

            if (this.IsTrackX)
            {
                margin.Left = OffsetX + mousePosition.X;

                // MinX is applied before MaxX, so if MinX exceeds MaxX the result is MaxX. With
                // OffsetX -10, a pointer at X 5 gives -5, which MinX 0 raises to 0. A pointer at X
                // 400 gives 390, which MaxX 300 lowers to 300.
                if (!Double.IsNaN(this.MinX))
                {
                    margin.Left = Math.Max(margin.Left, this.MinX);
                }
                if (!Double.IsNaN(this.MaxX))
                {
                    margin.Left = Math.Min(margin.Left, this.MaxX);
                }
            }
            if (this.IsTrackY)
            {
                margin.Top = OffsetY + mousePosition.Y;

                if (!Double.IsNaN(this.MinY))
                {
                    margin.Top = Math.Max(margin.Top, this.MinY);
                }
                if (!Double.IsNaN(this.MaxY))
                {
                    margin.Top = Math.Min(margin.Top, this.MaxY);
                }
            }

            this.AssociatedObject.Margin = margin;
        }

        /// <summary>
        /// Detaches the handler from the previous element and attaches it to the new one; setting
        /// TrackArea to null only detaches.
        /// </summary>
        private static void OnTrackAreaPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var that = (MouseTrackBehavior)d;
            if (e.OldValue != null) ((UIElement)e.OldValue).MouseMove -= that.OnMouseMove;
            if (e.NewValue != null) ((UIElement)e.NewValue).MouseMove += that.OnMouseMove;
        }
    }
}
