/*
 * A library book that also records its shelf position.
 */
using GarbeLia.Core.Book;

namespace GarbeLia.Core.App.Book
{
	public class ShelfBook : LibraryBookBase
	{
		/// <summary>
		/// 書架情報内での位置
		/// </summary>
		public BookPosition Position { get; set; }
	}
}
