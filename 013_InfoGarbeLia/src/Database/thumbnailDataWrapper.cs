/*
 * Holds a path, width, height and integer machine type for thumbnail data; it does not derive from
 * CCommonWrapper.
 */
namespace Info.GarbeLia.Database
{
	public class thumbnailDataWrapper
	{
		private string _colPath;
		public string colPath
		{
			get
			{
				return _colPath;
			}
			set
			{
				_colPath = value;
			}
		}

		/// <summary>
		/// Width and height here are strings, unlike the int sizes in ThumbnailWrapper.
		/// </summary>
		private string _colWidth;
		public string colWidth
		{
			get
			{
				return _colWidth;
			}
			set
			{
				_colWidth = value;
			}
		}

		private string _colHeight;
		public string colHeight
		{
			get
			{
				return _colHeight;
			}
			set
			{
				_colHeight = value;
			}
		}

		private int _machineType;
		public int machineType
		{
			get
			{
				return _machineType;
			}
			set
			{
				_machineType = value;
			}
		}
	}
}
