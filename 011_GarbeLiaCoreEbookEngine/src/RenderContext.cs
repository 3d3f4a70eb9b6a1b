/*
 * Wraps a drawing canvas for rendering a page. Nearly every method forwards to a
 * DrawingVisualCanvas, which is created on first use from the constructor's size and optional DPI.
 * Callers set up font, colour, direction and magnification, push opacity or transforms, draw, pop,
 * and read the result with GetBitmapSource. Character drawing and glyph measuring first turn off
 * vertical glyphs for ASCII letters and digits. Dispose releases the canvas.
 */
using GarbeLia.Core.Ebook.Engine.Canvas;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GarbeLia.Core.Ebook.Engine
{
	public class RenderContext : IDisposable
	{
		/// <summary>
		/// Without a DPI, Dpi stays null and the canvas is later built with the two-argument
		/// constructor.
		/// </summary>
		public RenderContext(double width, double height)
		{
			Width = width;
			Height = height;
			Magnification = 1.0;
		}

		public RenderContext(double width, double height, double dpi)
		{
			Width = width;
			Height = height;
			Dpi = dpi;
			Magnification = 1.0;
		}
		#pragma warning disable
		#region Canvas

		public double Width { get; private set; }

		public double Height { get; private set; }

		public double? Dpi { get; private set; }

		public double Magnification { get; private set; }

		private ICanvas Canvas
		{
			get
			{
				if (_canvas == null)
				{
					// Dpi picks the canvas constructor once; every later call reuses that same
					// canvas.
					if (Dpi == null)
					{
						_canvas = new DrawingVisualCanvas(Width, Height);
					}
					else
					{
						_canvas = new DrawingVisualCanvas(Width, Height, Dpi.Value);
					}
				}
				return _canvas ?? (_canvas = new DrawingVisualCanvas(Width, Height));
			}
		}

		private ICanvas _canvas;

		public void Reallocate(double width, double height)
		{
			// Only the canvas is resized; Width, Height and Dpi keep their constructor values.
			Canvas.Reallocate(width, height);
		}

		public void Reallocate(double width, double height, double dpi)
		{
			Canvas.Reallocate(width, height, dpi);
		}

		public double SetMagnification(double magnification)
		{
			// Magnification is stored before forwarding, and the canvas's return value is passed
			// back to the caller.
			Magnification = magnification;
			return Canvas.SetMagnification(Magnification);
		}

		public void Clear()
		{
			Canvas.Clear();
		}

		public FlowDirection SetTextDirection(FlowDirection direction)
		{
			return Canvas.SetTextDirection(direction);
		}

		public void SetFont(Font.FontCollection.FontWithStyle font)
		{
			Canvas.SetFont(font);
		}

		public Color SetTextColor(Color color)
		{
			return Canvas.SetTextColor(color);
		}

		public void PushOpacity(Double opacity)
		{
			Canvas.PushOpacity(opacity);
		}

		public void PushOpacityMask(Brush opacityMask)
		{
			Canvas.PushOpacityMask(opacityMask);
		}

		public double SetFontSize(double fontSize)
		{
			return Canvas.SetFontSize(fontSize);
		}

		public double SetFontEmSize(double fontEmSize)
		{
			return Canvas.SetFontEmSize(fontEmSize);
		}

		public void PushTransform(Transform transform)
		{
			Canvas.PushTransform(transform);
		}

		public void PushTransformNoScale(Transform transform)
		{
			Canvas.PushTransformNoScale(transform);
		}

		public void Pop()
		{
			Canvas.Pop();
		}

		public void DrawText(string text, double x, double y, double width, double margin, bool isRightAlignment)
		{
			Canvas.DrawText(text, x, y, width, margin, isRightAlignment);
		}

		public void DrawCharacter(char ch, bool useVertGlyph, double x, double y)
		{
			// Example: 'A' or '7' is drawn with useVertGlyph false even if true was passed, while
			// a full-width 'Ａ' is outside these ranges and keeps the caller's choice.
			if (IsAlnum(ch))
			{
				//? 縦書き時にアルファベットを回転しない環境依存文字を
				//  対象テキストにしないようにする
				useVertGlyph = false;
			}
			Canvas.DrawCharacter(ch, useVertGlyph, x, y);
		}

		public void DrawCharacterOnBaseline(char ch, bool useVertGlyph, double x, double y)
		{
			if (IsAlnum(ch))
			{
				//? 縦書き時にアルファベットを回転しない環境依存文字を
				//  対象テキストにしないようにする
				useVertGlyph = false;
			}
			Canvas.DrawCharacterOnBaseline(ch, useVertGlyph, x, y);
		}

		public void DrawCharacterImage(ImageSource chImage, Rect rectangle, Color foreground)
		{
			Canvas.DrawCharacterImage(chImage, rectangle, foreground);
		}

		public double GetHorizontalBaseline()
		{
			return Canvas.GetHorizontalBaseline();
		}

		public Size GetGlyphOutlineSize(char ch, bool isVert)
		{
			if (IsAlnum(ch))
			{
				//? 縦書き時にアルファベットを回転しない環境依存文字を
				//  対象テキストにしないようにする
				isVert = false;
			}
			return Canvas.GetGlyphOutlineSize(ch, isVert);
		}

		/// <summary>
		/// This static form measures with an explicit font and em size, so it needs no context or
		/// canvas.
		/// </summary>
		public static Size GetGlyphOutlineSize(Font.FontCollection.FontWithStyle font, char ch, bool isVert, double fontEmSize)
		{
			if (IsAlnum(ch))
			{
				//? 縦書き時にアルファベットを回転しない環境依存文字を
				//  対象テキストにしないようにする
				isVert = false;
			}
			return DrawingVisualCanvas.GetGlyphOutlineSize(font, ch, isVert, fontEmSize);
		}

		private static bool IsAlnum(char ch)
		{
			// Only ASCII a–z, A–Z and 0–9 match; accented, full-width and all other characters
			// return false.
			return ('a' <= ch && ch <= 'z') || ('A' <= ch && ch <= 'Z') || ('0' <= ch && ch <= '9');
		}

		public void DrawImage(ImageSource imageSource, Rect rectangle)
		{
			Canvas.DrawImage(imageSource, rectangle);
		}

		public void DrawEllipse(Brush brush, Pen pen, Point center, double radiusX, double radiusY)
		{
			Canvas.DrawEllipse(brush, pen, center, radiusX, radiusY);
		}

		public void DrawLine(Pen pen, Point point0, Point point1)
		{
			Canvas.DrawLine(pen, point0, point1);
		}

		public void DrawRectangle(Brush brush, Pen pen, Rect rectangle)
		{
			Canvas.DrawRectangle(brush, pen, rectangle);
		}

		public void DrawRoundedRectangle(Brush brush, Pen pen, Rect rectangle, double radiusX, double radiusY)
		{
			Canvas.DrawRoundedRectangle(brush, pen, rectangle, radiusX, radiusY);
		}

		public void DrawRenderContext(RenderContext context)
		{
			// Reading the other context's Canvas creates that canvas if the context has not drawn
			// yet.
			Canvas.DrawCanvas(context.Canvas);
		}

		public BitmapSource GetBitmapSource()
		{
			return Canvas.GetBitmapSource();
		}

		public static void ReleaseAllCaches()
		{
			// This is a static call on the canvas class, so it is not tied to this context's
			// canvas.
			DrawingVisualCanvas.ReleaseAllCaches();
		}

		public void Dispose()
		{
			// Dispose goes through the lazy getter, so a context that never drew still creates a
			// canvas before disposing it.
			Canvas.Dispose();
		}

		#endregion
	}
}
