/*
 * WPF user control with no logic of its own; its visuals and layout are declared in its XAML
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using GarbeLia.Core.Viewer.Views.Controls;

namespace GarbeLia.Core.Viewer.Views.Page
{
	public partial class ScrollSinglePage : UserControl
	{
		public ScrollSinglePage()
		{
			// Builds the control's element tree from the compiled XAML.
			this.InitializeComponent();
		}
	}
}
