using System.Collections.Generic;
using GarbeLia.Core.App.Book;
using GarbeLia.Core.Book;

namespace GarbeLia.Core.Library.Models.Books
{
	/// <summary>
	/// Library本書情報
	/// </summary>
	[System.Reflection.Obfuscation(Feature = "properties renaming", ApplyToMembers = true)]
	public class LibraryBook : LibraryBookBase
	{
		/// <summary>
		/// 書名カナ（表示用）
		/// </summary>
		public string TitleKana { get; set; }
		/// <summary>
		/// シリーズ
		/// </summary>
		public string Series { get; set; }
		/// <summary>
		/// 出版日
		/// </summary>
		public string PublicationDate { get; set; }
		/// <summary>
		/// 著者
		/// </summary>
		public IEnumerable<Author> Authors { get; set; }
		/// <summary>
		/// 出版社
		/// </summary>
		public Publisher Publisher { get; set; }
		/// <summary>
		/// ジャンル
		/// </summary>
		public Genre Genre { get; set; }
		/// <summary>
		/// 評価
		/// </summary>
		public short? Rating { get; set; }
	}

	/// <summary>
	/// Library本書情報（アイテム付き）
	/// </summary>
	/// <typeparam name="TItem">アイテムの型（本書情報依存）</typeparam>
	public class LibraryBook<TItem> : LibraryBook
	{
		/// <summary>
		/// アイテム情報
		/// </summary>
		public IEnumerable<TItem> Items { get; set; }
	}
}
