/*
 * Event arguments carrying an optional page-index mapping supplied by whoever raises the event.
 */
using System;

namespace GarbeLia.Core.Ebook.Engine
{
	/// <summary>ページイベント引数クラス</summary>
	public class PageIndexUpdatedEventArgs : EventArgs
	{
		private readonly Func<IPageIndex, IPageIndex> _updatePageIndex;

		/// <summary>PageIndexUpdatedEventArgsのコンストラクタ</summary>
		public PageIndexUpdatedEventArgs(Func<IPageIndex, IPageIndex> updatePageIndex)
		{
			_updatePageIndex = updatePageIndex;
		}

		public IPageIndex UpdatePageIndex(IPageIndex pageIndex)
		{
			// A null function means no mapping, so the given index comes back unchanged.
			if (_updatePageIndex == null)
			{
				return pageIndex;
			}
			else
			{
				return _updatePageIndex(pageIndex);
			}
		}
	}
}
