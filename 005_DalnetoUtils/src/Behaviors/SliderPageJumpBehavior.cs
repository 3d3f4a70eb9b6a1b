/*
 * Turns presses and drags on an element into slider values by mapping the pointer's X across the
 * element's width onto Slider's Minimum–Maximum range. A left press captures the mouse so the
 * release is still seen off the element, and the release sets the value. When MousePosition holds
 * a value, MouseMove is also hooked. Each move then writes the hovered value into MousePosition
 * and, while the button is held, into Slider.Value. IsDirectionReversed measures from the right
 * edge instead of the left.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Dalneto.Utils.Behaviors
{
    public class SliderPageJumpBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty SliderProperty =
            DependencyProperty.Register("Slider", typeof(Slider), typeof(SliderPageJumpBehavior));

        public static readonly DependencyProperty IsDirectionReversedProperty =
            DependencyProperty.Register("IsDirectionReversed", typeof(bool), typeof(SliderPageJumpBehavior));

        /// <summary>
        /// On release, if this already holds a value, the result goes here instead of into
        /// Slider.Value; while it is null, the slider itself is set.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(Nullable<Double>), typeof(SliderPageJumpBehavior));

        /// <summary>
        /// Two-way by default, so a bound source receives the hover value. Through
        /// OnMousePositionPropertyChanged, a non-null value turns MouseMove tracking on and null
        /// turns it off.
        /// </summary>
        public static readonly DependencyProperty MousePositionProperty =
            DependencyProperty.Register("MousePosition", typeof(Nullable<Double>), typeof(SliderPageJumpBehavior),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                new PropertyChangedCallback(OnMousePositionPropertyChanged)));

        public SliderPageJumpBehavior()
        {

        }

        [CustomPropertyValueEditor(CustomPropertyValueEditor.ElementBinding)]
        public Slider Slider
        {
            get { return (Slider)GetValue(SliderProperty); }
            set { SetValue(SliderProperty, value); }
        }

        public bool IsDirectionReversed
        {
            get { return (bool)GetValue(IsDirectionReversedProperty); }
            set { SetValue(IsDirectionReversedProperty, value); }
        }

        public Nullable<Double> Value
        {
            get { return (Nullable<Double>)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public Nullable<Double> MousePosition
        {
            get { return (Nullable<Double>)GetValue(MousePositionProperty); }
            set { SetValue(MousePositionProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;

            AttachMousePositionEvent();
        }

        /// <summary>
        /// Removing before adding keeps at most one subscription. This matters because the method
        /// runs on every MousePosition change, including those OnMouseMove makes itself. Before
        /// attach it does nothing, and OnAttached calls it again.
        /// </summary>
        private void AttachMousePositionEvent()
        {
            if (this.AssociatedObject == null) return;

            this.AssociatedObject.MouseMove -= this.OnMouseMove;
            if (this.MousePosition.HasValue)
            {
                this.AssociatedObject.MouseMove += this.OnMouseMove;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            this.AssociatedObject.PreviewMouseLeftButtonDown -= OnMouseLeftButtonDown;
            this.AssociatedObject.MouseMove -= this.OnMouseMove;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The release handler is hooked on each press and unhooks itself. Capture routes the
            // release here even if the pointer has left the element.
            this.AssociatedObject.PreviewMouseLeftButtonUp += this.OnMouseLeftButtonUp;
            ((UIElement)sender).CaptureMouse();
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ((UIElement)sender).ReleaseMouseCapture();
            this.AssociatedObject.PreviewMouseLeftButtonUp -= OnMouseLeftButtonUp;

            var newValue = this.GetSliderValue(e);
            // Null when there is no Slider or no associated element, and then nothing is set.
            if (!newValue.HasValue) return;

            if (this.Value.HasValue)
            {
                this.Value = newValue ?? this.GetSliderMinimum();
            }
            else if (this.Slider != null)
            {
                this.Slider.Value = newValue ?? this.GetSliderMinimum();
            }
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            var newValue = this.GetSliderValue(e);
            if (!newValue.HasValue) return;

            this.MousePosition = newValue ?? this.GetSliderMinimum();
            // GetSliderValue returned a value, so Slider is non-null here; holding the button
            // while moving moves the slider live.
            if (e.LeftButton == MouseButtonState.Released) return;

            this.Slider.Value = newValue ?? this.GetSliderMinimum();
        }

        /// <summary>
        /// Clamps the pointer's X to [0, ActualWidth] and maps it linearly onto the slider range.
        /// With Minimum 0, Maximum 100 and width 200, X 50 gives 100*50/200+0 = 25. Reversed, the
        /// position becomes 150 and the value 75. An X of -20 clamps to 0 and gives the minimum.
        /// </summary>
        private Nullable<Double> GetSliderValue(MouseEventArgs e)
        {
            var slider = this.Slider;
            if (this.AssociatedObject == null || slider == null)
            {
                return null;
            }

            var sliderRange = slider.Maximum - slider.Minimum;
            var position = e.GetPosition(this.AssociatedObject).X;

            if (this.IsDirectionReversed)
            {
                position = (this.AssociatedObject.ActualWidth - position);
            }

            position = Math.Max(position, 0);
            position = Math.Min(position, this.AssociatedObject.ActualWidth);

            return (sliderRange * position / this.AssociatedObject.ActualWidth) + slider.Minimum;
        }

        private Double GetSliderMinimum()
        {
            if (this.Slider == null) return 0;

            return this.Slider.Minimum;
        }

        private static void OnMousePositionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var that = (SliderPageJumpBehavior)d;
            that.AttachMousePositionEvent();
        }
    }
}
