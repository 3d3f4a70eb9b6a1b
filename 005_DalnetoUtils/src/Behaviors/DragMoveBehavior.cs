namespace Dalneto.Utils.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interactivity;
    using System.Windows.Media.Animation;

    /// <summary>
    /// The drag move behavior.
    /// </summary>
    public class DragMoveBehavior : Behavior<Canvas>
    {
        /// <summary>
        /// The is enable property.
        /// </summary>
        public static readonly DependencyProperty IsEnableProperty = DependencyProperty.Register("IsEnable", typeof(bool), typeof(DragMoveBehavior), new UIPropertyMetadata(true));

        /// <summary>
        /// The target property.
        /// </summary>
        public static readonly DependencyProperty TargetProperty =
            DependencyProperty.Register("Target", typeof(FrameworkElement), typeof(DragMoveBehavior), new UIPropertyMetadata(null, OnTragetPropertyChanged));

        /// <summary>
        /// The over left command property.
        /// </summary>
        public static readonly DependencyProperty OverLeftCommandProperty =
            DependencyProperty.Register("OverLeftCommand", typeof(ICommand), typeof(DragMoveBehavior), new UIPropertyMetadata());

        /// <summary>
        /// The over top command property.
        /// </summary>
        public static readonly DependencyProperty OverTopCommandProperty =
            DependencyProperty.Register("OverTopCommand", typeof(ICommand), typeof(DragMoveBehavior), new UIPropertyMetadata());

        /// <summary>
        /// The over right command property.
        /// </summary>
        public static readonly DependencyProperty OverRightCommandProperty =
            DependencyProperty.Register("OverRightCommand", typeof(ICommand), typeof(DragMoveBehavior), new UIPropertyMetadata());

        /// <summary>
        /// The over bottom command property.
        /// </summary>
        public static readonly DependencyProperty OverBottomCommandProperty =
            DependencyProperty.Register("OverBottomCommand", typeof(ICommand), typeof(DragMoveBehavior), new UIPropertyMetadata());

        /// <summary>
        /// The over command threshold property.
        /// </summary>
        public static readonly DependencyProperty OverCommandThresholdProperty =
            DependencyProperty.Register("OverCommandThreshold", typeof(double), typeof(DragMoveBehavior), new UIPropertyMetadata(0.0));

        /// <summary>
        /// Null means no mouse drag is in progress; OnMouseMove ignores moves while it is null, and
        /// DetachMouseEvent resets it.
        /// </summary>
        private Point? _oldMousePoint;
        /// <summary>
        /// One storyboard is reused for every snap-back, so CleaerStoryboard must stop it and clear
        /// its children before new animations are added.
        /// </summary>
        private Storyboard _positionResetstoryboard = new Storyboard();
        /// <summary>
        /// Position the touch drag measures from. It is set on the first TouchMove rather than on
        /// TouchDown, and it is updated to the latest sample on each move while the drag lasts.
        /// </summary>
        private TouchPoint _firstTouchPoint;
        /// <summary>
        /// Id of the touch device that began the drag. Null means no touch drag is in progress.
        /// </summary>
        private int? _firstTouchDeviceId;

        /// <summary>
        /// Gets or sets a value indicating whether is enable.
        /// </summary>
        public bool IsEnable
        {
            get { return (bool)GetValue(IsEnableProperty); }
            set { SetValue(IsEnableProperty, value); }
        }

        /// <summary>
        /// Gets or sets the target.
        /// </summary>
        [CustomPropertyValueEditor(CustomPropertyValueEditor.ElementBinding)]
        public FrameworkElement Target
        {
            get { return (FrameworkElement)GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }

        /// <summary>
        /// Gets or sets the over left command.
        /// </summary>
        public ICommand OverLeftCommand
        {
            get { return (ICommand)GetValue(OverLeftCommandProperty); }
            set { SetValue(OverLeftCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the over top command.
        /// </summary>
        public ICommand OverTopCommand
        {
            get { return (ICommand)GetValue(OverTopCommandProperty); }
            set { SetValue(OverTopCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the over right command.
        /// </summary>
        public ICommand OverRightCommand
        {
            get { return (ICommand)GetValue(OverRightCommandProperty); }
            set { SetValue(OverRightCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the over bottom command.
        /// </summary>
        public ICommand OverBottomCommand
        {
            get { return (ICommand)GetValue(OverBottomCommandProperty); }
            set { SetValue(OverBottomCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the over command threshold.
        /// </summary>
        public double OverCommandThreshold
        {
            get { return (double)GetValue(OverCommandThresholdProperty); }
            set { SetValue(OverCommandThresholdProperty, value); }
        }

        /// <summary>
        /// The on attached.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.PreviewMouseLeftButtonDown += this.OnPreviewMouseLeftButtonDown;
            this.AssociatedObject.PreviewTouchDown += this.OnPreviewTouchDown;

            this.AssociatedObject.SizeChanged += this.OnSizeChanged;
        }

        /// <summary>
        /// The on detaching.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();

            this.AssociatedObject.PreviewMouseLeftButtonDown -= this.OnPreviewMouseLeftButtonDown;
            this.AssociatedObject.PreviewTouchDown -= this.OnPreviewTouchDown;
            this.AssociatedObject.SizeChanged -= this.OnSizeChanged;
        }

        /// <summary>
        /// The on preview mouse left button down.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnPreviewMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            // Dragging is refused unless the Target is larger than the canvas in at least one
            // dimension with an explicit size. The press is left unhandled so other handlers still
            // receive it.
            if (!this.CanMove())
            {
                e.Handled = false;
                return;
            }

            this.AttachMouseEvent(sender);
        }

        #region MouseEvent

        /// <summary>
        /// The on mouse move.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!this._oldMousePoint.HasValue)
            {
                return;
            }

            // The offset is applied as a delta from the previous sample, so the Target keeps its
            // distance from the pointer. For example, a move from (10,10) to (15,8) shifts Left by
            // +5 and Top by -2.
            var currentMousePos = Mouse.GetPosition(this.AssociatedObject);
            Canvas.SetLeft(this.Target, Canvas.GetLeft(this.Target) + (currentMousePos.X - this._oldMousePoint.Value.X));
            Canvas.SetTop(this.Target, Canvas.GetTop(this.Target) + (currentMousePos.Y - this._oldMousePoint.Value.Y));
            this._oldMousePoint = currentMousePos;

            // Once an over-edge command runs, the drag ends at once without a snap-back, because
            // Arrange only runs on button up.
            var isExcuteCommand = this.InvokeOverCommand();
            if (isExcuteCommand)
            {
                this.DetachMouseEvent(sender);
            }
        }

        /// <summary>
        /// The on preview mouse left button up.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnPreviewMouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            // Mouse handlers are detached before Arrange runs, so pointer moves cannot fight the
            // snap-back animation.
            this.DetachMouseEvent(sender);

            this.Arrange();
        }

        /// <summary>
        /// The attach mouse event.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        private void AttachMouseEvent(object sender)
        {
            // The starting point is taken before capture so that the first move produces a delta
            // relative to the press position.
            this._oldMousePoint = Mouse.GetPosition(this.AssociatedObject);
            this.AssociatedObject.MouseMove += this.OnMouseMove;
            this.AssociatedObject.PreviewMouseLeftButtonUp += this.OnPreviewMouseLeftButtonUp;
            (sender as UIElement).CaptureMouse();
        }

        /// <summary>
        /// The detach mouse event.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        private void DetachMouseEvent(object sender)
        {
            (sender as UIElement).ReleaseMouseCapture();
            this.AssociatedObject.MouseMove -= this.OnMouseMove;
            this.AssociatedObject.PreviewMouseLeftButtonUp -= this.OnPreviewMouseLeftButtonUp;
            this._oldMousePoint = null;
        }

        #endregion

        #region TouchEvent

        /// <summary>
        /// The on preview touch down.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnPreviewTouchDown(object sender, TouchEventArgs e)
        {
            if (!this.CanMove())
            {
                e.Handled = false;
                return;
            }

            this.AttachTouchEvent(sender, e);
        }

        /// <summary>
        /// The on touch move.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnTouchMove(object sender, TouchEventArgs e)
        {
            // Only moves from the device that started the drag get past this check. Moves before
            // any drag has started are ignored.
            if (!this._firstTouchDeviceId.HasValue || e.TouchDevice.Id != this._firstTouchDeviceId)
            {
                return;
            }

            if (this._firstTouchPoint == null)
            {
                // Each move is measured against the previous sample, starting from this point, so
                // the offset added to Left and Top is a delta.
                this._firstTouchPoint = e.TouchDevice.GetTouchPoint(this.AssociatedObject);
            }

            var point = e.GetTouchPoint(this.AssociatedObject);
            Canvas.SetLeft(this.Target, Canvas.GetLeft(this.Target) + (point.Position.X - this._firstTouchPoint.Position.X));
            Canvas.SetTop(this.Target, Canvas.GetTop(this.Target) + (point.Position.Y - this._firstTouchPoint.Position.Y));
            this._firstTouchPoint = point;

            var isExcuteCommand = this.InvokeOverCommand();
            if (isExcuteCommand)
            {
                // Ending the drag after an over-edge command also clears the device id, so any
                // later moves are ignored.
                this.DetachTouchEvent(sender, e);
            }
        }

        /// <summary>
        /// The on preview touch up.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnPreviewTouchUp(object sender, TouchEventArgs e)
        {
            this.DetachTouchEvent(sender, e);
            this.Arrange();
        }

        /// <summary>
        /// The attach touch event.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void AttachTouchEvent(object sender, TouchEventArgs e)
        {
            // The device id is recorded before capture and before the move handlers are attached,
            // because OnTouchMove filters on it.
            this._firstTouchDeviceId = e.TouchDevice.Id;
            (sender as FrameworkElement).CaptureTouch(e.TouchDevice);
            this.AssociatedObject.TouchMove += this.OnTouchMove;
            this.AssociatedObject.PreviewTouchUp += this.OnPreviewTouchUp;
        }

        /// <summary>
        /// The detach touch event.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void DetachTouchEvent(object sender, TouchEventArgs e)
        {
            (sender as FrameworkElement).ReleaseTouchCapture(e.TouchDevice);
            this.AssociatedObject.TouchMove -= this.OnTouchMove;
            this.AssociatedObject.PreviewTouchUp -= this.OnPreviewTouchUp;
            // Both touch fields are cleared so the next TouchDown starts fresh, with a new anchor
            // point.
            this._firstTouchPoint = null;
            this._firstTouchDeviceId = null;
        }

        #endregion

        #region Util

        /// <summary>
        /// The can move.
        /// </summary>
        /// <returns>
        /// </returns>
        private bool CanMove()
        {
            // Width or Height NaN means automatic sizing, which counts as fitting. Movement is
            // allowed only when some explicit dimension exceeds the canvas size.
            if (!this.IsEnable || this.Target == null || ((this.Target.Width.Equals(double.NaN) || this.Target.Width <= this.AssociatedObject.ActualWidth) && 
                (this.Target.Height.Equals(double.NaN) || this.Target.Height <= this.AssociatedObject.ActualHeight)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The invoke over command.
        /// </summary>
        private bool InvokeOverCommand()
        {
            if (!this.IsEnable)
            {
                return false;
            }

            var targetX = Canvas.GetLeft(this.Target);
            var targetY = Canvas.GetTop(this.Target);
            var isInvoked = false;

            // The threshold is a fraction of the canvas size. For example, with a threshold of 0.2
            // and a width of 1000, OverRightCommand fires once Left exceeds 200. At the default
            // threshold of 0, any positive Left fires it.
            if (this.OverRightCommand != null && this.OverRightCommand.CanExecute(null) && targetX > this.AssociatedObject.ActualWidth * this.OverCommandThreshold)
            {
                this.OverRightCommand.Execute(null);
                isInvoked = true;
            }

            // All four edges are checked independently, so a single move can execute more than one
            // command.
            if (this.OverBottomCommand != null && this.OverBottomCommand.CanExecute(null) && targetY > this.AssociatedObject.ActualHeight * this.OverCommandThreshold)
            {
                this.OverBottomCommand.Execute(null);
                isInvoked = true;
            }

            // This measures the gap between the Target's right edge and the canvas's right edge. A
            // NaN Width makes the comparison false, so the command never fires.
            if (this.OverLeftCommand != null && this.OverLeftCommand.CanExecute(null) && this.AssociatedObject.ActualWidth - (targetX + this.Target.Width) > this.AssociatedObject.ActualWidth * this.OverCommandThreshold)
            {
                this.OverLeftCommand.Execute(null);
                isInvoked = true;
            }

            // This measures the gap below the Target's bottom edge, in the same way the left check
            // measures the right-side gap.
            if (this.OverTopCommand != null && this.OverTopCommand.CanExecute(null) && this.AssociatedObject.ActualHeight - (targetY + this.Target.Height) > this.AssociatedObject.ActualHeight * this.OverCommandThreshold)
            {
                this.OverTopCommand.Execute(null);
                isInvoked = true;
            }

            return isInvoked;
        }

        /// <summary>
        /// 캔버스 영역벗어나면 다시 원위 치로
        /// </summary>
        private void Arrange()
        {
            if (!this.IsEnable)
            {
                return;
            }

            // Any animation still running is stopped and removed first; otherwise its held value
            // would override the Left and Top read below.
            this.CleaerStoryboard();
            // A null result means the axis is already acceptable and is not animated.
            var goLeft = this.GetMovePosition(Canvas.GetLeft(this.Target), this.Target.Width, this.AssociatedObject.ActualWidth);
            if (goLeft != null)
            {
                this._positionResetstoryboard.Children.Add(this.GetAnimation(new PropertyPath("(Canvas.Left)"), goLeft ?? 0));
            }

            var goTop = this.GetMovePosition(Canvas.GetTop(this.Target), this.Target.Height, this.AssociatedObject.ActualHeight);
            if (goTop != null)
            {
                this._positionResetstoryboard.Children.Add(this.GetAnimation(new PropertyPath("(Canvas.Top)"), goTop ?? 0));
            }

            if (this._positionResetstoryboard.Children.Count > 0)
            {
                // With FillBehavior.HoldEnd the animated value is held when the storyboard ends,
                // so OnStoryboardCompleted can write the final position back before removing it.
                this._positionResetstoryboard.FillBehavior = FillBehavior.HoldEnd;
                this._positionResetstoryboard.RepeatBehavior = new RepeatBehavior(1);
                this._positionResetstoryboard.AutoReverse = false;
                // Removing the handler before adding it keeps exactly one Completed handler, even
                // though this storyboard is reused.
                this._positionResetstoryboard.Completed -= this.OnStoryboardCompleted;
                this._positionResetstoryboard.Completed += this.OnStoryboardCompleted;
                // Begin takes the Target as its containing object, and Remove in CleaerStoryboard
                // and OnStoryboardCompleted must use the same object.
                this._positionResetstoryboard.Begin(this.Target);
            }
        }

        /// <summary>
        /// 애니매이션을 감
        /// </summary>
        /// <param name="property"></param>
        /// <param name="to"></param>
        private DoubleAnimation GetAnimation(PropertyPath property, double to)
        {
            // Snap-back lasts 300 ms. BackEase with an amplitude of 0.6 overshoots slightly before
            // settling, which gives the spring effect.
            var dbAnim = new DoubleAnimation(to, new Duration(new TimeSpan(0, 0, 0, 0, 300)));
            dbAnim.EasingFunction = new BackEase { EasingMode = EasingMode.EaseOut, Amplitude = 0.6 };
            dbAnim.RepeatBehavior = new RepeatBehavior(1);
            dbAnim.AutoReverse = false;

            Storyboard.SetTargetProperty(dbAnim, property);

            return dbAnim;
        }

        /// <summary>
        /// 스토리보드 끝난후에 좌표 셋팅 (캔버스 이동시 이벤트 쓸려면좌표 셋팅 필요함)
        /// </summary>
        private void OnStoryboardCompleted(object sender, EventArgs e)
        {
            // Reading before Remove and writing the value back keeps Left and Top as locally set
            // values for the next drag and delta calculation.
            var left = Canvas.GetLeft(this.Target);
            var top = Canvas.GetTop(this.Target);
            this._positionResetstoryboard.Remove(this.Target);
            Canvas.SetLeft(this.Target, left);
            Canvas.SetTop(this.Target, top);
        }

        /// <summary>
        /// 스토리보드 초기화
        /// </summary>
        private void CleaerStoryboard()
        {
            if (this._positionResetstoryboard == null)
            {
                return;
            }

            this._positionResetstoryboard.Stop();
            if (this.Target != null)
            {
                this._positionResetstoryboard.Remove(this.Target);
            }

            this._positionResetstoryboard.Children.Clear();
        }

        /// <summary>
        /// The on traget property changed.
        /// </summary>
        /// <param name="d">
        /// The d.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void OnTragetPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var oldTarget = e.OldValue as FrameworkElement;
            if (oldTarget != null)
            {
                // The handler moves from the old Target to the new one, so resizing a replaced
                // Target no longer repositions anything.
                oldTarget.SizeChanged -= ((DragMoveBehavior) d).OnSizeChanged;
            }

            var newTarget = e.NewValue as FrameworkElement;
            if (newTarget != null)
            {
                newTarget.SizeChanged += ((DragMoveBehavior) d).OnSizeChanged;
            }
        }

        /// <summary>
        /// The on size changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // This handler is shared by the canvas and the Target, so a size change on either one
            // re-clamps the Target immediately, without animation.
            if (!this.IsEnable || this.AssociatedObject == null || this.Target == null)
            {
                return;
            }

            var goLeft = this.GetMovePosition(Canvas.GetLeft(this.Target), this.Target.Width, this.AssociatedObject.ActualWidth);
            if (goLeft != null)
            {
                Canvas.SetLeft(this.Target, goLeft ?? 0);
            }

            var goTop = this.GetMovePosition(Canvas.GetTop(this.Target), this.Target.Height, this.AssociatedObject.ActualHeight);
            if (goTop != null)
            {
                Canvas.SetTop(this.Target, goTop ?? 0);
            }
        }

        /// <summary>
        /// The get move position.
        /// </summary>
        /// <param name="pos">
        /// The pos.
        /// </param>
        /// <param name="targetSize">
        /// The target size.
        /// </param>
        /// <param name="canvasSize">
        /// The canvas size.
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        private double? GetMovePosition(double pos, double targetSize, double canvasSize)
        {
            // A NaN size places the Target at 0 on that axis.
            if (double.IsNaN(targetSize))
            {
                return 0;
            }

            // A Target that fits is centred. For example, a canvas of 800 with a target of 600
            // gives 100.
            if (targetSize <= canvasSize)
            {
                return (canvasSize - targetSize) / 2;
            }

            // If the far edge of an oversized Target has been dragged inside the canvas, it is
            // aligned to that edge. For example, a canvas of 800, a target of 1000 and a position
            // of -300 gives -200.
            if (pos < 0.0 && ((pos + targetSize) < canvasSize))
            {
                return canvasSize - targetSize;
            }

            // If the near edge of an oversized Target has been dragged inside the canvas, it is
            // aligned to 0.
            if (pos > 0.0)
            {
                return 0;
            }

            // The Target already covers the whole canvas on this axis, so it is left where it is.
            return null;
        }

        #endregion
    }
}
