/*
 * Buffers page elements in a container made by the target's Create and later flushes them into the
 * target. Write does nothing when the buffer is empty. Otherwise it sets the target's translation,
 * passes the buffer on through CopyTo and empties it, so a repeated Write adds nothing twice.
 * Dispose flushes with the constructor's magnification and offset, which default to 1.0 and 0.
 */
using System;

namespace GarbeLia.Core.Ebook.Engine.PageElement
{
	public class PageElementsWriter : System.IDisposable
	{
		private IPageElements _elements;
		private double _offsetX;
		private double _magnification = 1.0;

		public IPageElements TargetElements
		{
			get;
			private set;
		}

		public bool HasChar
		{
			get
			{
				return TargetElements.Count > 0;
			}
		}

		public PageElementsWriter(IPageElements elements)
		{
			_elements = elements;
			TargetElements = _elements.Create();
			TargetElements.Clear();
		}

		public PageElementsWriter(IPageElements elements, double magnification, double offsetX)
		{
			_elements = elements;
			_magnification = magnification;
			_offsetX = offsetX;
			TargetElements = _elements.Create();
			TargetElements.Clear();
		}

		public void Write(double magnification, double offsetX)
		{
			if (!HasChar)
			{
				return;
			}
			_elements.SetTranslate(magnification, offsetX, 0.0);
			TargetElements.CopyTo(_elements);
			TargetElements.Clear();
		}

		public void Dispose()
		{
			Write(_magnification, _offsetX);
		}
	}
}
