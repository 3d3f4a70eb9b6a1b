/*
 * Describes one thumbnail of a book: its own id, the book id, a use type, a URL, and a path plus
 * integer height and width for each of three images, the original, the front cover and the back
 * cover. A public status field sits beside these properties. It derives from CCommonWrapper but,
 * unlike the author, genre and publisher wrappers, does not implement IDisposable.
 */
namespace Info.GarbeLia.Database
{
	public class ThumbnailWrapper : CCommonWrapper
	{
		private int _thumbnailId;
		public int thumbnailId
		{
			get
			{
				return _thumbnailId;
			}
			set
			{
				_thumbnailId = value;
			}
		}

		private int _bookId;
		public int bookId
		{
			get
			{
				return _bookId;
			}
			set
			{
				_bookId = value;
			}
		}

		/// <summary>
		/// Use type is a bare int; no named values for it appear here.
		/// </summary>
		private int _useType;
		public int useType
		{
			get
			{
				return _useType;
			}
			set
			{
				_useType = value;
			}
		}

		private string _url;
		public string url
		{
			get
			{
				return _url;
			}
			set
			{
				_url = value;
			}
		}

		/// <summary>
		/// The original, cover and back-cover groups each pair a path with its height and width,
		/// set independently of one another.
		/// </summary>
		private string _originalPath;
		public string originalPath
		{
			get
			{
				return _originalPath;
			}
			set
			{
				_originalPath = value;
			}
		}

		private int _originalHeight;
		public int originalHeight
		{
			get
			{
				return _originalHeight;
			}
			set
			{
				_originalHeight = value;
			}
		}

		private int _originalWidth;
		public int originalWidth
		{
			get
			{
				return _originalWidth;
			}
			set
			{
				_originalWidth = value;
			}
		}

		private string _coverPath;
		public string coverPath
		{
			get
			{
				return _coverPath;
			}
			set
			{
				_coverPath = value;
			}
		}

		private int _coverHeight;
		public int coverHeight
		{
			get
			{
				return _coverHeight;
			}
			set
			{
				_coverHeight = value;
			}
		}

		private int _coverWidth;
		public int coverWidth
		{
			get
			{
				return _coverWidth;
			}
			set
			{
				_coverWidth = value;
			}
		}

		private string _backCoverPath;
		public string backCoverPath
		{
			get
			{
				return _backCoverPath;
			}
			set
			{
				_backCoverPath = value;
			}
		}

		private int _backCoverHeight;
		public int backCoverHeight
		{
			get
			{
				return _backCoverHeight;
			}
			set
			{
				_backCoverHeight = value;
			}
		}

		private int _backCoverWidth;
		public int backCoverWidth
		{
			get
			{
				return _backCoverWidth;
			}
			set
			{
				_backCoverWidth = value;
			}
		}

		/// <summary>
		/// Status is a public field rather than a property, so it can be read and written without
		/// any accessor.
		/// </summary>
		public CLI_THUMBNAIL_STATUS status;
	}
}
