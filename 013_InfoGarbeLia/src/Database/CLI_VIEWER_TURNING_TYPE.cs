namespace Info.GarbeLia.Database
{
	/// <summary>
	/// ビューワ画面移動サイン
	/// </summary>
	public enum CLI_VIEWER_TURNING_TYPE
	{
		/// <summary> 原作品最適化 </summary>
		VIEWER_TURNING_ORIGINAL = 0,

		/// <summary> 縦書き最適化 </summary>
		VIEWER_TURNING_VERTICAL = 1,

		/// <summary> 横書き最適化 </summary>
		VIEWER_TURNING_HORIZONTAL = 2,
	}
}
