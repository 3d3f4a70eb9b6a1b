/*
 * Declares page placement and navigation: PageAllocate names where a page sits, and
 * IBindingManager takes an IEngine with the current IPageIndex to size pages, step left, right,
 * next or previous, report placement, render and hit-test.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.PageElement;

namespace GarbeLia.Core.Viewer.Models.BindingManager
{
	/// <summary>
	/// Placement values stored as a short, with None as the default zero.
	/// </summary>
	enum PageAllocate : short
	{
		None,
		Left,
		Right,
		Spread,
		Center,
	}

	interface IBindingManager
	{
		void SetPageWidth( IEngine engine, double windowWidth );
		void SetPageHeight( IEngine engine, double windowHeight );
		IPageIndex GoToLeftPage( IEngine engine, IPageIndex currentIndex );
		IPageIndex GoToRightPage( IEngine engine, IPageIndex currentIndex );
		IPageIndex GoToNextPage( IEngine engine, IPageIndex currentIndex );
		IPageIndex GoToPrevPage( IEngine engine, IPageIndex currentIndex );
		bool HasLeftPage( IEngine engine, IPageIndex currentIndex );
		bool HasRightPage( IEngine engine, IPageIndex currentIndex );
		bool HasNextPage( IEngine engine, IPageIndex currentIndex );
		bool HasPrevPage( IEngine engine, IPageIndex currentIndex );
		PageAllocate GetPageAllocate( IEngine engine, IPageIndex currentIndex );
		/// <summary>
		/// Render returns the drawn area through renderedRect along with the image; HitTest takes
		/// the same window size and magnification plus a point, and returns a PageLink.
		/// </summary>
		ImageSource Render( IEngine engine, IPageIndex currentIndex, double windowWidth, double windowHeight, double magnification, string nombre, IPageElements elements, out Rect renderedRect );
		/// <summary>
		/// Returns page numbers as ints and reports their placement through the out parameter.
		/// </summary>
		IEnumerable<int> GetRenderingPages( IEngine engine, IPageIndex currentIndex, out PageAllocate pageAllocate );
		PageLink HitTest( IEngine engine, IPageIndex currentIndex, double windowWidth, double windowHeight, double magnification, Point pt );
	}
}
