namespace Info.GarbeLia.Database
{
	/// <summary>
	/// サムネイル端末種別
	/// </summary>
	public enum CLI_THUMBNAIL_DEVICE_TYPE
	{
		/// <summary> 元画像 </summary>
		THUMBNAIL_DEVICE_ORIGINAL = 0,

		/// <summary> iphone用（書棚） </summary>
		THUMBNAIL_DEVICE_IPHONE_COVER = 1,

		/// <summary> iphone用（本文） </summary>
		THUMBNAIL_DEVICE_IPHONE_BACKCOVER = 2,

		/// <summary> ipad用（書棚） </summary>
		THUMBNAIL_DEVICE_IPAD_COVER = 3,

		/// <summary> ipadpad用（本文） </summary>
		THUMBNAIL_DEVICE_IPAD_BACKCOVER = 4,

		/// <summary> android用（書棚） </summary>
		THUMBNAIL_DEVICE_ANDROID_COVER = 5,

		/// <summary> android用（本文） </summary>
		THUMBNAIL_DEVICE_ANDROID_BACKCOVER = 6,


		/// <summary> iphone4用（書棚） </summary>
		THUMBNAIL_DEVICE_IPHONE4_COVER = 5,

		/// <summary> iphone4用（本文） </summary>
		THUMBNAIL_DEVICE_IPHONE4_BACKCOVER = 6,

		/// <summary> ipad3用（書棚） </summary>
		THUMBNAIL_DEVICE_IPAD3_COVER = 7,

		/// <summary> ipad3用（本文） </summary>
		THUMBNAIL_DEVICE_IPAD3_BACKCOVER = 8,
	}
}
