/*
 * WPF user control whose code-behind adds no behavior; everything it shows is defined by its XAML
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using GarbeLia.Core.Viewer.Views.Controls;
using System.Windows.Resources;

namespace GarbeLia.Core.Viewer.Views.Page
{
	public partial class SpreadPage : UserControl
	{
		public SpreadPage()
		{
			// Loads the compiled XAML, so child elements exist only after this returns.
			this.InitializeComponent();
		}
	}
}
