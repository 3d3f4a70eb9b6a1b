/*
 * Character position held as one integer offset, serialized as decimal text and ordered by
 * subtracting offsets; the version is fixed at 1, and assignments to it are discarded.
 */
using System;

namespace GarbeLia.Core.Ebook.Engine.Index
{
	public class SimpleCharacterIndex : ICharacterIndex
	{
		public SimpleCharacterIndex()
		{
		}

		public SimpleCharacterIndex(int chIndex)
		{
			this.CharacterIndex = chIndex;
		}

		/// <summary>
		/// 文字配列の添え字。表示文字の位置ではないので注意。
		/// </summary>
		public int CharacterIndex { get; set; }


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
			return this.CharacterIndex.ToString();
		}

		public void Deserialize(string serializedData)
		{
			Deserialize(serializedData, Version);
		}

		public void Deserialize(string serializedData, int version)
		{
			int index;
			// Unlike FixedPageCharacterIndex, unparsable text throws InvalidFormatException and
			// leaves CharacterIndex unchanged; the version argument is not used.
			if (!int.TryParse(serializedData, out index))
			{
				throw new GarbeLia.Core.Ebook.InvalidFormatException();
			}
			this.CharacterIndex = index;
		}



		public bool Upgrade()
		{
			return false;
		}
		public int CompareTo(ICharacterIndex other)
		{
			if (other == null) return 1;
			SimpleCharacterIndex o = (SimpleCharacterIndex)other;
			return (this.CharacterIndex - o.CharacterIndex);
		}

	}
}
