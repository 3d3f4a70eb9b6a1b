/*
 * Steps through a PDF page by page with PDFCharacterIndex values whose character part is always 0,
 * bounded by TotalPage; since page and character positions share that type, converting between
 * them clones the index.
 */
using GarbeLia.Core.Ebook.Engine.ReadingInfo;

namespace GarbeLia.Core.Ebook.Engine.PDF
{
	public class PDFPager : IPager
	{
		public PDFPager()
		{
		}
		#region IPager メンバ

		public int TotalPage { get; set; }

		public IPageIndex FirstPage()
		{
			return new PDFCharacterIndex(0, 0);
		}

		/// <summary>
		/// With TotalPage 10, page 8 has a next page and page 9 does not. A null index gives false,
		/// while an index of another type throws at the cast.
		/// </summary>
		public bool HasNext(IPageIndex currentIndex)
		{
			PDFCharacterIndex ind = (PDFCharacterIndex)currentIndex;
			return ind != null && ind.PageIndex + 1 < TotalPage;
		}

		public IPageIndex Next(IPageIndex currentIndex)
		{
			PDFCharacterIndex ind = (PDFCharacterIndex)currentIndex;
			if (ind == null || ind.PageIndex + 1 >= TotalPage)
			{
				return null;
			}
			return new PDFCharacterIndex(ind.PageIndex + 1, 0);
		}

		public bool HasPrev(IPageIndex currentIndex)
		{
			PDFCharacterIndex ind = (PDFCharacterIndex)currentIndex;
			return ind != null && ind.PageIndex > 0;
		}

		public IPageIndex Prev(IPageIndex currentIndex)
		{
			PDFCharacterIndex ind = (PDFCharacterIndex)currentIndex;
			if (ind == null || ind.PageIndex <= 0)
			{
				return null;
			}
			return new PDFCharacterIndex(ind.PageIndex - 1, 0);
		}

		/// <summary>
		/// The index is not checked against TotalPage.
		/// </summary>
		public IPageIndex CreatePageIndex(int index)
		{
			return new PDFCharacterIndex(index, 0);
		}

		public ICharacterIndex PageIndexToCharacterIndex(IPageIndex src)
		{
			PDFCharacterIndex ind = (PDFCharacterIndex)src;
			if (ind == null) return null;
			return ind.clone();
		}

		public IPageIndex CharacterIndexToPageIndex(ICharacterIndex src)
		{
			PDFCharacterIndex ind = (PDFCharacterIndex)src;
			if (ind == null) return null;
			return ind.clone();
		}
		#endregion
	}
}
