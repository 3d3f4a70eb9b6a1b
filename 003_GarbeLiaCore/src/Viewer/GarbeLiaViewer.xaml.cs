/*
 * WPF user control that hosts the ebook viewer. Open checks activation, subscribes to the
 * MainViewModel in LayoutRoot's DataContext and loads the file into it; title and page-change
 * events then rebuild the Title property. Release comes either from the host window closing or
 * from the static ViewerSdk.ReleaseEvent, and both end in OnSdkReleased, which detaches the
 * handlers and disposes the view model. OnLoaded keeps a single ReleaseEvent subscription and
 * records the display scale, and size changes are passed on to the view model.
 */
using GarbeLia.Core.Viewer.Models;
using GarbeLia.Core.Viewer.ViewModels;
using GarbeLia.Core.Viewer.ViewModels.Page;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace GarbeLia.Core.Viewer
{
	/// <summary>
	/// GarbeLia.Core.Viewer.GarbeLiaViewer.xaml の相互作用ロジック
	/// </summary>
	public partial class GarbeLiaViewer : UserControl
	{
		private const string CategoryName = "GarbeLiaVewer";

		/// <summary>
		/// ActivationId defaults to an empty string, and the app bar starts opened but not pinned.
		/// </summary>
		public static readonly DependencyProperty ActivationIdProperty = DependencyProperty.Register("ActivationId", typeof(string), typeof(GarbeLiaViewer), new UIPropertyMetadata(""));
		public static readonly DependencyProperty IsAppBarPinnedProperty = DependencyProperty.Register("IsAppBarPinned", typeof(bool), typeof(GarbeLiaViewer), new UIPropertyMetadata(false));
		public static readonly DependencyProperty IsAppBarOpenedProperty = DependencyProperty.Register("IsAppBarOpened", typeof(bool), typeof(GarbeLiaViewer), new UIPropertyMetadata(true));
		public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(GarbeLiaViewer), new UIPropertyMetadata());
		public static readonly DependencyProperty SwitchFullScreenCommandProperty = DependencyProperty.Register("SwitchFullScreenCommand", typeof(System.Windows.Input.ICommand), typeof(GarbeLiaViewer), new UIPropertyMetadata());

		public static readonly DependencyProperty RestoreFullScreenCommandProperty = DependencyProperty.Register("RestoreFullScreenCommand", typeof(System.Windows.Input.ICommand), typeof(GarbeLiaViewer), new UIPropertyMetadata());

		#region Constructor

		public GarbeLiaViewer()
		{
			InitializeComponent();
			// This uses the ActivationId value present at construction; Open computes it again
			// after activation.
			this.TrialMessage.Visibility = ActivationManager.IsTrial(this.ActivationId) ? Visibility.Visible : Visibility.Collapsed;
		}

		#endregion

		#region Properties

		[Category(CategoryName)]
		public string ActivationId
		{
			get { return (string) this.GetValue(ActivationIdProperty); }
			set { this.SetValue(ActivationIdProperty, value); }
		}

		[Category(CategoryName)]
		public bool IsAppBarPinned
		{
			get { return (bool) this.GetValue(IsAppBarPinnedProperty); }
			set { this.SetValue(IsAppBarPinnedProperty, value); }
		}

		[Category(CategoryName)]
		public bool IsAppBarOpened
		{
			get { return (bool)this.GetValue(IsAppBarOpenedProperty); }
			set { this.SetValue(IsAppBarOpenedProperty, value); }
		}

		[Category(CategoryName)]
		public string Title
		{
			get { return (string) this.GetValue(TitleProperty); }
			set { this.SetValue(TitleProperty, value); }
		}

		[Category(CategoryName)]
		public System.Windows.Input.ICommand SwitchFullScreenCommand
		{
			get { return (System.Windows.Input.ICommand)this.GetValue(SwitchFullScreenCommandProperty); }
			set { this.SetValue(SwitchFullScreenCommandProperty, value); }
		}

		[Category(CategoryName)]
		public System.Windows.Input.ICommand RestoreFullScreenCommand
		{
			get { return (System.Windows.Input.ICommand)this.GetValue(RestoreFullScreenCommandProperty); }
			set { this.SetValue(RestoreFullScreenCommandProperty, value); }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// When activation fails, only a message box is shown, and nothing happens when LayoutRoot
		/// has no MainViewModel. The host window, or the application's main window as a fallback,
		/// is passed to the view model and watched for closing.
		/// </summary>
		public void Open(string filePath, bool bForceStart = false)
		{
			if (!ActivationManager.Activate(this.ActivationId))
			{
				MessageBox.Show("Activation Error.");
				return;
			}
			this.TrialMessage.Visibility = ActivationManager.IsTrial(this.ActivationId) ? Visibility.Visible : Visibility.Collapsed;

			var viewModel = this.LayoutRoot.DataContext as MainViewModel;
			if (viewModel == null)
			{
				return;
			}
			Window window = (Window.GetWindow(this) ?? Application.Current.MainWindow);
			viewModel.TitleChanged += OnTitleChanged;
			viewModel.CurrentIndexChanged += OnTitleChanged;
			viewModel.Load(filePath, window, bForceStart);

			if (window != null)
			{
				// UserControlが所属するWindowを閉じると、UserControlが保有するViewModelも破棄する
				window.Closing += OnWindowClosing;
			}
		}

		#endregion

		#region Event handler methods

		/// <summary>
		/// Adds the one-based page position when a current index exists: PageIndex 4 with
		/// TotalPages 120 and title Novel gives "[5/120] Novel". Without an index, only the view
		/// model title is used.
		/// </summary>
		private void OnTitleChanged(object sender, EventArgs e)
		{
			var viewModel = this.LayoutRoot.DataContext as MainViewModel;
			if (viewModel == null)
			{
				return;
			}
			
			/*
			 * CurrentIndexChangedでプロパティにセットしているタイトル文字列のみだけでは、
			 * Windowのタイトルが更新されない可能性がある為、強制的にタイトル名も更新する。
			 */
			string title = "";
			if (viewModel.CurrentIndex != null)
			{
				title += "[" + (viewModel.CurrentIndex.PageIndex + 1) + "/" + viewModel.TotalPages + "] ";
			}
			this.Title = title + viewModel.Title;
		}


		private void OnWindowClosing(object sender, EventArgs args)
		{
			// Closing the window takes the same path as an SDK-wide release.
			OnSdkReleased(this, EventArgs.Empty);
		}

		private void OnSdkReleased(object sender, EventArgs args)
		{
			// Unsubscribing first stops the static event from holding a reference to this control.
			ViewerSdk.ReleaseEvent -= OnSdkReleased;

			var viewModel = this.LayoutRoot.DataContext as MainViewModel;
			if (viewModel == null)
			{
				return;
			}
			
			viewModel.TitleChanged -= OnTitleChanged;
			viewModel.CurrentIndexChanged -= OnTitleChanged;
			viewModel.Dispose();
		}

		private void OnLoaded(object sender, EventArgs e)
		{
			// Removing the handler before adding it keeps a single subscription when the control
			// is loaded more than once.
			ViewerSdk.ReleaseEvent -= OnSdkReleased;
			ViewerSdk.ReleaseEvent += OnSdkReleased;
			var source = PresentationSource.FromVisual(this);
			if (source != null)
			{
				var transform = source.CompositionTarget.TransformToDevice;
				// M11 is the horizontal device scale, for example 1.25 on a 120 DPI display.
				EnvironmentInfo.Dpi.Scale = transform.M11;
			}
		}

		private void OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			var viewModel = this.LayoutRoot.DataContext as MainViewModel;
			if (viewModel == null)
			{
				return;
			}
			// The view model receives the control's new size in device-independent units.
			viewModel.SetSize(e.NewSize.Width, e.NewSize.Height);
		}

		private void ContextMenu_Opened(object sender, RoutedEventArgs e)
		{
			var contextMenu = sender as ContextMenu;
			var viewModel = LayoutRoot.DataContext as MainViewModel;
			if (viewModel == null)
			{
				return;
			}
			// The menu is hidden when magnification is not visible, while trace zoom is on, or
			// when trace zoom was on before and is now off.
			if (!viewModel.MagnificationVisibleFlg 
				|| ( viewModel.IsTraceZoomMode )
				|| ( viewModel._isTraceZoomModeBefore && !viewModel.IsTraceZoomMode ) )
			{
				// 拡大/縮小等非表示対象
				contextMenu.Visibility = System.Windows.Visibility.Collapsed;
				contextMenu.IsOpen = false;
				return;
			}
			contextMenu.Visibility = System.Windows.Visibility.Visible;
			contextMenu.IsOpen = true;
			contextMenu.Focus();
		}

		#endregion
	}
}
