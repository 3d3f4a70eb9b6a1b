/*
 * Holds how a bookshelf background is drawn: its kind, its name, four colour strings, two image
 * resources, a local path and a URL. The copy constructor lets one preset be copied field by field
 * into a separate instance.
 */
namespace Info.GarbeLia.Database
{
	/// <summary>
	/// How a bookshelf is drawn: a plain colour, a palette colour, or a design image.
	/// </summary>
	public class BookShelfBackgroundDataWrapper : CCommonWrapper
	{
		public CLI_BOOKSHELF_BACKGROUND_TYPE backgroundType;
		public string backgroundName;
		public string backgroundColor;
		public string labelFontColor;
		public string lineColor;
		public string fontColor;
		public string bgImageRes;
		public string sampleImageRes;
		public string backgroundPath;
		public string backgroundUrl;

		public BookShelfBackgroundDataWrapper()
		{
		}

		/// <summary>
		/// Copies all ten fields one by one, so later assignments to either object do not affect
		/// the other.
		/// </summary>
		public BookShelfBackgroundDataWrapper(BookShelfBackgroundDataWrapper src)
		{
			backgroundType = src.backgroundType;
			backgroundName = src.backgroundName;
			backgroundColor = src.backgroundColor;
			labelFontColor = src.labelFontColor;
			lineColor = src.lineColor;
			fontColor = src.fontColor;
			bgImageRes = src.bgImageRes;
			sampleImageRes = src.sampleImageRes;
			backgroundPath = src.backgroundPath;
			backgroundUrl = src.backgroundUrl;
		}
	}
}
