/*
 * Runs text search over an EPUB by passing positions to EPUBLibrary and wrapping its results in
 * EPUBCharacterIndex values; a result of -1 from the library means no match. The query of the last
 * successful BeginSearch is kept in _text. SearchNext and SearchPrev continue only while _text
 * equals the text they are given, and DrawSearchResult highlights that query on a page.
 * CancelSearch clears it, which turns the highlight off.
 */
using GarbeLia.Core.Viewer.Core.Ebook.Engine.EPUB;
using System;
using System.Windows.Media;
using System.Windows;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.PageElement;

namespace GarbeLia.Core.Viewer.Core.Ebook.Engine.EPUB
{
	class EPUBSearchEngine : ISearchEngine
	{
		/// <summary>
		/// Alpha 126 of 255 makes the highlight about half transparent, so the text under it stays
		/// readable.
		/// </summary>
		static Color ResultBrushColor = Color.FromArgb(126, 245, 237, 34);

		EPUBLibrary _library;
		string _text;

		public EPUBSearchEngine(EPUBLibrary library)
		{
			_library = library;
		}

		public bool HighlightAlreadyDrawn => true;

		public ICharacterIndex BeginSearch(string text, ICharacterIndex start)
		{
			long startPos = (start as EPUBCharacterIndex).Index;
			long resultPos = _library.BeginSearch(text, startPos);
			// A miss forgets the query, so a later SearchNext with the same text starts over
			// through BeginSearch.
			if (resultPos == -1)
			{
				_text = null;
				return null;
			}

			_text = text;
			return new EPUBCharacterIndex(resultPos);
		}

		public ICharacterIndex SearchNext(string text, ICharacterIndex start)
		{
			// A new or changed query starts over from start instead of stepping on from the
			// previous match.
			if (_text != text)
			{
				return BeginSearch(text, start);
			}

			long startPos = (start as EPUBCharacterIndex).Index;
			long resultPos = _library.SearchNext(text, startPos);
			if (resultPos != -1)
			{
				return new EPUBCharacterIndex(resultPos);
			}

			// A miss here keeps _text, so the current query's highlight stays.
			return null;
		}

		public ICharacterIndex SearchPrev(string text, ICharacterIndex start)
		{
			if (_text != text)
			{
				return BeginSearch(text, start);
			}

			long startPos = (start as EPUBCharacterIndex).Index;
			long resultPos = _library.SearchPrev(text, startPos);
			if (resultPos != -1)
			{
				return new EPUBCharacterIndex(resultPos);
			}

			return null;
		}

		public void CancelSearch()
		{
			_text = null;
		}

		public void DrawSearchResult(RenderContext context, IPageElements pageElement, double magnification, double dpiScale)
		{
			if (string.IsNullOrWhiteSpace(_text))
			{
				return;
			}
			SolidColorBrush resultBrush = new SolidColorBrush(ResultBrushColor);
			resultBrush.Freeze();
			ScaleTransform scale = new ScaleTransform(magnification, magnification);
			var rects = pageElement.GetRect(_text);
			foreach (var rect in rects)
			{
				var scaledRect = rect;
				scaledRect.Transform(scale.Value);
				context.DrawRectangle(resultBrush, null, scaledRect);
			}
		}
	}
}
