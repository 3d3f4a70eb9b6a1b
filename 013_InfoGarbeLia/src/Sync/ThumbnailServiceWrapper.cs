using Info.GarbeLia.Database;

namespace Info.GarbeLia.Sync
{
	/// <summary>
	/// Thumbnail service: the download URLs of a store item's thumbnail in a given size and of a
	/// synced book's own thumbnail.
	/// </summary>
	public class ThumbnailServiceWrapper : CServiceWrapper
	{
		public string getStoreThumbnailURL(string itemId, int size) => Module1.CallServer<string>(this);

		public string getSyncThumbnailURL(string bookId, string key) => Module1.CallServer<string>(this);
	}
}
