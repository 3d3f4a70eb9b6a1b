/*
 * Builds and draws a page's nombre line (book title plus page number) or the page number alone, in
 * a fixed small black Gothic font. The number is one-based, so PageIndex 0 prints as 1.
 */
using GarbeLia.Core.Ebook.Engine;

namespace GarbeLia.Core.Viewer.Models.BindingManager
{
	class Nombre
	{
		public Nombre(string bookTitle, IPageIndex pageIndex, bool isRightPage)
		{
			_bookTitle = bookTitle;
			_pageNum = (pageIndex.PageIndex + 1).ToString();
			_isRightPage = isRightPage;
		}
		protected const double NOMBRE_OFFSET = 10.0;
		protected const double NOMBRE_FONTSIZE = 9.0;
		protected const double NOMBRE_MARGIN = 1.0;

		private string _bookTitle;
		private string _pageNum;
		private bool _isRightPage;

		/// <summary>
		/// Right pages put the title first, as "Title  12"; other pages put the number first, as
		/// "12  Title", with two spaces between.
		/// </summary>
		private string NombreText { get { return _isRightPage ? _bookTitle + "  " + _pageNum : _pageNum + "  " + _bookTitle; } }

		public void DrawNombre(RenderContext renderContext, IRenderer renderer, ICanvasSize canvasSize)
		{
			Draw(NombreText, renderContext, renderer, canvasSize);
		}

		public void DrawPageNumber(RenderContext renderContext, IRenderer renderer, ICanvasSize canvasSize)
		{
			Draw(_pageNum, renderContext, renderer, canvasSize);
		}

		private void Draw(string nombre, RenderContext renderContext, IRenderer renderer, ICanvasSize canvasSize)
		{
			renderContext.SetFont(renderer.Font.Gothic);
			renderContext.SetFontSize(NOMBRE_FONTSIZE);
			renderContext.SetTextColor(System.Windows.Media.Colors.Black);
			// The text starts 10 units in and spans the physical page width less both offsets; for
			// example, a page 900 wide gives 880.
			renderContext.DrawText(nombre, NOMBRE_OFFSET, NOMBRE_OFFSET, canvasSize.PhysicalPageSize.Width - NOMBRE_OFFSET - NOMBRE_OFFSET, NOMBRE_MARGIN, _isRightPage);
		}
	}
}
