/*
 * Declares viewer actions: jump to a page or character index with history and search flags, show a
 * message, and close a dialog.
 */
using System.Windows;
using GarbeLia.Core.Ebook.Engine;

namespace GarbeLia.Core.Viewer.Models
{
	interface IViewer
	{
		void PageJump( IPageIndex index, bool stackHistory, bool keepSerchIndex );
		void PageJump( ICharacterIndex index, bool stackHistory, bool keepSerchIndex );
		void ShowMessage( string message );
		void CloseDialog();
	}
}
