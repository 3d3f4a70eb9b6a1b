/*
 * Groups the characters of one horizontal line and answers hit tests, selection rectangles and
 * text for points or serialized indexes. Point lookups scan _elements in insertion order, so their
 * left-to-right meaning holds only when characters were added from left to right. The
 * lessThanOtherLine flag decides how a point is treated. As a start, the result covers from the
 * point to the line end. As an end, it covers from the line start to the point.
 */
using GarbeLia.Core.Ebook.Engine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace GarbeLia.Core.Ebook.Engine.PageElement
{
	internal class HorizontalLineElements : ILineElements
	{
		/// <summary>
		/// Band from the top to the bottom of all elements; its X and Width stay those of the first
		/// element.
		/// </summary>
		public System.Windows.Rect _lineWidth = System.Windows.Rect.Empty;
		private System.Collections.Generic.List<CharacterElement> _elements = new System.Collections.Generic.List<CharacterElement>();

		public HorizontalLineElements(CharacterElement elem)
		{
			_elements.Add(elem);
			_lineWidth = elem.AttrRect;
		}

		public bool Add(CharacterElement elem)
		{
			if (elem == null || !elem.IsValid)
			{
				return false;
			}
			_elements.Add(elem);
			CalcLineWidth(elem.AttrRect);
			return true;
		}

		public bool Contains(System.Windows.Rect elemRect)
		{
			return Contains(_lineWidth, elemRect);
		}

		public bool Contains(string serializedCharIndex)
		{
			return System.Linq.Enumerable.Any(_elements, (e) => e.SerializedCharIndex == serializedCharIndex);
		}

		public static bool Contains(System.Windows.Rect lineWidth, System.Windows.Rect elemRect)
		{
			if (lineWidth.IsEmpty)
			{
				return true;
			}
			if (elemRect.Top <= lineWidth.Top && elemRect.Bottom <= lineWidth.Top)
			{
				return false;
			}
			if (elemRect.Top >= lineWidth.Bottom && elemRect.Bottom >= lineWidth.Bottom)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns Contains when Y is strictly inside the band, Greater when the point is at or
		/// above Top, and Less when it is at or below Bottom.
		/// </summary>
		public CompareResult CompareTo(System.Windows.Point pt)
		{
			if (_lineWidth.IsEmpty)
			{
				return CompareResult.Unknown;
			}
			if (_lineWidth.Top < pt.Y && pt.Y < _lineWidth.Bottom)
			{
				return CompareResult.Contains;
			}
			if (pt.Y <= _lineWidth.Top)
			{
				return CompareResult.Greater;
			}
			if (pt.Y >= _lineWidth.Bottom)
			{
				return CompareResult.Less;
			}
			return CompareResult.Unknown;
		}

		/// <summary>
		/// Returns Greater when this line's Top is at or below the other's, so equal tops also give
		/// Greater; a non-horizontal line gives Unknown.
		/// </summary>
		public CompareResult CompareTo(ILineElements line)
		{
			HorizontalLineElements horizontalLineElements = line as HorizontalLineElements;
			if (horizontalLineElements == null)
			{
				return CompareResult.Unknown;
			}
			if (_lineWidth.IsEmpty)
			{
				return CompareResult.Unknown;
			}
			if (_lineWidth.Top >= horizontalLineElements._lineWidth.Top)
			{
				return CompareResult.Greater;
			}
			return CompareResult.Less;
		}

		/// <summary>
		/// Example: a band of 10..30 and an element of 5..25 give Y 5 and Height 25 (5..30); a
		/// later element of 20..40 adds 10 to Height (5..40).
		/// </summary>
		private void CalcLineWidth(System.Windows.Rect elemRect)
		{
			if (elemRect.Top < _lineWidth.Top)
			{
				double num = _lineWidth.Top - elemRect.Top;
				_lineWidth.Y -= num;
				_lineWidth.Height += num;
			}
			if (elemRect.Bottom > _lineWidth.Bottom)
			{
				_lineWidth.Height += elemRect.Bottom - _lineWidth.Bottom;
			}
		}

		/// <summary>
		/// Width is stretched to the right edge of the last added element; a negative value makes
		/// the Rect setter throw ArgumentException, which yields width 0.
		/// </summary>
		public System.Windows.Rect GetRect()
		{
			if (_lineWidth.Width <= 0.0 || _lineWidth.Height <= 0.0)
			{
				return System.Windows.Rect.Empty;
			}
			System.Windows.Rect result = new System.Windows.Rect(_lineWidth.X, _lineWidth.Y, _lineWidth.Width, _lineWidth.Height);
			CharacterElement characterElement = System.Linq.Enumerable.LastOrDefault(_elements);
			if (characterElement != null)
			{
				try
				{
					result.Width = characterElement.AttrRect.Right - result.X;
				}
				catch (System.ArgumentException)
				{
					result.Width = 0.0;
				}
			}
			return result;
		}

		public System.Windows.Rect GetRect(System.Windows.Point pt, bool lessThanOtherLine)
		{
			bool isStartPoint = IsStartPoint(lessThanOtherLine);
			CharacterElement elem = GetElememt(pt, isStartPoint);
			return GetRect(elem, isStartPoint);
		}

		public System.Windows.Rect GetRect(System.Windows.Point pt1, System.Windows.Point pt2)
		{
			System.Windows.Point start = pt1;
			System.Windows.Point end = pt1;
			if (pt1.X <= pt2.X)
			{
				end = pt2;
			}
			else
			{
				start = pt2;
			}
			CharacterElement elemStart = GetElememt(start, isStartPoint: true);
			CharacterElement elemEnd = GetElememt(end, isStartPoint: false);
			return GetRect(elemStart, elemEnd);
		}

		public System.Windows.Rect GetRect(string serializedCharIndexStart, bool lessThanOtherLine)
		{
			CharacterElement elem = System.Linq.Enumerable.FirstOrDefault(_elements, (e) => e.SerializedCharIndex == serializedCharIndexStart);
			return GetRect(elem, IsStartPoint(lessThanOtherLine));
		}

		public System.Windows.Rect GetRect(string serializedCharIndexStart, string serializedCharIndexEnd)
		{
			CharacterElement elemStart = System.Linq.Enumerable.FirstOrDefault(_elements, (e) => e.SerializedCharIndex == serializedCharIndexStart);
			CharacterElement elemEnd = System.Linq.Enumerable.FirstOrDefault(_elements, (e) => e.SerializedCharIndex == serializedCharIndexEnd);
			return GetRect(elemStart, elemEnd);
		}

		/// <summary>
		/// As a start, spans from the element's left edge to the last element's right edge; as an
		/// end, spans from the line's X to the element's right edge. A null element gives a
		/// zero-width rect at the line's X.
		/// </summary>
		private System.Windows.Rect GetRect(CharacterElement elem, bool isStartPoint)
		{
			System.Windows.Rect result = new System.Windows.Rect(_lineWidth.X, _lineWidth.Y, 0.0, _lineWidth.Height);
			if (elem != null)
			{
				try
				{
					if (isStartPoint)
					{
						result.X = elem.AttrRect.Left;
						CharacterElement characterElement = System.Linq.Enumerable.LastOrDefault(_elements);
						result.Width = characterElement.AttrRect.Right - result.X;
					}
					else
					{
						result.Width = elem.AttrRect.Right - result.X;
					}
				}
				catch (System.ArgumentException)
				{
					result.Width = 0.0;
				}
			}
			return result;
		}

		/// <summary>
		/// A missing start keeps the line's X, and a missing end leaves width 0.
		/// </summary>
		public System.Windows.Rect GetRect(CharacterElement elemStart, CharacterElement elemEnd)
		{
			System.Windows.Rect result = new System.Windows.Rect(_lineWidth.X, _lineWidth.Y, 0.0, _lineWidth.Height);
			if (elemStart != null)
			{
				result.X = elemStart.AttrRect.Left;
			}
			if (elemEnd != null)
			{
				try
				{
					result.Width = elemEnd.AttrRect.Right - result.X;
				}
				catch (System.ArgumentException)
				{
					result.Width = 0.0;
				}
			}
			return result;
		}

		/// <summary>
		/// Null only when the line has no elements, because GetElememt falls back to the first or
		/// last element.
		/// </summary>
		public string GetIndex(System.Windows.Point pt, bool lessThanOtherLine)
		{
			CharacterElement elememt = GetElememt(pt, IsStartPoint(lessThanOtherLine));
			if (elememt == null)
			{
				return null;
			}
			return elememt.SerializedCharIndex;
		}

		public string GetText()
		{
			return string.Concat(System.Linq.Enumerable.Select(_elements, (e) => e.Unicode));
		}

		/// <summary>
		/// A start returns the text from the hit character to the line end; an end returns the text
		/// from the line start through that character.
		/// </summary>
		public string GetText(System.Windows.Point pt, bool lessThanOtherLine)
		{
			bool flag = IsStartPoint(lessThanOtherLine);
			CharacterElement characterElement = GetElememt(pt, flag);
			if (characterElement != null)
			{
				int num = _elements.IndexOf(characterElement);
				if (flag)
				{
					return string.Concat(System.Linq.Enumerable.Select(System.Linq.Enumerable.Skip(_elements, num), (e) => e.Unicode));
				}
				return string.Concat(System.Linq.Enumerable.Select(System.Linq.Enumerable.Take(_elements, num + 1), (e) => e.Unicode));
			}
			return null;
		}

		public string GetText(System.Windows.Point pt1, System.Windows.Point pt2)
		{
			System.Windows.Point start = pt1;
			System.Windows.Point end = pt1;
			if (pt1.X <= pt2.X)
			{
				end = pt2;
			}
			else
			{
				start = pt2;
			}
			CharacterElement characterElement = GetElememt(start, isStartPoint: true);
			CharacterElement characterElement2 = GetElememt(end, isStartPoint: false);
			if (characterElement == null || characterElement2 == null)
			{
				return null;
			}
			int num = _elements.IndexOf(characterElement);
			int num2 = _elements.IndexOf(characterElement2);
			// Indexes 2 and 4 give Skip 2 and Take 3, which is characters 2 to 4. If the end
			// precedes the start, the count is not positive and the result is empty.
			return string.Concat(System.Linq.Enumerable.Select(System.Linq.Enumerable.Take(System.Linq.Enumerable.Skip(_elements, num), num2 - num + 1), (e) => e.Unicode));
		}

		private bool IsStartPoint(bool lessThanOtherLine)
		{
			return lessThanOtherLine ? true : false;
		}

		/// <summary>
		/// A start picks the first element whose right edge lies right of X, and an end picks the
		/// last element whose right edge lies left of X. With right edges 10, 20 and 30 and X of
		/// 15, a start gets the second element and an end the first. With no match it falls back to
		/// the first or last element, and an empty line gives null.
		/// </summary>
		private CharacterElement GetElememt(System.Windows.Point pt, bool isStartPoint)
		{
			CharacterElement characterElement = null;
			characterElement = ((!isStartPoint) ? System.Linq.Enumerable.LastOrDefault(_elements, (e) => pt.X > e.AttrRect.Right) : System.Linq.Enumerable.FirstOrDefault(_elements, (e) => pt.X < e.AttrRect.Right));
			if (characterElement == null)
			{
				characterElement = ((!isStartPoint) ? System.Linq.Enumerable.LastOrDefault(_elements) : System.Linq.Enumerable.FirstOrDefault(_elements));
			}
			return characterElement;
		}
	}
}
