using System.Security;

namespace GarbeLia.Core.App.DataAccess.Service
{
	/// <summary>
	/// ストアサーバのコードを定義する
	/// </summary>
	public enum BookType
	{
		/// <summary>
		/// The order sets the enum values, Japanese being 0, so do not reorder these.
		/// </summary>
		Japanese,	// Japanese:和書
		Foreign		// Foreign:洋書
	}

	/// <summary>
	/// 権限情報同期の種別
	/// </summary>
	public enum SyncType
	{
		/// <summary>
		/// Explicit values start at 1, so default(SyncType), which is 0, matches no member.
		/// </summary>
		Shelf			= 1,
		Book			= 2,
		BookMark		= 3,
		Annotation		= 4,
		BookShelf		= 5,
		SmartBookShelf	= 6
	}
}
