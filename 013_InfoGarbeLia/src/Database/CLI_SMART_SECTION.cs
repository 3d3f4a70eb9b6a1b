namespace Info.GarbeLia.Database
{
	/// <summary>
	/// スマート本棚絞込条件:アルファベット検索条件
	/// </summary>
	public enum CLI_SMART_SECTION
	{
		/// <summary>
		/// タイトル — A ～ Z
		/// </summary>
		SMART_TITLE_SECTION = 0,

		/// <summary>
		/// 登録日 — 索引英字
		/// </summary>
		SMART_REGIST_SECTION = 1,

		/// <summary>
		/// 最終読書日 — 索引英字(English)
		/// </summary>
		SAMART_READING_SECTION = 2,

		/// <summary>
		/// 著者名 — A ～ Z
		/// </summary>
		SMART_AUTHOR_SECTION = 3,
	}
}
