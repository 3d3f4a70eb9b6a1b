using System.Collections.Generic;
using GarbeLia.Core.Book;

namespace GarbeLia.Core.App.Book
{
	/// <summary>
	/// 本書情報(閲覧権限情報)
	/// </summary>
	public class BookWithAvailableLimit : BookBase
	{
		/// <summary>
		/// 書名カナ（表示用）
		/// </summary>
		public string TitleKana { get; set; }
		/// <summary>
		/// 著者
		/// </summary>
		public IEnumerable<Author> Authors { get; set; }
		/// <summary>
		/// 出版社
		/// </summary>
		public Publisher Publisher { get; set; }
		/// <summary>
		/// サムネイルのURL
		/// </summary>
		public string ThumbnailUrl { get; set; }
		/// <summary>
		/// アイテム（バージョン）情報
		/// </summary>
		public Item Item { get; set; }
		/// <summary>
		/// ファイルパスのリスト
		/// </summary>
		public IEnumerable<string> Files { get; set; }
		/// <summary>
		/// 閲覧権限情報
		/// </summary>
		public AvailableLimit AvailableLimit { get; set; }
	}
}
