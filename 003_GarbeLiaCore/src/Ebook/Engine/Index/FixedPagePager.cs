/*
 * Pager for fixed pages in which a character position is just the page number, so conversion in
 * either direction copies that number into the other index type.
 */
using System;

namespace GarbeLia.Core.Ebook.Engine.Index
{
	/// <summary>
	/// ページ連続型のＰＤＦなどに対応したパジネータ
	/// </summary>
	public class FixedPagePager : BasePager
	{

		public override IPageIndex CreatePageIndex(int index)
		{
			return new FixedPageIndex(index);
		}



		public override ICharacterIndex PageIndexToCharacterIndex(IPageIndex src)
		{
			if (src == null) return null;
			return new FixedPageCharacterIndex(src.PageIndex);
		}

		public override IPageIndex CharacterIndexToPageIndex(ICharacterIndex src)
		{
			FixedPageCharacterIndex ci = CastCI(src);
			if (ci == null) return null;

			return CreatePageIndex(ci.PageIndex);
		}

		private FixedPageCharacterIndex CastCI(ICharacterIndex index)
		{
			if (index == null) return null;
			// Gives null for any ICharacterIndex that is not a FixedPageCharacterIndex, and the
			// caller then returns null.
			return index as FixedPageCharacterIndex;
		}

	}

}
