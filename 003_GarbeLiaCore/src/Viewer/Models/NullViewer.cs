/*
 * Do-nothing IViewer that Controller.Viewer falls back to; page jumps, messages and dialog closing
 * are ignored.
 */
using System.Windows.Threading;

namespace GarbeLia.Core.Viewer.Models
{
	class NullViewer : IViewer
	{
		public void PageJump(Ebook.Engine.IPageIndex index, bool stackHistory, bool keepSerchIndex)
		{
		}

		public void PageJump(Ebook.Engine.ICharacterIndex index, bool stackHistory, bool keepSerchIndex)
		{
		}

		public void ShowMessage(string message)
		{
		}

		public void CloseDialog()
		{
		}
	}
}
