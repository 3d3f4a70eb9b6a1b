/*
 * Walks zero-based page numbers bounded by TotalPage and builds each new position through the
 * subclass's CreatePageIndex; subclasses also supply the conversions between page and character
 * positions. TotalPage must be set before Next or HasNext can advance, because its default of 0
 * stops both at once.
 */
using System;

namespace GarbeLia.Core.Ebook.Engine.Index
{
    public abstract class BasePager : IPager
    {


		public IPageIndex FirstPage()
		{
			return CreatePageIndex(0);
		}


		public bool HasNext(IPageIndex currentIndex)
		{
			if (currentIndex != null
				&& currentIndex.PageIndex + 1 < TotalPage)
			{
				return true;
			}
			return false;
		}

		public IPageIndex Next(IPageIndex currentIndex)
		{
			if (currentIndex == null) return null;
			// With TotalPage 3, page 1 yields page 2, and page 2 yields null because 3 is not
			// below 3.
			if (currentIndex.PageIndex + 1 < TotalPage)
			{
				return CreatePageIndex(currentIndex.PageIndex + 1);
			}
			return null;
		}

		public bool HasPrev(IPageIndex currentIndex)
		{
			if (currentIndex != null
				&& currentIndex.PageIndex > 0)
			{
				return true;
			}
			return false;
		}

		public IPageIndex Prev(IPageIndex currentIndex)
		{
			if (currentIndex == null) return null;
			if (currentIndex.PageIndex > 0)
			{
				return CreatePageIndex(currentIndex.PageIndex - 1);
			}
			return null;
		}


		public int TotalPage { get; set; }

        public abstract IPageIndex CreatePageIndex(int index);

        public abstract ICharacterIndex PageIndexToCharacterIndex(IPageIndex src);

        public abstract IPageIndex CharacterIndexToPageIndex(ICharacterIndex src);
    }
}
