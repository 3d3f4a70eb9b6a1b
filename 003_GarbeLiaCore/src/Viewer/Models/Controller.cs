/*
 * Global access points for the viewer, bookmark and text-function services. Each getter falls back
 * to a do-nothing null object created on first read, so it never returns null, even after null has
 * been assigned.
 */
namespace GarbeLia.Core.Viewer.Models
{
	class Controller
	{
		static IViewer _viewer;
		public static IViewer Viewer
		{
			get => _viewer ?? (_viewer = new NullViewer());
			set => _viewer = value;
		}

		static IBookmark _bookmark;
		public static IBookmark Bookmark
		{
			get => _bookmark ?? (_bookmark = new NullBookmark());
			set => _bookmark = value;
		}

		static Ebook.Engine.ITextFunction _textFunction;
		public static Ebook.Engine.ITextFunction TextFunction
		{
			set => _textFunction = value;
			get => _textFunction ?? (_textFunction = new Ebook.Engine.NullTextFunction());
		}
	}

}
