namespace GarbeLia.Core.Ebook.Engine
{
	/// <summary>アンカー情報</summary>
	public class Anchor
	{
		#region PublicMethod

		/// <summary>
		/// エンジンが表示する領域
		/// </summary>
		public Area View { get; set; }

		/// <summary>
		/// フロント側が表示する領域
		/// </summary>
		public Area Clip { get; set; }

		/// <summary>
		/// アンカー位置までスクロールするときのスピード
		/// </summary>
		public int? Speed { get; set; }

		/// <summary>
		/// スピード指定が有効かを返す
		/// </summary>
		public bool EnableSpeedControl { get; set; }

		/// <summary>
		/// アンカー保存時の書籍表示領域の横幅
		/// </summary>
		public int PageWidth { get; set; }

		/// <summary>
		/// アンカー保存時の書籍表示領域の高さ
		/// </summary>
		public int PageHeight { get; set; }


		#endregion

		/// <summary>
		/// アンカーサイズ情報
		/// </summary>
		public class Area
		{
			/// <summary>
			/// X座標
			/// </summary>
			public int Left { get; set; }
			/// <summary>
			/// Y座標
			/// </summary>
			public int Top { get; set; }
			/// <summary>
			/// 横幅
			/// </summary>
			public int Width { get; set; }
			/// <summary>
			/// 高さ
			/// </summary>
			public int Height { get; set; }
		}

		/// <summary>
		/// Sets whether an anchor's horizontal origin is its left edge or its centre.
		/// </summary>
		private enum AnchorOrigin
		{
			/// <summary>
			/// アンカーの横方向の原点が左側にある
			/// </summary>
			Left = 0x00,
			/// <summary>
			/// アンカーの横方向の原点が中央にある
			/// </summary>
			Center = 0x01
		}
	}
}
