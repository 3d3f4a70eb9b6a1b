/*
 * Code-behind whose only work is loading the control's XAML layout.
 */
using System.Windows.Controls;

namespace GarbeLia.Core.Viewer
{
	/// <summary>
	/// PageImage.xaml の相互作用ロジック
	/// </summary>
	public partial class PageImage : UserControl
	{
		public PageImage()
		{
			this.InitializeComponent();
		}
	}
}
