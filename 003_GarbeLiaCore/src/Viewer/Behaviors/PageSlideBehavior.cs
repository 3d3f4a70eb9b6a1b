/*
 * Moves the attached FrameworkElement by inserting a TranslateTransform into its RenderTransform
 * and driving that transform from dependency properties. The target point adds OffsetX and OffsetY
 * to Position, and SlideOrientation picks the axis that takes Position. Offset changes jump
 * straight to the target, while Position and IsLocked changes run a storyboard lasting Speed
 * milliseconds unless UseAnimation is false; IsLocked set to true blocks both kinds of move. The
 * nested SlideTransform owns the transform, its registered name and the storyboard, and it raises
 * start and completed events that collapse PageAttributes during a slide and make it visible again
 * afterwards. OnAttached must run first, because StartAnimationSlide does nothing without a
 * target.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace GarbeLia.Core.Viewer.Behaviors
{
	/// <summary>
	/// ページスライド用ビヘイビア
	/// Slideプロパティで指定したスライド用Transformの値に応じた座標上にページを移動する。
	/// スライド方向はSlideOrientationプロパティで指定。
	/// SpeedプロパティでAnimationの速度を変更可能。
	/// </summary>
	class PageSlideBehavior : Behavior<FrameworkElement>
	{
		/// <summary>
		/// スライド方向の定義
		/// </summary>
		public static readonly DependencyProperty SlideOrientationProperty = DependencyProperty.Register(
																					"SlideOrientation",
																					typeof(Orientation),
																					typeof(PageSlideBehavior),
																					new UIPropertyMetadata(Orientation.Horizontal));

		/// <summary>
		/// スライド位置の定義
		/// </summary>
		public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(
																		"Position",
																		typeof(double),
																		typeof(PageSlideBehavior),
																		new UIPropertyMetadata(0.0, OnPositionPropertyChanged)
																		);

		/// <summary>
		/// X軸オフセットの定義
		/// </summary>
		public static readonly DependencyProperty OffsetXProperty = DependencyProperty.Register(
																		"OffsetX",
																		typeof(double),
																		typeof(PageSlideBehavior),
																		new UIPropertyMetadata(0.0, OnOffsetPropertyChanged)
																		);

		/// <summary>
		/// Y軸オフセットの定義
		/// </summary>
		public static readonly DependencyProperty OffsetYProperty = DependencyProperty.Register(
																		"OffsetY",
																		typeof(double),
																		typeof(PageSlideBehavior),
																		new UIPropertyMetadata(0.0, OnOffsetPropertyChanged)
																		);

		/// <summary>
		/// ロック状態
		/// 自動で動かしたくないとき用。
		/// </summary>
		public static readonly DependencyProperty IsLockedProperty = DependencyProperty.Register(
																		"IsLocked",
																		typeof(bool),
																		typeof(PageSlideBehavior),
																		new UIPropertyMetadata(false, OnIsLockedPropertyChanged)
																		);

		/// <summary>
		/// 遷移アニメーションを使用するかどうか
		/// </summary>
		public static readonly DependencyProperty UseAnimationProperty = DependencyProperty.Register(
																		"UseAnimation",
																		typeof(bool),
																		typeof(PageSlideBehavior),
																		new UIPropertyMetadata(true)
																		);

		/// <summary>
		/// 遷移アニメーションの速度
		/// </summary>
		public static readonly DependencyProperty SpeedProperty = DependencyProperty.Register(
																		"Speed",
																		typeof(int),
																		typeof(PageSlideBehavior),
																		new UIPropertyMetadata(DefaultSpeed)
																		);

		/// <summary>
		/// イージング関数
		/// </summary>
		public static readonly DependencyProperty EasingProperty = DependencyProperty.Register(
																		"Easing",
																		typeof(IEasingFunction),
																		typeof(PageSlideBehavior),
																		new UIPropertyMetadata(null)
																		);

		/// <summary>
		/// Element hidden while a slide animation runs; it has no change callback, so a new value
		/// is only read at the next start or completed event.
		/// </summary>
		public static readonly DependencyProperty PageAttributesProperty = DependencyProperty.Register(
																			"PageAttributes",
																			typeof(FrameworkElement),
																			typeof(PageSlideBehavior),
																			new UIPropertyMetadata(null)
																			);

		/// <summary>
		/// Default duration in milliseconds for each DoubleAnimation; 100 gives a 0.1 second slide.
		/// </summary>
		private const int DefaultSpeed = 100;

		/// <summary>
		/// ページ移動用トランスフォーム
		/// </summary>
		class SlideTransform
		{
			/// <summary>
			/// TransformNameのプレフィックス文字列
			/// </summary>
			private const string TransformNamePrefix = "SlideTransform_";

			/// <summary>
			/// スライド対象のFrameworkElement
			/// </summary>
			private FrameworkElement Target { get; set; }

			/// <summary>
			/// スライド対象のFrameworkElementのNameプロパティ
			/// </summary>
			private String _transformName = "";

			/// <summary>
			/// Feeds TranslateName, so it is set before the name is registered; UnregisterTarget
			/// clears it only after the old name has been removed.
			/// </summary>
			private String TargetName
			{
				get { return _transformName; }
				set { _transformName = value; }
			}

			/// <summary>
			/// スライド用TranslateTransformのNameプロパティ
			/// </summary>
			private String TranslateName
			{
				// With the name "Page" passed by OnAttached, this yields
				// "SlideTransform_Page_Translate", the name that both animations target.
				get { return TransformNamePrefix + TargetName + "_Translate"; }
			}

			/// <summary>
			/// スライド用TranslateTransform
			/// </summary>
			private TranslateTransform _translate = new TranslateTransform();

			private TranslateTransform Translate
			{
				get { return _translate; }
			}

			/// <summary>
			/// Animation用Storyboard
			/// </summary>
			private Storyboard _storyboard = new Storyboard();

			/// <summary>
			/// A single storyboard is reused for every slide; its Children are replaced on each
			/// start and cleared on each stop.
			/// </summary>
			private Storyboard Storyboard
			{
				get { return _storyboard; }
				set { _storyboard = value; }
			}

			/// <summary>
			/// Animation実行時に呼び出されるイベント
			/// </summary>
			public event EventHandler AnimationStart;

			/// <summary>
			/// Animation完了時に呼び出されるイベント
			/// </summary>
			public event EventHandler AnimationCompleted;

			private Transform _oldTransform;

			/// <summary>
			/// スライド対象のFrameworkElementを登録
			/// </summary>
			/// <param name="target">対象のFrameworkElement</param>
			public void RegisterTarget(FrameworkElement target, string targetName)
			{
				// Releases any previous element first, restoring its transform and removing its
				// name, so one SlideTransform serves one element at a time.
				UnregisterTarget();

				Target = target;
				TargetName = targetName;
				// RegisterName throws on a name that already exists in the namescope, so a
				// leftover registration is removed first.
				if (Target.FindName(TranslateName) != null)
				{
					Target.UnregisterName(TranslateName);
				}
				// The storyboard finds Translate by this name through Target's namescope, not by
				// reference, so the animations depend on this registration.
				Target.RegisterName(TranslateName, Translate);

				// Captured before the branches below replace RenderTransform, so that
				// UnregisterTarget can put it back.
				_oldTransform = Target.RenderTransform;
				if (Target.RenderTransform == null)
				{
					Target.RenderTransform = Translate;
				}
				else
				{
					// An existing TransformGroup is extended in place; any other transform is
					// wrapped in a new group.
					var group = Target.RenderTransform as TransformGroup;
					if (group == null)
					{
						// The earlier transform stays first in the group and Translate is appended
						// after it, so the slide acts on the already transformed element.
						group = new TransformGroup();
						group.Children.Add(Target.RenderTransform);
					}
					group.Children.Add(Translate);
					Target.RenderTransform = group;
				}
			}

			/// <summary>
			/// スライド対象の登録を解除
			/// </summary>
			public void UnregisterTarget()
			{
				// With no registered element, only the fields are reset, which lets RegisterTarget
				// call this unconditionally.
				if (Target != null)
				{
					Target.RenderTransform = _oldTransform;

					if (Target.FindName(TranslateName) != null)
					{
						Target.UnregisterName(TranslateName);
					}
				}
				Target = null;
				TargetName = "";
			}

			/// <summary>
			/// 指定した位置に移動する。
			/// </summary>
			/// <param name="toX">移動先のX座標</param>
			/// <param name="toY">移動先のY座標</param>
			public void Slide(double toX, double toY)
			{
				// A running storyboard holds values that take precedence over local ones, so it is
				// stopped before X and Y are assigned directly.
				StopAnimationSlide();
				Translate.X = toX;
				Translate.Y = toY;
			}

			/// <summary>
			/// 指定した位置まで移動するAnimationを実行する。
			/// </summary>
			/// <param name="toX">移動先のX座標</param>
			/// <param name="toY">移動先のY座標</param>
			/// <param name="speed">Animation実行時間(ミリ秒)</param>
			/// <param name="easing">トランジションアニメーション時の効果</param>
			public void StartAnimationSlide(double toX, double toY, int speed, IEasingFunction easing)
			{
				// Without a registered element there is no namescope to resolve TranslateName, so
				// the request is dropped and no start event fires.
				if (Target == null)
				{
					return;
				}

				Storyboard.Children = CreateAnimation(toX, toY, speed, easing);
				// A single pass with no reversal; the storyboard then holds the end value until
				// StopAnimationSlide removes it.
				Storyboard.RepeatBehavior = new RepeatBehavior(1);
				Storyboard.AutoReverse = false;
				// Removing the handler before adding it keeps exactly one Completed handler,
				// however many slides start.
				Storyboard.Completed -= OnAnimationCompleted;
				Storyboard.Completed += OnAnimationCompleted;
				try
				{
					if (AnimationStart != null)
					{
						// The start event fires before Begin, so PageAttributes is collapsed even
						// if Begin throws; the stop in the catch block then raises completed and
						// shows it again.
						AnimationStart(this, EventArgs.Empty);
					}
					// Passing true makes the storyboard controllable, so that Remove(Target) in
					// StopAnimationSlide can detach it from the element.
					Storyboard.Begin(Target, true);
				}
				catch (InvalidOperationException)
				{
					// An InvalidOperationException from Begin is absorbed; stopping keeps the
					// current position and empties the storyboard.
					StopAnimationSlide();
				}
			}

			/// <summary>
			/// 実行中の遷移アニメーションを中断する
			/// </summary>
			public void StopAnimationSlide()
			{
				// Remove drops the animated values on Target, so the current values are kept
				// and written back as the X and Y afterwards.
				double currentX = Translate.X;
				double currentY = Translate.Y;
				Storyboard.Stop();
				if (Target != null)
				{
					Storyboard.Remove(Target);
				}
				Storyboard.Children.Clear();
				Translate.X = currentX;
				Translate.Y = currentY;

				// Raised on every stop, even when nothing was running, so each jump through Slide
				// also makes PageAttributes visible.
				if (AnimationCompleted != null)
				{
					AnimationCompleted(this, EventArgs.Empty);
				}
			}

			/// <summary>
			/// Animation完了時に呼び出される
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			private void OnAnimationCompleted(object sender, EventArgs e)
			{
				// Relays the storyboard's Completed event with this object as sender; this is the
				// path that reports a slide that ran to its end.
				if (AnimationCompleted != null)
				{
					AnimationCompleted(this, EventArgs.Empty);
				}
			}

			/// <summary>
			/// 指定した位置に移動するAnimationを生成して返す。
			/// </summary>
			/// <param name="toX">移動先のX座標</param>
			/// <param name="toY">移動先のY座標</param>
			/// <param name="speed">Animation実行時間(ミリ秒)</param>
			/// <param name="easing">トランジションアニメーション時の効果</param>
			/// <returns></returns>
			private TimelineCollection CreateAnimation(double toX, double toY, int speed, IEasingFunction easing)
			{
				// Both axes share one duration and easing, so X and Y arrive together; with no
				// From value set, each one starts from its current value.
				return new TimelineCollection()
					{
						GetAnimation( new PropertyPath( "X" ), TranslateName, toX, speed, easing ),
						GetAnimation( new PropertyPath( "Y" ), TranslateName, toY, speed, easing ),
					};
			}

			/// <summary>
			/// 指定した値まで移動するAnimationを生成して返す。
			/// </summary>
			/// <param name="property">アニメーション対象のプロパティ</param>
			/// <param name="targetName">対象のFrameworkElementのName</param>
			/// <param name="to">移動先座標</param>
			/// <param name="speed">Animation実行時間(ミリ秒)</param>
			/// <param name="easing">トランジションアニメーション時の効果</param>
			/// <returns></returns>
			private Timeline GetAnimation(PropertyPath property, string targetName, double to, int speed, IEasingFunction easing)
			{
				// speed goes into the milliseconds field of the TimeSpan; for example, Speed 250
				// gives a 250 ms animation.
				var animation = new DoubleAnimation(to, new TimeSpan(0, 0, 0, 0, speed));
				animation.RepeatBehavior = new RepeatBehavior(1);
				animation.AutoReverse = false;
				if (easing != null)
				{
					animation.EasingFunction = easing;
				}
				Storyboard.SetTargetName(animation, targetName);
				Storyboard.SetTargetProperty(animation, property);

				return animation;
			}
		}

		/// <summary>
		/// ページ移動用トランスフォーム
		/// </summary>
		private SlideTransform _transform = new SlideTransform();

		#region Property

		/// <summary>
		/// スライドの方向
		/// </summary>
		public Orientation SlideOrientation
		{
			get { return (Orientation)GetValue(SlideOrientationProperty); }
			set { SetValue(SlideOrientationProperty, value); }
		}

		/// <summary>
		/// スライド位置
		/// </summary>
		public double Position
		{
			get { return (double)GetValue(PositionProperty); }
			set { SetValue(PositionProperty, value); }
		}

		/// <summary>
		/// X軸オフセット
		/// </summary>
		public double OffsetX
		{
			get { return (double)GetValue(OffsetXProperty); }
			set { SetValue(OffsetXProperty, value); }
		}

		/// <summary>
		/// Y軸オフセット
		/// </summary>
		public double OffsetY
		{
			get { return (double)GetValue(OffsetYProperty); }
			set { SetValue(OffsetYProperty, value); }
		}

		/// <summary>
		/// スライド状態のロック
		/// </summary>
		public bool IsLocked
		{
			get { return (bool)GetValue(IsLockedProperty); }
			set { SetValue(IsLockedProperty, value); }
		}

		/// <summary>
		/// 遷移アニメーション使用フラグ
		/// </summary>
		public bool UseAnimation
		{
			get { return (bool)GetValue(UseAnimationProperty); }
			set { SetValue(UseAnimationProperty, value); }
		}

		/// <summary>
		/// 遷移アニメーションの速度
		/// </summary>
		public int Speed
		{
			// Read only when an animation starts, so a change has no effect on a storyboard that
			// is already running.
			get { return (int)GetValue(SpeedProperty); }
			set { SetValue(SpeedProperty, value); }
		}

		/// <summary>
		/// イージング関数
		/// </summary>
		public IEasingFunction Easing
		{
			get { return (IEasingFunction)GetValue(EasingProperty); }
			set { SetValue(EasingProperty, value); }
		}

		/// <summary>
		/// スライド時に非表示にするページ部品(アノテーション等)
		/// </summary>
		[CustomPropertyValueEditor(CustomPropertyValueEditor.ElementBinding)]
		public FrameworkElement PageAttributes
		{
			get { return (FrameworkElement)GetValue(PageAttributesProperty); }
			set { SetValue(PageAttributesProperty, value); }
		}
		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PageSlideBehavior()
		{
		}

		/// <summary>
		/// アタッチ
		/// </summary>
		protected override void OnAttached()
		{
			base.OnAttached();

			_transform.RegisterTarget( AssociatedObject, "Page" );
			_transform.AnimationStart += OnSlideAnimationStart;
			_transform.AnimationCompleted += OnSlideAnimationCompleted;

			// The first placement has no animation; if IsLocked is already true, the element keeps
			// the new translate at zero.
			Slide();
		}

		/// <summary>
		/// アタッチ解除
		/// </summary>
		protected override void OnDetaching()
		{
			base.OnDetaching();

			// Unsubscribing first means a storyboard that completes later no longer touches this
			// behavior's PageAttributes.
			_transform.AnimationStart -= OnSlideAnimationStart;
			_transform.AnimationCompleted -= OnSlideAnimationCompleted;
			// Puts back the RenderTransform captured at attach time and removes the translate name
			// from the element's namescope.
			_transform.UnregisterTarget();
		}

		/// <summary>
		/// スライド
		/// </summary>
		private void Slide()
		{
			// While locked, neither offset nor Position changes move the page, and a running
			// animation carries on undisturbed.
			if (IsLocked)
			{
				return;
			}

			StopAnimation();
			_transform.Slide( GetToX(), GetToY() );
		}

		/// <summary>
		/// スライドAnimation
		/// </summary>
		private void AnimationSlide()
		{
			if (IsLocked)
			{
				return;
			}

			// With animation off, a Position change jumps the same way an offset change does.
			if (!UseAnimation)
			{
				Slide();
				return;
			}

			// Stopping first writes the reached values back as local X and Y, so the new animation
			// starts from where the page currently is.
			StopAnimation();
			_transform.StartAnimationSlide( GetToX(), GetToY(), Speed, Easing );
		}

		/// <summary>
		/// X座標計算
		/// </summary>
		/// <returns></returns>
		private double GetToX()
		{
			// Position moves along X only for horizontal slides: OffsetX 10 with Position -800
			// gives X = -790, while a vertical slide uses OffsetX alone.
			if (SlideOrientation == Orientation.Vertical)
			{
				return (OffsetX);
			}
			else
			{
				return (OffsetX + Position);
			}
		}

		/// <summary>
		/// Y座標計算
		/// </summary>
		/// <returns></returns>
		private double GetToY()
		{
			// Mirror of GetToX: a vertical slide adds Position to OffsetY, so OffsetY 0 with
			// Position 600 gives Y = 600.
			if (SlideOrientation == Orientation.Vertical)
			{
				return (OffsetY + Position);
			}
			else
			{
				return (OffsetY);
			}
		}

		/// <summary>
		/// ページ遷移Animation中断
		/// </summary>
		private void StopAnimation()
		{
			_transform.StopAnimationSlide();
		}

		/// <summary>
		/// アニメーション開始時のイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnSlideAnimationStart(object sender, EventArgs e)
		{
			// Collapsed also takes the element out of layout until the completed event sets it
			// back to Visible.
			if (PageAttributes != null)
			{
				PageAttributes.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// アニメーション終了時のイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnSlideAnimationCompleted(object sender, EventArgs e)
		{
			// Also runs after every stop, so PageAttributes ends up Visible after each jump as
			// well.
			if (PageAttributes != null)
			{
				PageAttributes.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// Positionプロパティ変更時のハンドラ
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void OnPositionPropertyChanged(DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			var behavior = (PageSlideBehavior)d;

			behavior.AnimationSlide();
		}

		/// <summary>
		/// Offsetプロパティ変更時のハンドラ
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void OnOffsetPropertyChanged(DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			var behavior = (PageSlideBehavior)d;

			// Offset changes jump without animation even when UseAnimation is true.
			behavior.Slide();
		}

		/// <summary>
		/// IsLockedプロパティ変更時のハンドラ
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void OnIsLockedPropertyChanged(DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			var behavior = (PageSlideBehavior)d;
			// Locking returns at once inside AnimationSlide; unlocking moves to the target built
			// from the current Position and offsets, animated unless UseAnimation is false.
			behavior.AnimationSlide();
		}
	}
}
