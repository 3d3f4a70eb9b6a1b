using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ValviZo
{
	/// <summary>
	/// BookInfoReviewView.xaml에 대한 상호 작용 논리
	/// </summary>
	public sealed partial class BookInfoReviewView : UserControl
	{
		public BookInfoReviewView()
		{
			this.InitializeComponent();

		}
	}
}
