namespace Info.GarbeLia.Database
{
	/// <summary>
	/// Reading テーブルのデータを保持するクラス。
	/// </summary>
	public class ReadingWrapper : CCommonWrapper
	{
		/// <summary> 読書情報ID </summary>
		public int readingId;

		/// <summary> 書籍ID </summary>
		public int bookId;

		/// <summary> 文字サイズ </summary>
		public double fontSize;

		/// <summary> 中断時最終読書位置 </summary>
		public long lastIndex;

		/// <summary> 中断時最終読書時刻 </summary>
		public long lastDateTime;

		/// <summary> ビューワ画面移動サイン </summary>
		public CLI_VIEWER_TURNING_TYPE lastTurning;

	}
}
