/*
 * Describes one laid-out character: its code unit, bounding rect, writing direction and a
 * serialized position string.
 */
using System;
using System.Windows;

namespace GarbeLia.Core.Ebook.Engine.PageElement
{
	public class CharacterElement
	{
		public char Unicode
		{
			get;
			set;
		}

		public bool IsVertical
		{
			get;
			set;
		}

		public string SerializedCharIndex
		{
			get;
			set;
		}

		public System.Windows.Rect AttrRect
		{
			get;
			set;
		}

		/// <summary>
		/// Valid only when SerializedCharIndex parses as a non-negative Int64: '12' passes, while
		/// '-1', 'abc', empty and null fail.
		/// </summary>
		public bool IsValid
		{
			get
			{
				long result = -1L;
				if (!System.Int64.TryParse(SerializedCharIndex, out result))
				{
					result = -1L;
				}
				return !System.String.IsNullOrWhiteSpace(SerializedCharIndex) && !(result < 0L);
			}
		}

		public CharacterElement(char unicode, string serializedCharIndex, System.Windows.Rect rect, bool isVertical)
		{
			Unicode = unicode;
			SerializedCharIndex = serializedCharIndex;
			AttrRect = rect;
			IsVertical = isVertical;
		}
	}
}
