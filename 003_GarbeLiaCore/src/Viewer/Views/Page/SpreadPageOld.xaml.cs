/*
 * WPF user control with no logic of its own; all its content is declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using GarbeLia.Core.Viewer.Views.Controls;

namespace GarbeLia.Core.Viewer.Views.Page {
	public partial class SpreadPageOld : UserControl {
		public SpreadPageOld() {
			// Creates the element tree described by the compiled XAML.
			this.InitializeComponent();
		}
	}
}
