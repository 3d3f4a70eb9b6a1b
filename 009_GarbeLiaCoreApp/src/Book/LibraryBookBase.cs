using GarbeLia.Core.App.Store.Import;
using GarbeLia.Core.Book;
using System;
using System.Collections.Generic;

namespace GarbeLia.Core.App.Book
{
	/// <summary>
	/// 本書情報
	/// </summary>
	public class LibraryBookBase : BookBase, IImporting
	{
		/// <summary>
		/// 表紙画像
		/// </summary>
		public string Thumbnail { get; set; }
		
		/// <summary>
		/// サムネイルのURL
		/// </summary>
		public string ThumbnailUrl { get; set; }
		
		/// <summary>
		/// 最終閲覧日
		/// </summary>
		public DateTime? LastReadingDate { get; set; }

		/// <summary>
		/// Ebook所有している場合はtrue、ECのみ購入はfalse
		/// </summary>
		public bool HasEbook { get; set; }

		/// <summary>
		/// ファイルパスのリスト
		/// </summary>
		public IEnumerable<string> Files { get; set; }

		/// <summary>
		/// インポート（データダウンロード済・格納中）かどうか
		/// </summary>
		public IImportProgress ImportProgress { get; set; }
	}
}
