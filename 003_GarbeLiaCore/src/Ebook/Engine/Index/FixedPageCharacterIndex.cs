/*
 * Character position that holds only a page number, stored and serialized as plain decimal text.
 */
using System;

namespace GarbeLia.Core.Ebook.Engine.Index
{
	public class FixedPageCharacterIndex : ICharacterIndex
	{
		public FixedPageCharacterIndex()
		{
		}

		public FixedPageCharacterIndex(int pageIndex)
		{
			this.PageIndex = pageIndex;
		}

		public int PageIndex { get; set; }



		public int Version
		{
			get
			{
				return 1;
			}
			set { }
		}

		public string Serialize()
		{
			return PageIndex.ToString();
		}

		public void Deserialize(string serializedData)
		{
			Deserialize(serializedData, Version);
		}

		public void Deserialize(string serializedData, int version)
		{
			int pi;
			// Unparsable text leaves PageIndex unchanged, and the version argument is never
			// consulted.
			if (int.TryParse(serializedData, out pi))
			{
				this.PageIndex = pi;
			}
		}


		public bool Upgrade()
		{
			return false;
		}

		public int CompareTo(ICharacterIndex other)
		{
			if (other == null) return 1;
			FixedPageCharacterIndex o = (FixedPageCharacterIndex)other;
			// Casts other to this type, so another ICharacterIndex implementation throws
			// InvalidCastException; page 5 against page 3 gives 2.
			return (this.PageIndex - o.PageIndex);
		}


	}
}
