/*
 * Implements IPageElements with no stored characters: it always reports zero elements, accepts and
 * discards additions, and yields no rectangles or indices.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace GarbeLia.Core.Ebook.Engine.PageElement
{
	public class NullPageElements : IPageElements
	{
		public int Count
		{
			get { return 0; }
		}

		public void Clear()
		{
		}

		public void SetTranslate(Double magnification, Double offsetX, Double offsetY)
		{
		}

		public bool Add(char unicode, string serializedCharIndex, Rect rect, bool isVertical)
		{
			// Reports success although nothing is stored, so callers adding characters do not
			// treat the add as failed.
			return true;
		}

		public bool Add(char unicode, long serializedCharIndex, Rect rect, bool isVertical)
		{
			return true;
		}

		public IPageElements Create()
		{
			// Returns another empty instance, so elements made through Create stay empty as well.
			return new NullPageElements();
		}

		public void CopyTo(IPageElements pageElement)
		{
		}

		public IEnumerable<Rect> GetRect(Point pt1, Point pt2)
		{
			yield break;
		}

		public IEnumerable<Rect> GetRect(ICharacterIndex start, ICharacterIndex end)
		{
			yield break;
		}

		public IEnumerable<Rect> GetRect(ICharacterIndex start, ICharacterIndex end, bool hasPageBetweenAnnotations)
		{
			yield break;
		}

		public IEnumerable<Rect> GetRect(ICharacterIndex start, int length)
		{
			yield break;
		}

		public IEnumerable<Rect> GetRect(string searchText)
		{
			yield break;
		}

		public bool GetIndex(Point pt1, Point pt2, out string serializedCharIndex1, out string serializedCharIndex2, out string text)
		{
			// The out values are set to null and false is returned, meaning no characters were
			// found between the two points.
			serializedCharIndex1 = null;
			serializedCharIndex2 = null;
			text = null;
			return false;
		}
	}
}
