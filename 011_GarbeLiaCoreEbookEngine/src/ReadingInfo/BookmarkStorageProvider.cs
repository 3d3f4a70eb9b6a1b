/*
 * Static bookmark storage factory; while it is null, bookmark managers run without storage.
 */
namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
	public class BookmarkStorageProvider
	{
		/// <summary>
		/// ブックマーク情報にアクセスするためのインスタンスのファクトリー
		/// </summary>
		public static IBookmarkStorageFactory Factory { get; set; }
	}
}
