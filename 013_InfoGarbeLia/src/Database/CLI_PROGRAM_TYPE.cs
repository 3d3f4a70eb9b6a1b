namespace Info.GarbeLia.Database
{
	/// <summary>
	/// 原作国区分
	/// </summary>
	public enum CLI_PROGRAM_TYPE
	{
		/// <summary>
		/// 邦書
		/// </summary>
		PROGRAM_TYPE_JAPANESE = 0,

		/// <summary>
		/// 洋書
		/// </summary>
		PROGRAM_TYPE_FOREIGN = 1,
		VALUE_LIST_PROGRAM_TYPE_BOOK = PROGRAM_TYPE_JAPANESE, VALUE_LIST_PROGRAM_TYPE_MAGAZINE = PROGRAM_TYPE_FOREIGN,
	}
}
