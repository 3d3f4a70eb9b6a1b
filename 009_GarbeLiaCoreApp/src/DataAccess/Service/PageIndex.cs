namespace GarbeLia.Core.App.DataAccess.Service
{
	/// <summary>
	/// ページ分割処理用インデックス情報
	/// </summary>
	public class PageIndex
	{
		/// <summary>
		/// 次のページ取得時に利用するインデックス文字列
		/// </summary>
		public string Next { get; set; }
		/// <summary>
		/// 指定位置からの取得の場合のインデックス数値
		/// </summary>
		public int? Index { get; set; }
		/// <summary>
		/// 取得件数
		/// </summary>
		public int? Num { get; set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="next">次のページ取得時に利用するインデックス文字列</param>
		/// <param name="index">指定位置からの取得の場合のインデックス</param>
		/// <param name="num">取得件数</param>
		private PageIndex(string next, int? index, int? num)
		{
			Next = next;
			Index = index;
			Num = num;
		}

		/// <summary>
		/// 次のページ取得時に利用するインデックス文字列で生成する
		/// </summary>
		/// <param name="next">次のページ取得時に利用するインデックス文字列</param>
		public static PageIndex CreateNext(string next)
		{
			// Holds only a cursor string; Index and Num stay null.
			return new PageIndex(next, null, null);
		}
		
		/// <summary>
		/// 次のページ取得時に利用するインデックス文字列と取得件数で生成する
		/// </summary>
		/// <param name="next">次のページ取得時に利用するインデックス文字列</param>
		/// <param name="num">先読みしていた場合の取得件数</param>
		public static PageIndex CreateNext(string next, int num)
		{
			return new PageIndex(next, null, num);
		}
		
		/// <summary>
		/// 指定位置からの取得用のインデックスで生成する
		/// </summary>
		/// <param name="index">指定位置からの取得の場合のインデックス</param>
		public static PageIndex CreateIndex(int index)
		{
			// Index and Next are never set together by these factories, so only one paging mode is
			// carried.
			return new PageIndex(null, index, null);
		}
		
		/// <summary>
		/// 指定位置からの取得用のインデックスと取得件数で生成する
		/// </summary>
		/// <param name="index">指定位置からの取得の場合のインデックス</param>
		/// <param name="num">取得件数</param>
		public static PageIndex CreateIndex(int index, int num)
		{
			return new PageIndex(null, index, num);
		}

		/// <summary>
		/// NextまたはIndex要素を持っているかどうか
		/// </summary>
		/// <returns>インデックスを持っているかどうか</returns>
		public bool HasIndex()
		{
			// A blank or whitespace Next counts as absent, so CreateNext("") and CreateNext("  ")
			// both give false here; Num alone never counts.
			if (string.IsNullOrWhiteSpace(Next) && !Index.HasValue) return false;

			return true;
		}
	}
}
