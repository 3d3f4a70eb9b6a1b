/*
 * Turns left-button presses, drags and wheel turns on an element into page commands, panning
 * offsets and text selection for a page viewer. A press captures the mouse, records start points
 * and starts a long-press timer. Each following move either pans by writing MoveX and MoveY, or
 * selects by sending start and end points to SelectCommand; which one depends on whether the
 * content can pan, Ctrl, the press duration and IsSelectableCommand. On release, DoneMoving turns
 * a pan past a threshold into a left, right, up or down page command or a reset, while a plain
 * click goes to HitTestCommand and otherwise turns the page according to which half was clicked.
 * The handlers share _enableClickAction, _isMoving, _isSelected, the start points and the press
 * times.
 */
using GarbeLia.Core.Viewer.Models;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace GarbeLia.Core.Viewer.Behaviors
{
    /// <summary>
    /// Attached to the content element that moves (AssociatedObject); MouseArea and DisplayArea let
    /// input and size bounds come from other elements.
    /// </summary>
    public class SpreadPageBehavior : Behavior<FrameworkElement>
    {
        #region For Page Moving

        /// <summary>
        /// Viewport the content is panned inside. Its size minus the content size gives the lower
        /// pan bound. When it is null, the content element stands in for size and position checks,
        /// and pans get no lower clamp.
        /// </summary>
        public static readonly DependencyProperty DisplayAreaProperty =
            DependencyProperty.Register("DisplayArea", typeof(FrameworkElement), typeof(SpreadPageBehavior), new UIPropertyMetadata());
        [Category("Page"), CustomPropertyValueEditor(CustomPropertyValueEditor.ElementBinding)]
        public FrameworkElement DisplayArea
        {
            get { return (FrameworkElement)GetValue(DisplayAreaProperty); }
            set { SetValue(DisplayAreaProperty, value); }
        }

        /// <summary>
        /// Element that receives input; changing it moves the four default handlers from the old
        /// element to the new one through the callback below.
        /// </summary>
        public static readonly DependencyProperty MouseAreaProperty =
            DependencyProperty.Register("MouseArea", typeof(FrameworkElement), typeof(SpreadPageBehavior), new UIPropertyMetadata(null, new PropertyChangedCallback(OnMouseAreaPropertyChanged)));
        [Category("Page"), CustomPropertyValueEditor(CustomPropertyValueEditor.ElementBinding)]
        public FrameworkElement MouseArea
        {
            get { return (FrameworkElement)GetValue(MouseAreaProperty); }
            set { SetValue(MouseAreaProperty, value); }
        }
        /// <summary>
        /// Detaching before attaching moves the handlers. AttachDefaultEvent also detaches first,
        /// so OnAttached attaching to the same element again does not double the subscriptions.
        /// </summary>
        private static void OnMouseAreaPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SpreadPageBehavior my = (SpreadPageBehavior)d;
            if (e.OldValue != null)
            {
                var oldMouseArea = (FrameworkElement)e.OldValue;
                my.DetachDefaultEvent(oldMouseArea);
            }
            if (e.NewValue != null)
            {
                var mouseArea = (FrameworkElement)e.NewValue;
                my.AttachDefaultEvent(mouseArea);
            }
        }

        /// <summary>
        /// Element actually listened to: MouseArea when set, otherwise the content element.
        /// </summary>
        public FrameworkElement ActualMouseArea { get { return MouseArea ?? AssociatedObject; } }

        public static readonly DependencyProperty GoToLeftPageCommandProperty =
            DependencyProperty.Register("GoToLeftPageCommand", typeof(ICommand), typeof(SpreadPageBehavior), new UIPropertyMetadata());
        [Category("Page")]
        public ICommand GoToLeftPageCommand
        {
            get { return (ICommand)GetValue(GoToLeftPageCommandProperty); }
            set { SetValue(GoToLeftPageCommandProperty, value); }
        }

        public static readonly DependencyProperty GoToRightPageCommandProperty =
            DependencyProperty.Register("GoToRightPageCommand", typeof(ICommand), typeof(SpreadPageBehavior), new UIPropertyMetadata());
        [Category("Page")]
        public ICommand GoToRightPageCommand
        {
            get { return (ICommand)GetValue(GoToRightPageCommandProperty); }
            set { SetValue(GoToRightPageCommandProperty, value); }
        }

        public static readonly DependencyProperty GoToUpPageCommandProperty =
            DependencyProperty.Register("GoToUpPageCommand", typeof(ICommand), typeof(SpreadPageBehavior), new UIPropertyMetadata());
        [Category("Page")]
        public ICommand GoToUpPageCommand
        {
            get { return (ICommand)GetValue(GoToUpPageCommandProperty); }
            set { SetValue(GoToUpPageCommandProperty, value); }
        }

        public static readonly DependencyProperty GoToDownPageCommandProperty =
            DependencyProperty.Register("GoToDownPageCommand", typeof(ICommand), typeof(SpreadPageBehavior), new UIPropertyMetadata());
        [Category("Page")]
        public ICommand GoToDownPageCommand
        {
            get { return (ICommand)GetValue(GoToDownPageCommandProperty); }
            set { SetValue(GoToDownPageCommandProperty, value); }
        }

        public static readonly DependencyProperty GoToNextPageCommandProperty =
            DependencyProperty.Register("GoToNextPageCommand", typeof(ICommand), typeof(SpreadPageBehavior), new UIPropertyMetadata());
        [Category("Page")]
        public ICommand GoToNextPageCommand
        {
            get { return (ICommand)GetValue(GoToNextPageCommandProperty); }
            set { SetValue(GoToNextPageCommandProperty, value); }
        }

        public static readonly DependencyProperty GoToPrevPageCommandProperty =
            DependencyProperty.Register("GoToPrevPageCommand", typeof(ICommand), typeof(SpreadPageBehavior), new UIPropertyMetadata());
        [Category("Page")]
        public ICommand GoToPrevPageCommand
        {
            get { return (ICommand)GetValue(GoToPrevPageCommandProperty); }
            set { SetValue(GoToPrevPageCommandProperty, value); }
        }

        /// <summary>
        /// Execute receives a CommandParamWithResult&lt;Point&gt; holding the click position
        /// relative to the content; setting Result to true consumes the click so no page turn
        /// follows. SetCursor calls CanExecute with the same kind of parameter to decide on a hand
        /// cursor.
        /// </summary>
        public static readonly DependencyProperty HitTestCommandProperty =
            DependencyProperty.Register("HitTestCommand", typeof(ICommand), typeof(SpreadPageBehavior), new UIPropertyMetadata());
        /// <summary>
        /// 判断移动对象：链接
        /// </summary>
        [Category("Page")]
        public ICommand HitTestCommand
        {
            get { return (ICommand)GetValue(HitTestCommandProperty); }
            set { SetValue(HitTestCommandProperty, value); }
        }

        /// <summary>
        /// Optional scroll viewer. MovePage pages inside it before turning a page, and IsLeftPage
        /// measures against its viewport.
        /// </summary>
        public static readonly DependencyProperty ScrollViewerProperty =
            DependencyProperty.Register("ScrollViewer", typeof(ScrollViewer), typeof(SpreadPageBehavior), new UIPropertyMetadata());
        [Category("Page"), CustomPropertyValueEditor(CustomPropertyValueEditor.ElementBinding)]
        public ScrollViewer ScrollViewer
        {
            get { return (ScrollViewer)GetValue(ScrollViewerProperty); }
            set { SetValue(ScrollViewerProperty, value); }
        }

        /// <summary>
        /// Pan step in pixels per wheel event; only the sign of Delta is read, so one event moves
        /// 120 whatever its magnitude.
        /// </summary>
        private const double WHEEL_MOVE = 120;
        /// <summary>
        /// Vertical drag distance in pixels beyond which a pan blocked at a bound falls back to
        /// selection (see Move).
        /// </summary>
        private const double SELECTION_MOVE_THRESHOLD = 10.0;

        /// <summary>
        /// Press start relative to the content, used for selection. It is non-null only while a
        /// left press is in progress, which is how OnMouseMove tells a drag from hovering.
        /// </summary>
        private Point? _firstMousePoint;
        /// <summary>
        /// Same press start relative to DisplayArea (or the mouse area), used for panning so the
        /// delta is not measured against the content that is itself moving.
        /// </summary>
        private Point? _firstMousePointOnDisplayArea;
        /// <summary>
        /// Touch start points are filled on the first handled touch move; _firstTouchDevice holds
        /// the device from touch-down.
        /// </summary>
        private TouchPoint _firstTouchPoint;
        private TouchPoint _firstTouchPointOnDisplayArea;
        private TouchDevice _firstTouchDevice;

        protected override void OnAttached()
        {
            base.OnAttached();

            AttachDefaultEvent(ActualMouseArea);
        }

        /// <summary>
        /// The preview form of the press event tunnels, so the behavior sees the press before child
        /// elements can handle it.
        /// </summary>
        private void AttachDefaultEvent(FrameworkElement element)
        {
            DetachDefaultEvent(element);

            element.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            element.MouseLeftButtonUp += OnMouseLeftButtonUp;
            element.MouseMove += OnMouseMove;
            element.MouseWheel += OnMouseWheel;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            DetachDefaultEvent(ActualMouseArea);
        }

        /// <summary>
        /// Also resets the element's cursor to the default.
        /// </summary>
        private void DetachDefaultEvent(FrameworkElement element)
        {
            element.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            element.MouseLeftButtonUp -= OnMouseLeftButtonUp;
            element.MouseMove -= OnMouseMove;
            element.MouseWheel -= OnMouseWheel;
            element.Cursor = null;
        }

        /// <summary>
        /// Cleared by Selection and Move once a drag has done something, so the button-up after a
        /// drag does not also turn the page; set back to true on each press and each up.
        /// </summary>
        private bool _enableClickAction = true;
        /// <summary>
        /// The preview up event of the same release tunnels first, so by the time this runs,
        /// capture is released and DoneMoving has already run.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            if (_enableClickAction)
            {
                // Result starts false; when no HitTestCommand is bound the click goes straight to
                // MovePage.
                CommandParamWithResult<Point> paramRes = new CommandParamWithResult<Point>() { Result = false };
                if (HitTestCommand != null)
                {
                    paramRes.Param = GetMousePosition(false);
                    HitTestCommand.Execute(paramRes);
                }
                if (!paramRes.Result)
                {
                    MovePage();
                }
            }
            _enableClickAction = true;
        }

        /// <summary>
        /// Both are milliseconds taken from DateTime.Now ticks; only their difference is used.
        /// PressEndTime is refreshed on moves, and both are zeroed on release.
        /// </summary>
        private double PressStartTime, PressEndTime; //以毫秒为单位
        private const double SelectedTime = 500;    //当按下500毫秒时选中
        /// <summary>
        /// Here and in AttachMouseEvent the preview up handler is removed before it is added, which
        /// keeps a single subscription.
        /// </summary>
        private void OnPreviewMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            _enableClickAction = true;
            ActualMouseArea.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
            ActualMouseArea.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
            PressStartTime = TimeSpan.FromTicks(DateTime.Now.Ticks).TotalMilliseconds;
            AttachMouseEvent(sender);
            _longPress.BeginPress();
        }

        /// <summary>
        /// Each move has three outcomes: a cursor refresh when no press is active, selection, or a
        /// pan with selection as fallback.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // No press in progress, so this is hover: the cursor is refreshed to show what a click
            // would do.
            if (_firstMousePoint == null)
            {
                SetCursor();
                return;
            }

            // When the content cannot pan, or selection mode is on (Ctrl, long press, or already
            // selected) before any pan started, the drag selects, but only with Ctrl held or after
            // 500 ms. Example: pressed at t=1000 ms, a move at t=1300 without Ctrl does nothing,
            // and a move at t=1600 selects. Once _isMoving is true, selection mode no longer stops
            // the pan.
            if (!CanMoving || (!_isMoving && IsSelecting))
            {
                PressEndTime = TimeSpan.FromTicks(DateTime.Now.Ticks).TotalMilliseconds;
                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) || (PressEndTime - PressStartTime) > SelectedTime)
                {
                    Selection(_firstMousePoint.Value, GetMousePosition(false));
                }
            }
            else
            {
                bool isExecuted = false;
                // With GivePriorityToSelection, IsSelectableCommand gets the drag's start and end
                // in _selectionCache and sets Result when the spot is selectable; the same Ctrl or
                // 500 ms test then picks selection over panning.
                if (GivePriorityToSelection && IsSelectableCommand != null)
                {
                    _selectionCache.Start = _firstMousePoint.Value;
                    _selectionCache.End = GetMousePosition(false);
                    CommandParamWithResult<SelectionPoints> paramRes = new CommandParamWithResult<SelectionPoints>() { Result = false, Param = _selectionCache };
                    if (IsSelectableCommand.CanExecute(paramRes))
                    {
                        IsSelectableCommand.Execute(paramRes);
                        if (paramRes.Result)
                        {
                            PressEndTime = TimeSpan.FromTicks(DateTime.Now.Ticks).TotalMilliseconds;
                            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) || (PressEndTime - PressStartTime) > SelectedTime)
                            {
                                Selection(_firstMousePoint.Value, GetMousePosition(false));
                                isExecuted = true;
                            }
                        }
                    }
                }

                // Move returns false only when there is no content element, or when the pan is
                // stuck at a bound and the vertical drag exceeds SELECTION_MOVE_THRESHOLD; that
                // case falls through to selection.
                if (!isExecuted)
                {
                    isExecuted = Move(_firstMousePointOnDisplayArea.Value, GetMousePosition(true));
                }
                if (!isExecuted)
                {
                    PressEndTime = TimeSpan.FromTicks(DateTime.Now.Ticks).TotalMilliseconds;
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) || (PressEndTime - PressStartTime) > SelectedTime)
                    {
                        Selection(_firstMousePoint.Value, GetMousePosition(false));
                    }
                }
            }
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            FrameworkElement displayArea = DisplayArea ?? AssociatedObject;
            // The wheel pans when vertical overflow is allowed or the display and content heights
            // differ by more than 0.1 px; otherwise it steps pages.
            if (AllowMoveOverY || Math.Abs(displayArea.ActualHeight - AssociatedObject.ActualHeight) > 0.1)
            {
                double moveY = MoveY;
                if (e.Delta > 0)
                {
                    moveY += WHEEL_MOVE;
                }
                else
                {
                    moveY -= WHEEL_MOVE;
                }

                // Clamps to the range from display height minus content height up to 0. Example:
                // display 600 and content 1000 give -400..0, so a downward notch from -350 yields
                // -470, clamped to -400.
                if (!AllowMoveOverY)
                {
                    moveY = Math.Min(moveY, 0);
                    if (DisplayArea != null)
                    {
                        moveY = Math.Max(moveY, DisplayArea.ActualHeight - AssociatedObject.ActualHeight);
                    }
                }
                // With MoveThresholdY set, a wheel pan that goes th beyond either edge turns the
                // page instead of moving. Example with AllowMoveOverY, display 600, content 1000
                // and threshold 0.2: th = 120 and hth = -400, so moveY above 120 runs
                // GoToUpPageCommand and below -520 runs GoToDownPageCommand. When clamping applies
                // and th is positive, moveY stays in range and neither fires.
                bool used = false;
                if (!float.IsNaN(MoveThresholdY))
                {
                    double th, hth;
                    th = displayArea.ActualHeight * MoveThresholdY;
                    hth = displayArea.ActualHeight - AssociatedObject.ActualHeight;
                    if (moveY > th)
                    {
                        used = true;
                        DoCommand(GoToUpPageCommand, null);
                    }
                    else if (moveY < hth - th)
                    {
                        used = true;
                        DoCommand(GoToDownPageCommand, null);
                    }
                }
                if (!used)
                {
                    MoveY = moveY;
                }
            }
            else
            {
                // Wheel down (negative Delta) goes to the next page, wheel up to the previous one.
                if (e.Delta < 0)
                {
                    DoCommand(GoToNextPageCommand, null);
                }
                else
                {
                    DoCommand(GoToPrevPageCommand, null);
                }
            }
        }

        /// <summary>
        /// Releases capture and clears the start points first, then runs DoneMoving, which reads
        /// MoveX, MoveY and _isMoving (none of them touched by the detach), then stops the
        /// long-press timer.
        /// </summary>
        private void OnPreviewMouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            PressStartTime = PressEndTime = 0;
            DetachMouseEvent(sender);
            DoneMoving();
            _longPress.Cancel();
        }

        private void AttachMouseEvent(object sender)
        {
            // Two start points in different frames: relative to the content for selection,
            // relative to the display for panning.
            _firstMousePoint = GetMousePosition(false);
            _firstMousePointOnDisplayArea = GetMousePosition(true);

            ActualMouseArea.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
            ActualMouseArea.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;

            (sender as UIElement).CaptureMouse();
            // A new press clears any earlier selection, and InitMove resets _isMoving so the new
            // drag starts unpanned.
            InitSelection();
            InitMove();
        }

        private void DetachMouseEvent(object sender)
        {
            (sender as UIElement).ReleaseMouseCapture();

            ActualMouseArea.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;

            // Clearing _firstMousePoint puts OnMouseMove back in hover mode; clearing
            // _moveStartingPoint makes the next drag read MoveX and MoveY again as its base.
            _firstMousePoint = null;
            _firstMousePointOnDisplayArea = null;

            _moveStartingPoint = null;

            SetCursor();
        }

        /// <summary>
        /// Touch counterpart of the mouse press: it re-enables the click action and hooks the touch
        /// move and up handlers.
        /// </summary>
        private void OnPreviewTouchDown(object sender, TouchEventArgs e)
        {
            _enableClickAction = true;
            AttachTouchEvent(sender, e);
        }

        /// <summary>
        /// Returns while no touch is tracked and for moves reported by the device stored at
        /// touch-down; otherwise it fixes the start points on the first move that gets through and
        /// pans by the offset from them.
        /// </summary>
        private void OnTouchMove(object sender, TouchEventArgs e)
        {
            if (_firstTouchDevice == null || e.TouchDevice.Id == _firstTouchDevice.Id)
            {
                return;
            }
            if (_firstTouchPoint == null)
            {
                _firstTouchPoint = GetTouchPosition(e, false);
            }
            if (_firstTouchPointOnDisplayArea == null)
            {
                _firstTouchPointOnDisplayArea = GetTouchPosition(e, true);
            }

            var currentTouchPoint = GetTouchPosition(e, true);
            Move(_firstTouchPointOnDisplayArea.Position, currentTouchPoint.Position);
        }

        private void OnPreviewTouchUp(object sender, TouchEventArgs e)
        {
            DetachTouchEvent(sender, e);
            DoneMoving();
        }

        /// <summary>
        /// Captures the touch device, subscribes move and up on the mouse area, and resets
        /// selection and pan state, as AttachMouseEvent does for the mouse.
        /// </summary>
        private void AttachTouchEvent(object sender, TouchEventArgs e)
        {
            _firstTouchDevice = e.TouchDevice;
            (sender as FrameworkElement).CaptureTouch(e.TouchDevice);

            ActualMouseArea.TouchMove += OnTouchMove;
            ActualMouseArea.PreviewTouchUp += OnPreviewTouchUp;

            InitSelection();
            InitMove();
        }

        /// <summary>
        /// Releases capture only when the event carries a device, then unhooks the touch handlers
        /// and clears the touch state and the pan base.
        /// </summary>
        private void DetachTouchEvent(object sender, TouchEventArgs e)
        {
            FrameworkElement mouseArea = sender as FrameworkElement;
            if (e.TouchDevice != null)
            {
                mouseArea.ReleaseTouchCapture(e.TouchDevice);
            }

            ActualMouseArea.TouchMove -= OnTouchMove;
            ActualMouseArea.PreviewTouchUp -= OnPreviewTouchUp;

            _firstTouchPoint = null;
            _firstTouchPointOnDisplayArea = null;
            _firstTouchDevice = null;

            _moveStartingPoint = null;
        }

        #endregion

        #region For Move Selection

        /// <summary>
        /// When true, OnMouseMove asks IsSelectableCommand before panning, so a selectable spot can
        /// start selection even while the content can pan.
        /// </summary>
        public static readonly DependencyProperty GivePriorityToSelectionProperty =
            DependencyProperty.Register("GivePriorityToSelection", typeof(bool), typeof(SpreadPageBehavior), new UIPropertyMetadata(false));
        /// <summary>
        /// 是否优先用于选择
        /// </summary>
        [Category("Select")]
        public bool GivePriorityToSelection
        {
            get { return (bool)GetValue(GivePriorityToSelectionProperty); }
            set { SetValue(GivePriorityToSelectionProperty, value); }
        }

        /// <summary>
        /// Receives the shared SelectionPoints instance with Start and End relative to the content,
        /// after CanExecute accepts it.
        /// </summary>
        public static readonly DependencyProperty SelectCommandProperty =
            DependencyProperty.Register("SelectCommand", typeof(ICommand), typeof(SpreadPageBehavior), new UIPropertyMetadata());
        [Category("Select")]
        public ICommand SelectCommand
        {
            get { return (ICommand)GetValue(SelectCommandProperty); }
            set { SetValue(SelectCommandProperty, value); }
        }

        /// <summary>
        /// Receives a CommandParamWithResult&lt;SelectionPoints&gt; and reports through Result
        /// whether the dragged spot is selectable.
        /// </summary>
        public static readonly DependencyProperty IsSelectableCommandProperty =
            DependencyProperty.Register("IsSelectableCommand", typeof(ICommand), typeof(SpreadPageBehavior), new UIPropertyMetadata());
        [Category("Select")]
        public ICommand IsSelectableCommand
        {
            get { return (ICommand)GetValue(IsSelectableCommandProperty); }
            set { SetValue(IsSelectableCommandProperty, value); }
        }

        /// <summary>
        /// Executed with a null parameter at the start of each press to clear the previous
        /// selection.
        /// </summary>
        public static readonly DependencyProperty ClearSelectionCommandProperty =
            DependencyProperty.Register("ClearSelectionCommand", typeof(ICommand), typeof(SpreadPageBehavior), new UIPropertyMetadata());
        [Category("Select")]
        public ICommand ClearSelectionCommand
        {
            get { return (ICommand)GetValue(ClearSelectionCommandProperty); }
            set { SetValue(ClearSelectionCommandProperty, value); }
        }

        #endregion

        #region For Move Page

        /// <summary>
        /// Current pan offset of the content. It binds two-way by default, so bindings see what
        /// drags and the wheel write, and each drag starts from its current value.
        /// </summary>
        public static readonly DependencyProperty MoveXProperty =
            DependencyProperty.Register("MoveX", typeof(double), typeof(SpreadPageBehavior), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        [Category("Move")]
        public double MoveX
        {
            get { return (double)GetValue(MoveXProperty); }
            set { SetValue(MoveXProperty, value); }
        }

        public static readonly DependencyProperty MoveYProperty =
            DependencyProperty.Register("MoveY", typeof(double), typeof(SpreadPageBehavior), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        [Category("Move")]
        public double MoveY
        {
            get { return (double)GetValue(MoveYProperty); }
            set { SetValue(MoveYProperty, value); }
        }

        /// <summary>
        /// Page-turn threshold as a fraction of the display width; the default NaN disables page
        /// turns on release for this axis. Example: 0.25 on an 800-wide display means a drag 200 px
        /// past an edge.
        /// </summary>
        public static readonly DependencyProperty MoveThresholdXProperty =
            DependencyProperty.Register("MoveThresholdX", typeof(float), typeof(SpreadPageBehavior), new UIPropertyMetadata(float.NaN));
        [Category("Move")]
        public float MoveThresholdX
        {
            get { return (float)GetValue(MoveThresholdXProperty); }
            set { SetValue(MoveThresholdXProperty, value); }
        }
        public static readonly DependencyProperty MoveThresholdYProperty =
            DependencyProperty.Register("MoveThresholdY", typeof(float), typeof(SpreadPageBehavior), new UIPropertyMetadata(float.NaN));
        [Category("Move")]
        public float MoveThresholdY
        {
            get { return (float)GetValue(MoveThresholdYProperty); }
            set { SetValue(MoveThresholdYProperty, value); }
        }

        /// <summary>
        /// When overflow is not allowed, Move shifts both pan limits by -MarginX: the range runs
        /// from display width minus content width minus MarginX up to -MarginX. The wheel does not
        /// use it.
        /// </summary>
        public static readonly DependencyProperty MarginXProperty =
            DependencyProperty.Register("MarginX", typeof(double), typeof(SpreadPageBehavior), new UIPropertyMetadata(0.0));
        [Category("Move")]
        public double MarginX
        {
            get { return (double)GetValue(MarginXProperty); }
            set { SetValue(MarginXProperty, value); }
        }

        public static readonly DependencyProperty MarginYProperty =
            DependencyProperty.Register("MarginY", typeof(double), typeof(SpreadPageBehavior), new UIPropertyMetadata(0.0));
        [Category("Move")]
        public double MarginY
        {
            get { return (double)GetValue(MarginYProperty); }
            set { SetValue(MarginYProperty, value); }
        }

        /// <summary>
        /// When true (the default for X), drags pan without clamping on that axis, and CanMoving
        /// becomes true; AllowMoveOverY defaults to false.
        /// </summary>
        public static readonly DependencyProperty AllowMoveOverXProperty =
            DependencyProperty.Register("AllowMoveOverX", typeof(bool), typeof(SpreadPageBehavior), new UIPropertyMetadata(true));
        [Category("Move")]
        public bool AllowMoveOverX
        {
            get { return (bool)GetValue(AllowMoveOverXProperty); }
            set { SetValue(AllowMoveOverXProperty, value); }
        }
        public static readonly DependencyProperty AllowMoveOverYProperty =
            DependencyProperty.Register("AllowMoveOverY", typeof(bool), typeof(SpreadPageBehavior), new UIPropertyMetadata(false));
        [Category("Move")]
        public bool AllowMoveOverY
        {
            get { return (bool)GetValue(AllowMoveOverYProperty); }
            set { SetValue(AllowMoveOverYProperty, value); }
        }

        /// <summary>
        /// Runs on release when a pan is out of bounds but not far enough to turn a page, or when
        /// the page command cannot execute.
        /// </summary>
        public static readonly DependencyProperty ResetMoveCommandProperty =
            DependencyProperty.Register("ResetMoveCommand", typeof(ICommand), typeof(SpreadPageBehavior), new UIPropertyMetadata());
        [Category("Move")]
        public ICommand ResetMoveCommand
        {
            get { return (ICommand)GetValue(ResetMoveCommandProperty); }
            set { SetValue(ResetMoveCommandProperty, value); }
        }

        #endregion

        #region For Move Selection

        /// <summary>
        /// The same instance is reused for every Selection and IsSelectable call, so commands
        /// receive one object whose points are overwritten.
        /// </summary>
        private SelectionPoints _selectionCache = new SelectionPoints();

        /// <summary>
        /// Set once SelectCommand has run during the press; it keeps IsSelecting true for the rest
        /// of the drag.
        /// </summary>
        private bool _isSelected = false;

        private void InitSelection()
        {
            _isSelected = false;
            if (ClearSelectionCommand != null)
            {
                ClearSelectionCommand.Execute(null);
            }
        }

        /// <summary>
        /// Selection mode: something was already selected in this press, Ctrl is held, or the
        /// long-press timer has elapsed.
        /// </summary>
        private bool IsSelecting { get { return _isSelected || Keyboard.Modifiers.HasFlag(ModifierKeys.Control) || _longPress.IsLongPressed; } }

        private LongPress _longPress = new LongPress();

        /// <summary>
        /// The long-press event is raised on the UI thread, so refreshing the cursor there shows
        /// selection mode as soon as it begins.
        /// </summary>
        public SpreadPageBehavior()
        {
            _longPress.LongPressed += (sender, e) =>
            {
                SetCursor();
            };
        }

        /// <summary>
        /// Timer that reports a press held for LongPressTime milliseconds; it is separate from the
        /// 500 ms SelectedTime test used in OnMouseMove.
        /// </summary>
        class LongPress
        {
            private const int LongPressTime = 1000;

            public event EventHandler LongPressed;

            private System.Threading.CancellationTokenSource _tokenSource;

            public bool IsLongPressed { get; set; }

            /// <summary>
            /// Cancels the previous timer, then starts a task that sleeps in 100 ms steps and
            /// checks for cancellation after each, ten steps for 1000 ms. The continuation is
            /// scheduled on the synchronization context of the calling thread, so BeginPress must
            /// be called from a thread that has one; here that is the UI thread of the press
            /// handler.
            /// </summary>
            public void BeginPress()
            {
                Cancel();
                var source = new System.Threading.CancellationTokenSource();
                _tokenSource = source;
                var taskSchedulerForLongPress = System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    for (int i = 0; i < LongPressTime; i += 100)
                    {
                        System.Threading.Thread.Sleep(100);
                        source.Token.ThrowIfCancellationRequested();
                    }
                }, source.Token).ContinueWith(task =>
                {
                    // Exceptions are marked handled and the press counts as not long, and so does
                    // cancellation; only a full run sets IsLongPressed and raises LongPressed.
                    if (task.Exception != null)
                    {
                        task.Exception.Flatten().Handle(ex =>
                        {
                            return true;
                        });

                        IsLongPressed = false;
                    }
                    else if (task.IsCanceled)
                    {
                        IsLongPressed = false;
                    }
                    else
                    {
                        IsLongPressed = true;
                        if (LongPressed != null)
                        {
                            LongPressed(this, EventArgs.Empty);
                        }
                    }
                },
                taskSchedulerForLongPress);
            }

            /// <summary>
            /// Signals the running timer and clears the flag right away, without waiting for the
            /// continuation.
            /// </summary>
            public void Cancel()
            {
                if (_tokenSource != null)
                {
                    _tokenSource.Cancel();
                }
                IsLongPressed = false;
            }
        }

        #endregion

        #region For Move Selection

        /// <summary>
        /// Does nothing until the drag exceeds the system minimum drag distance on at least one
        /// axis.
        /// </summary>
        private void Selection(Point firstPoint, Point movePoint)
        {
            if (AssociatedObject == null || SelectCommand == null)
            {
                return;
            }

            // 增加最小拖动值限制
            if (Math.Abs(firstPoint.X - movePoint.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(firstPoint.Y - movePoint.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            _selectionCache.Start = firstPoint;
            _selectionCache.End = movePoint;

            // After SelectCommand runs, the press is marked as selecting, the click on release is
            // suppressed, and the mouse area gets the default cursor.
            if (SelectCommand.CanExecute(_selectionCache))
            {
                SelectCommand.Execute(_selectionCache);
                _isSelected = true;
                _enableClickAction = false;
                ActualMouseArea.Cursor = null;
            }
        }

        #endregion

        #region For Move Page

        /// <summary>
        /// True after the first committed pan of the press; DoneMoving and IsMovingOver do nothing
        /// while it is false.
        /// </summary>
        private bool _isMoving = false;
        /// <summary>
        /// MoveX and MoveY as they were at the first real pan of the drag. Each move adds the
        /// pointer delta to this base rather than to the live value, so repeated moves do not
        /// accumulate.
        /// </summary>
        private Point? _moveStartingPoint;

        private void InitMove()
        {
            _isMoving = false;
        }

        /// <summary>
        /// Without overflow allowed, panning needs a DisplayArea whose size differs from the
        /// content's; the 0.1 tolerance absorbs rounding in layout sizes.
        /// </summary>
        private bool CanMoving { get { return AllowMoveOverX || AllowMoveOverY || (DisplayArea != null && (Math.Abs(DisplayArea.ActualWidth - AssociatedObject.ActualWidth) > 0.1 || Math.Abs(DisplayArea.ActualHeight - AssociatedObject.ActualHeight) > 0.1)); } }

        /// <summary>
        /// Returns true when the move was consumed, including tiny moves inside the dead zone, and
        /// false when there is no content element or the pan is stuck at a bound with a vertical
        /// drag over the selection threshold.
        /// </summary>
        private bool Move(Point firstMousePonit, Point movePonit)
        {
            if (AssociatedObject == null)
            {
                return false;
            }

            // 增加最小拖动值限制
            if (Math.Abs(firstMousePonit.X - movePonit.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(firstMousePonit.Y - movePonit.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return true;
            }

            SetCursor(Cursors.ScrollAll);

            if (_moveStartingPoint == null)
            {
                _moveStartingPoint = new Point(MoveX, MoveY);
            }

            // Example: base MoveX -100 and a pointer moving from x 500 to 350 give moveX = -250;
            // with display 800, content 1200 and MarginX 0 the range is -400..0, so the value
            // stays -250.
            double moveX = _moveStartingPoint.Value.X + (movePonit.X - firstMousePonit.X);
            if (!AllowMoveOverX)
            {
                moveX = Math.Min(moveX, -MarginX);
                if (DisplayArea != null)
                {
                    moveX = Math.Max(moveX, DisplayArea.ActualWidth - AssociatedObject.ActualWidth - MarginX);
                }
            }
            double moveY = _moveStartingPoint.Value.Y + (movePonit.Y - firstMousePonit.Y);
            if (!AllowMoveOverY)
            {
                moveY = Math.Min(moveY, -MarginY);
                if (DisplayArea != null)
                {
                    moveY = Math.Max(moveY, DisplayArea.ActualHeight - AssociatedObject.ActualHeight - MarginY);
                }
            }

            // Before the first committed pan, if clamping leaves the offset within drag distance
            // of the current one, the content is at a limit and nothing moves. A vertical drag
            // larger than max(10, minimum vertical drag + 1) then returns false so the caller can
            // select text instead.
            if (!_isMoving &&
                Math.Abs(MoveX - moveX) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(MoveY - moveY) < SystemParameters.MinimumVerticalDragDistance)
            {
                // 判断页码处于边界而MoveX和MoveY变化很小的情况，此时当滚动幅度超出阈值时，需要返回false，以便触发选中文本功能
                if (Math.Abs(firstMousePonit.Y - movePonit.Y) > Math.Max(SELECTION_MOVE_THRESHOLD, SystemParameters.MinimumVerticalDragDistance + 1))
                {
                    return false;
                }
                return true;
            }

            MoveX = moveX;
            MoveY = moveY;
            _isMoving = true;
            _enableClickAction = false;

            // A drag past half the display ends the gesture at once: the handlers are released and
            // DoneMoving uses 0.5 for each axis that has a threshold, so the page can turn before
            // button-up.
            if (IsMovingOver())
            {
                DetachMouseEvent(ActualMouseArea);
                DetachTouchEvent(ActualMouseArea, new TouchEventArgs(_firstTouchDevice, 0));

                DoneMoving(float.IsNaN(MoveThresholdX) ? float.NaN : 0.5f, float.IsNaN(MoveThresholdY) ? float.NaN : 0.5f);
            }

            return true;
        }

        /// <summary>
        /// Example: display 800 and content 1200 wide give th = 400 and hth = -400, so the pan is
        /// over when MoveX &gt; 400 or MoveX &lt; -800; Y works the same way with heights.
        /// </summary>
        private bool IsMovingOver()
        {
            if (AssociatedObject == null || !_isMoving)
            {
                return false;
            }

            double th = (DisplayArea ?? AssociatedObject).ActualWidth / 2;
            if (MoveX > th)
            {
                return true;
            }
            double hth = (DisplayArea ?? AssociatedObject).ActualWidth - AssociatedObject.ActualWidth;
            if (MoveX < hth - th)
            {
                return true;
            }

            th = (DisplayArea ?? AssociatedObject).ActualHeight / 2;
            if (MoveY > th)
            {
                return true;
            }
            hth = (DisplayArea ?? AssociatedObject).ActualHeight - AssociatedObject.ActualHeight;
            if (MoveY < hth - th)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Entry used on release, with the configured thresholds.
        /// </summary>
        private void DoneMoving()
        {
            DoneMoving(MoveThresholdX, MoveThresholdY);
        }

        /// <summary>
        /// The horizontal check comes first. leftRight is true when that call ran a page command or
        /// ResetMoveCommand, and then the vertical check is skipped.
        /// </summary>
        private void DoneMoving(float thresholdX, float thresholdY)
        {
            if (AssociatedObject == null || !_isMoving)
            {
                return;
            }
            bool leftRight = false;
            if (!float.IsNaN(thresholdX))
            {
                double th = (DisplayArea ?? AssociatedObject).ActualWidth * thresholdX;
                // Despite its name this is the lower bound: display width minus content width, or
                // 0 without a DisplayArea. It is passed as min, with 0 as max.
                double max = 0;
                if (DisplayArea != null)
                {
                    max = DisplayArea.ActualWidth - AssociatedObject.ActualWidth;
                }
                leftRight = DoneMoving(MoveX, max, 0, th, GoToRightPageCommand, GoToLeftPageCommand);
            }
            if (!leftRight && !float.IsNaN(thresholdY))
            {
                double th = (DisplayArea ?? AssociatedObject).ActualHeight * thresholdY;
                double max = 0;
                if (DisplayArea != null)
                {
                    max = DisplayArea.ActualHeight - AssociatedObject.ActualHeight;
                }
                DoneMoving(MoveY, max, 0, th, GoToDownPageCommand, GoToUpPageCommand);
            }
        }

        /// <summary>
        /// Inside min..max nothing happens. A positive offset beyond threshold runs overCommand
        /// (left or up), and one below min minus threshold runs underCommand (right or down). If
        /// neither applies or the command refuses, ResetMoveCommand runs. Example: display 800,
        /// content 800, thresholdX 0.3 give th 240 and min 0; a release at MoveX 300 goes left, at
        /// -100 resets, and at -260 goes right.
        /// </summary>
        private bool DoneMoving(double move, double min, double max, double threshold, ICommand underCommand, ICommand overCommand)
        {
            if (AssociatedObject == null || !_isMoving)
            {
                return false;
            }

            if (move >= min && move <= max)
            {
                return false;
            }

            if ((move > threshold && DoCommand(overCommand, null)) ||
                (move < min - threshold && DoCommand(underCommand, null))
                )
            {
                return true;
            }

            return DoCommand(ResetMoveCommand, null);
        }

        #endregion

        #region For Base Method

        /// <summary>
        /// Hand when HitTestCommand.CanExecute accepts the pointer position; default while
        /// selecting; otherwise a scroll arrow toward the half under the pointer, W or E when
        /// horizontal commands are bound, N or S when only vertical ones are.
        /// </summary>
        private void SetCursor()
        {
            if (AssociatedObject == null)
            {
                return;
            }
            if (HitTestCommand != null)
            {
                CommandParamWithResult<Point> paramRes = new CommandParamWithResult<Point>() { Param = GetMousePosition(false), Result = false };
                if (HitTestCommand.CanExecute(paramRes))
                {
                    SetCursor(Cursors.Hand);
                    return;
                }
            }

            if (IsSelecting)
            {
                SetCursor(null);
            }
            else if (GoToLeftPageCommand != null || GoToRightPageCommand != null)
            {
                if (IsLeftPage())
                {
                    SetCursor(Cursors.ScrollW);
                }
                else
                {
                    SetCursor(Cursors.ScrollE);
                }
            }
            else if (GoToUpPageCommand != null || GoToDownPageCommand != null)
            {
                if (IsUpPage())
                {
                    SetCursor(Cursors.ScrollN);
                }
                else
                {
                    SetCursor(Cursors.ScrollS);
                }
            }
        }

        /// <summary>
        /// Sets the cursor on both elements, so a separate MouseArea shows the same cursor.
        /// </summary>
        private void SetCursor(Cursor cursor)
        {
            if (AssociatedObject == null)
            {
                return;
            }

            AssociatedObject.Cursor = cursor;
            ActualMouseArea.Cursor = cursor;
        }

        private void MovePage()
        {
            if (AssociatedObject == null)
            {
                return;
            }

            // A Ctrl click does nothing, because Ctrl is the selection modifier.
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                return;
            }

            if (GoToLeftPageCommand != null || GoToRightPageCommand != null)
            {
                if (IsLeftPage())
                {
                    // Inside a scroll viewer a click pages the viewer first, and offsets within 1
                    // px count as already at the edge. Turning to the left page then scrolls to
                    // the right end, so the new page is shown from its right edge; the right side
                    // is the mirror of this.
                    if (ScrollViewer != null && ScrollViewer.HorizontalOffset > 1)
                    {
                        ScrollViewer.PageLeft();
                        return;
                    }

                    if (GoToLeftPageCommand != null && GoToLeftPageCommand.CanExecute(null))
                    {
                        GoToLeftPageCommand.Execute(null);
                        if (ScrollViewer != null)
                        {
                            ScrollViewer.ScrollToRightEnd();
                        }
                    }
                }
                else
                {
                    if (ScrollViewer != null && ScrollViewer.ScrollableWidth > ScrollViewer.HorizontalOffset + 1)
                    {
                        ScrollViewer.PageRight();
                        return;
                    }

                    if (GoToRightPageCommand != null && GoToRightPageCommand.CanExecute(null))
                    {
                        GoToRightPageCommand.Execute(null);
                        if (ScrollViewer != null)
                        {
                            ScrollViewer.ScrollToLeftEnd();
                        }
                    }
                }
            }
            else if (GoToUpPageCommand != null || GoToDownPageCommand != null)
            {
                if (IsUpPage())
                {
                    DoCommand(GoToUpPageCommand, null);
                }
                else
                {
                    DoCommand(GoToDownPageCommand, null);
                }
            }
        }

        /// <summary>
        /// false gives a position relative to the content (selection, hit test); true gives one
        /// relative to DisplayArea or the mouse area (panning, page-turn side when there is no
        /// scroll viewer). Returns (0,0) when detached.
        /// </summary>
        private Point GetMousePosition(bool onDisplayArea)
        {
            if (AssociatedObject == null)
            {
                return default(Point);
            }

            if (onDisplayArea)
            {
                return Mouse.GetPosition(DisplayArea ?? ActualMouseArea);
            }
            return Mouse.GetPosition(AssociatedObject);
        }

        /// <summary>
        /// Touch version of GetMousePosition; returns null when detached.
        /// </summary>
        private TouchPoint GetTouchPosition(TouchEventArgs e, bool onDisplayArea)
        {
            if (AssociatedObject == null)
            {
                return null;
            }

            if (onDisplayArea)
            {
                return e.GetTouchPoint(DisplayArea ?? ActualMouseArea);
            }
            return e.GetTouchPoint(AssociatedObject);
        }

        /// <summary>
        /// Returns whether the command ran; a null or refusing command gives false, which
        /// DoneMoving uses to fall through to the next option.
        /// </summary>
        private bool DoCommand(ICommand command, object parameter)
        {
            if (command == null || !command.CanExecute(parameter))
            {
                return false;
            }
            command.Execute(parameter);
            return true;
        }

        /// <summary>
        /// With a ScrollViewer, compares the pointer X inside the viewer with half its viewport
        /// width, otherwise with half the display width. Example: viewport 1000 and pointer at 300
        /// count as left. Returns true when detached.
        /// </summary>
        private bool IsLeftPage()
        {
            if (AssociatedObject == null)
            {
                return true;
            }

            double viewWidth;
            if (ScrollViewer != null)
            {
                viewWidth = ScrollViewer.ViewportWidth;
            }
            else
            {
                viewWidth = (DisplayArea ?? AssociatedObject).ActualWidth;
            }

            Point mousePosition;
            if (ScrollViewer != null)
            {
                mousePosition = Mouse.GetPosition(ScrollViewer);
            }
            else
            {
                mousePosition = GetMousePosition(true);
            }

            return mousePosition.X < viewWidth / 2;
        }

        /// <summary>
        /// Upper half of the display height counts as up; returns true when detached.
        /// </summary>
        private bool IsUpPage()
        {
            if (AssociatedObject == null)
            {
                return true;
            }

            double viewHeight = (DisplayArea ?? AssociatedObject).ActualHeight;
            Point mousePosition = GetMousePosition(true);

            return mousePosition.Y < viewHeight / 2;
        }

        #endregion
    }
}
