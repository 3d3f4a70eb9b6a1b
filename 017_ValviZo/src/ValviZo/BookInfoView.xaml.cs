/*
 * Once loaded, passes the page-render-complete callback of a BookInfoViewModel DataContext to the
 * viewer SDK.
 */
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using ViewerSDK;

namespace ValviZo
{
	/// <summary>
	/// BookInfoView.xaml에 대한 상호 작용 논리
	/// </summary>
	public sealed partial class BookInfoView : UserControl
	{
		private BookInfoViewModel _bivm = null;

		public BookInfoView()
		{
			this.InitializeComponent();

		}

		/// <summary>
		/// Registers only when the DataContext is a BookInfoViewModel; a null or other context
		/// registers nothing.
		/// </summary>
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			if (this.DataContext != null)
			{
				_bivm = this.DataContext as BookInfoViewModel;
				if (_bivm != null)
				{
					ViewerSdk.SetFuncOnPageRendrerComplete(_bivm.OnPageRendrerComplete);
				}
			}
		}
	}
}
