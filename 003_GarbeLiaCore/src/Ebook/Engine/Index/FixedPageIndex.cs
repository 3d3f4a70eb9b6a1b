/*
 * Zero-based page position that displays itself one-based, serializes as its decimal number and
 * orders by subtracting page numbers.
 */
using System;

namespace GarbeLia.Core.Ebook.Engine.Index
{
	public class FixedPageIndex : IPageIndex
	{
		public FixedPageIndex()
		{

		}

		public FixedPageIndex(int index)
		{
			this.PageIndex = index;
		}

		public string DisplayText
		{
			get
			{
				// PageIndex 0 displays as "1".
				return (PageIndex + 1).ToString();
			}
		}

		public int PageIndex { get; set; }



		public string Serialize()
		{
			return this.PageIndex.ToString();
		}

		public void Deserialize(string serializedData)
		{
			int index;
			// Text that is not an integer leaves the current PageIndex in place.
			if (int.TryParse(serializedData, out index))
			{
				this.PageIndex = index;
			}
		}

		public int CompareTo(IPageIndex other)
		{
			if (other == null) return 1;
			FixedPageIndex o = (FixedPageIndex)other;
			return (this.PageIndex - o.PageIndex);
		}

	}

}
