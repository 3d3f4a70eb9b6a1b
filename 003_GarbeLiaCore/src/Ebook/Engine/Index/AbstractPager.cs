/*
 * Adapts BasePager to caller-supplied delegates: creating a page index and converting between page
 * and character positions are each forwarded to a stored function, and BasePager's navigation
 * calls CreatePageIndex. The two-delegate constructor fixes creation to FixedPageIndex, while the
 * three-delegate constructor lets the caller choose. The delegates are stored as given, without
 * checks.
 */
using System;
using System.Linq;

namespace GarbeLia.Core.Ebook.Engine.Index
{
	public class AbstractPager : BasePager
	{
		private Func<int, IPageIndex> _funcCreatePI;
		private Func<IPageIndex, ICharacterIndex> _funcPIToCI;
		private Func<ICharacterIndex, IPageIndex> _funcCIToPI;

		/// <summary>
		/// 単純な関数の中での処理例：
		/// funcPIToCI = (index) => { return new SimpleCharacterIndex((index as FixedPageIndex).Index); }
		/// funcCIToPI = (index) => { return new FixedPageIndex((index as SimpleCharacterIndex).CharacterIndex); }
		/// funcCreatePI = (context) => { return new FixedPageIndex(context); }
		/// </summary>
		public AbstractPager(Func<IPageIndex, ICharacterIndex> funcPIToCI, Func<ICharacterIndex, IPageIndex> funcCIToPI)
		{
			// Default creator, so FirstPage, Next and Prev produce FixedPageIndex objects carrying
			// the requested zero-based number.
			_funcCreatePI = (index) => { return new FixedPageIndex(index); };
			_funcPIToCI = funcPIToCI;
			_funcCIToPI = funcCIToPI;
		}

		public AbstractPager(
				Func<int, IPageIndex> funcCreatePI,
				Func<IPageIndex, ICharacterIndex> funcPIToCI,
				Func<ICharacterIndex, IPageIndex> funcCIToPI
			)
		{
			_funcCreatePI = funcCreatePI;
			_funcPIToCI = funcPIToCI;
			_funcCIToPI = funcCIToPI;
		}

		public override IPageIndex CreatePageIndex(int index)
		{
			return _funcCreatePI(index);
		}

		public override ICharacterIndex PageIndexToCharacterIndex(IPageIndex src)
		{
			return _funcPIToCI(src);
		}

		public override IPageIndex CharacterIndexToPageIndex(ICharacterIndex src)
		{
			return _funcCIToPI(src);
		}
		
	}
}
