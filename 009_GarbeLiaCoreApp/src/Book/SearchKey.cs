using System;

namespace GarbeLia.Core.App.Book
{
	/// <summary>
	/// 検索キー
	/// </summary>
	public class SearchKey
	{
		/// <summary>
		/// 部分一致時パターン置換をするかのフラグ
		/// </summary>
		public bool _usePartialMatch = false;

		/// <summary>
		/// フリーワード
		/// </summary>
		public string Freeword { get; set; }
		
		/// <summary>
		/// 部分一致
		/// </summary>
		public bool UsePartialMatch
		{
			// Backing field is public, so code can write it directly and skip this property.
			get { return _usePartialMatch; }
			set { _usePartialMatch = value; }
		}

		/// <summary>
		/// 書名
		/// </summary>
		public string Title { get; set; }
		
		/// <summary>
		/// 著者
		/// </summary>
		public string Author { get; set; }

		/// <summary>
		/// 著者カナ
		/// </summary>
		public string AuthorKana { get; set; }

		/// <summary>
		/// 出版社
		/// </summary>
		public string Publisher { get; set; }
		
		/// <summary>
		/// ジャンル
		/// </summary>
		public string Genre { get; set; }

		/// <summary>
		/// ジャンルID
		/// </summary>
		public string GenreId { get; set; }

		/// <summary>
		/// ISBN
		/// </summary>
		public string Isbn { get; set; }

		/// <summary>
		/// NDC
		/// </summary>
		public string Ndc { get; set; }
		
		/// <summary>
		/// 出版日(開始)
		/// </summary>
		public DateTime? PublicationDateBegin { get; set; }
		
		/// <summary>
		/// 出版日(以下)
		/// </summary>
		public DateTime? PublicationDateEnd { get; set; }
		
		/// <summary>
		/// 最終読書日(開始)
		/// </summary>
		public DateTime? LastReadingDateBegin { get; set; }
		
		/// <summary>
		/// 最終読書日(以下)
		/// </summary>
		public DateTime? LastReadingDateEnd { get; set; }

		/// <summary>
		/// 最終読書日の機能が有効だったか
		/// </summary>
		public bool IsLastReadingDateEnable { get; set; }

		/// <summary>
		/// 検索対象フォルダID
		/// </summary>
		public string ShelfId { get; set; }

		/// <summary>
		/// 検索対象フォルダ名
		/// </summary>
		public string ShelfName { get; set; }

		/// <summary>
		/// 検索キー設定
		/// </summary>
		public bool HasKey
		{
			get
			{
				// Any one non-blank text field or set date counts as a key. Whitespace-only text
				// counts as unset.
				if (!string.IsNullOrWhiteSpace(Freeword)) return true;
				if (!string.IsNullOrWhiteSpace(Title)) return true;
				if (!string.IsNullOrWhiteSpace(Author)) return true;
				if (!string.IsNullOrWhiteSpace(AuthorKana)) return true;
				if (!string.IsNullOrWhiteSpace(Publisher)) return true;
				if (!string.IsNullOrWhiteSpace(Genre)) return true;
				if (!string.IsNullOrWhiteSpace(GenreId)) return true;
				if (!string.IsNullOrWhiteSpace(Isbn)) return true;
				if (!string.IsNullOrWhiteSpace(Ndc)) return true;

				// A date bound counts even when IsLastReadingDateEnable is false; that flag is not
				// checked here.
				if (PublicationDateBegin != null) return true;
				if (PublicationDateEnd != null) return true;
				if (LastReadingDateBegin != null) return true;
				if (LastReadingDateEnd != null) return true;
				
				// ShelfName is not checked, so a name with no ShelfId gives false.
				if (!string.IsNullOrWhiteSpace(ShelfId)) return true;

				return false;
			}
		}
	}
}
