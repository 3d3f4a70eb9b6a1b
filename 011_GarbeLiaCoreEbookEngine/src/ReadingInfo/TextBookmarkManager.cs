/*
 * Bookmark manager that passes each added bookmark through a converter before the base class
 * stores and sorts it.
 */
using System;

namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
	public class TextBookmarkManager<T> : BookmarkManager<T>
		where T : ICharacterIndex, new()
	{
		public TextBookmarkManager(String id, Func<Bookmark, Bookmark> indexConverter)
			: base(id)
		{
			_indexConverter = indexConverter;
		}

		private Func<Bookmark, Bookmark> _indexConverter;

		public override void AddBookmark(Bookmark bookmark)
		{
			var characterBookmark = _indexConverter(bookmark);
			// The unconverted bookmark is dropped from the list, so only the converted one
			// remains.
			Bookmarks.Remove(bookmark);
			base.AddBookmark(characterBookmark);
		}

		/// <summary>
		///     インデックス変換処理を解放する。
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			_indexConverter = null;
		}
	}
}
