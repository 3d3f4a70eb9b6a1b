namespace Dalneto.Utils.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interactivity;

    /// <summary>
    /// Makes a slider jump to the mouse-click point in addition to regular thumb dragging.
    /// This behavior also provides a proxy for slider's Value and IsDirectionReversed only when a reference to slider is provided.
    /// </summary>
    public class SliderJumpBehavior : Behavior<FrameworkElement>
    {
        #region Properties

        /// <summary>
        /// Identifies the <see cref="Slider"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SliderProperty =
            DependencyProperty.Register("Slider", typeof(Slider), typeof(SliderJumpBehavior), new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="IsDirectionReversed"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsDirectionReversedProperty =
            DependencyProperty.Register("IsDirectionReversed", typeof(bool), typeof(SliderJumpBehavior), new PropertyMetadata(false));

        /// <summary>
        /// Identifies the <see cref="Value"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double?), typeof(SliderJumpBehavior), new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="MousePosition"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MousePositionProperty =
            DependencyProperty.Register("MousePosition", typeof(double?), typeof(SliderJumpBehavior), new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnMousePositionPropertyChanged));
        #endregion

        //---------------------------------------------------------------------
        // Class Public Properties
        //---------------------------------------------------------------------

        #region Class Public Properties
        /// <summary>
        /// Gets or sets the slider that this behavior is attached to.
        /// </summary>
        [CustomPropertyValueEditor(CustomPropertyValueEditor.Element)]
        public Slider Slider
        {
            get { return (Slider)this.GetValue(SliderProperty); }
            set { this.SetValue(SliderProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the mouse position is measured from the right edge.
        /// </summary>
        public bool IsDirectionReversed
        {
            get { return (bool)this.GetValue(IsDirectionReversedProperty); }
            set { this.SetValue(IsDirectionReversedProperty, value); }
        }

        /// <summary>
        /// Gets or sets value property
        /// </summary>
        public double? Value
        {
            get { return (double?)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets mouse position property
        /// </summary>
        public double? MousePosition
        {
            get { return (double?)this.GetValue(MousePositionProperty); }
            set { this.SetValue(MousePositionProperty, value); }
        }
        #endregion

        //---------------------------------------------------------------------
        // Class Protected Methods
        //---------------------------------------------------------------------

        #region Class Protected Methods
        /// <summary>
        /// Subscribes to the mouse events of the associated element.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.PreviewMouseLeftButtonDown += this.OnMouseLeftButtonDown;
            this.AttachMousePositionEvent();
        }

        /// <summary>
        /// The MouseMove handler is removed first so a repeated call never subscribes it twice. It
        /// is attached only while MousePosition has a value, so a null binding turns tracking off.
        /// </summary>
        private void AttachMousePositionEvent()
        {
            if (this.AssociatedObject == null)
            {
                return;
            }

            this.AssociatedObject.MouseMove -= this.OnMouseMove;
            if (this.MousePosition.HasValue)
            {
                this.AssociatedObject.MouseMove += this.OnMouseMove;
            }
        }

        /// <summary>
        /// Unsubscribes from the mouse events of the associated element.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();

            this.AssociatedObject.PreviewMouseLeftButtonDown -= this.OnMouseLeftButtonDown;
            this.AssociatedObject.MouseMove -= this.OnMouseMove;
        }
        #endregion

        //---------------------------------------------------------------------
        // Class Private Methods
        //---------------------------------------------------------------------

        #region Class Private Methods
        /// <summary>
        /// Captures the mouse and waits for the button to be released.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The release handler is added only after a press. Capturing the mouse makes sure the
            // release still reaches the element when it happens outside its bounds.
            this.AssociatedObject.PreviewMouseLeftButtonUp += this.OnMouseLeftButtonUp;
            ((UIElement)sender).CaptureMouse();
        }

        /// <summary>
        /// Releases the mouse and moves the slider value to the release point.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ((UIElement)sender).ReleaseMouseCapture();
            // The handler is removed right away, so each press gives exactly one jump.
            this.AssociatedObject.PreviewMouseLeftButtonUp -= this.OnMouseLeftButtonUp;

            double? sliderValue = this.GetSliderValue(e);
            if (sliderValue == null)
            {
                return;
            }

            // When Value has a value, only Value is written and the proxy's binding carries it on.
            // Otherwise the slider is set directly, and that needs Slider.
            if (this.Value != null)
            {
                this.Value = sliderValue ?? this.GetSliderMinimum();
            }
            else if (this.Slider != null)
            {
                this.Slider.Value = sliderValue ?? this.GetSliderMinimum();
            }
        }

        /// <summary>
        /// Updates the mouse position as a slider value.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            double? sliderValue = this.GetSliderValue(e);
            if (sliderValue == null)
            {
                return;
            }

            this.MousePosition = sliderValue ?? this.GetSliderMinimum();
        }

        /// <summary>
        /// Converts the mouse position into a slider value.
        /// </summary>
        private double? GetSliderValue(MouseEventArgs e)
        {
            if (this.AssociatedObject == null || this.Slider == null)
            {
                return null;
            }

            // Maps the horizontal position linearly onto the slider range. Example: Minimum 0,
            // Maximum 100, width 200, X 50 gives 25.
            double totalRange = this.Slider.Maximum - this.Slider.Minimum;
            double mouseDistance = e.GetPosition(this.AssociatedObject).X;

            if (this.IsDirectionReversed)
            {
                // In reversed mode the distance is measured from the right edge instead.
                mouseDistance = this.AssociatedObject.ActualWidth - mouseDistance;
            }

            // Clamped to the element width, so a release outside the element gives Minimum or
            // Maximum.
            mouseDistance = Math.Max(mouseDistance, 0D);
            mouseDistance = Math.Min(mouseDistance, this.AssociatedObject.ActualWidth);

            // A width of zero divides by zero, which gives NaN or infinity instead of a usable
            // value.
            double value = (totalRange * mouseDistance) / this.AssociatedObject.ActualWidth + this.Slider.Minimum;
            return value;
        }

        private double GetSliderMinimum()
        {
            if (this.Slider == null)
            {
                return 0D;
            }

            return this.Slider.Minimum;
        }

        /// <summary>
        /// Changing MousePosition between null and a value switches mouse tracking on or off.
        /// </summary>
        private static void OnMousePositionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (SliderJumpBehavior)d;
            behavior.AttachMousePositionEvent();
        }
        #endregion
    }
}
