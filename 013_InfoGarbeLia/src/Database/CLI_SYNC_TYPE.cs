namespace Info.GarbeLia.Database
{
	/// <summary>
	/// 通信同期機能の同期種別
	/// </summary>
	public enum CLI_SYNC_TYPE
	{
		/// <summary> 本棚 </summary>
		SYNC_TYPE_BOOKSHELF = 0,

		/// <summary> スマート本棚 </summary>
		SYNC_TYPE_SHELF = 1,

		/// <summary> 書籍情報 </summary>
		SYNC_TYPE_BOOK = 2,

		/// <summary> 読書位置 </summary>
		SYNC_TYPE_READING = 3,

		/// <summary> 書き込み情報 </summary>
		SYNC_TYPE_ANNOTATION = 4,

	}
}
