using System;

namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
	/// <summary>Bookmark情報格納クラス</summary>
	public class Bookmark : IComparable<Bookmark>
	{
		/// <summary>ブックマーク種別</summary>
		public enum BookmarkType : short
		{
			/// <summary>
			/// These values are meant for the short Type property.
			/// </summary>
			Bookmark = 0,
			LastPage = 1
		}

		/// <summary>
		/// ブックマークを識別するID
		/// </summary>
		public string BookmarkId { get; set; }

		/// <summary>
		/// ブックマーク種別
		/// </summary>
		public short Type { get; set; }

		/// <summary>
		/// ブックマーク一覧に表示するタイトル
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// ブックマーク先の場所を特定するID
		/// </summary>
		public ICharacterIndex Index { get; set; }

		/// <summary>
		/// CompareTo Method
		/// </summary>
		public int CompareTo(Bookmark other)
		{
			// A null bookmark sorts before any other.
			if (other == null) return 1;
			// Orders by position; Index must be non-null.
			return Index.CompareTo(other.Index);
		}
	}
}
