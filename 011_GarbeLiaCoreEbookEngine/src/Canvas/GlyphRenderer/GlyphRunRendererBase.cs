/*
 * Keeps the text colour, its brush and a point size shared by glyph renderers, leaving font
 * selection, drawing, metrics and clearing to subclasses. When a colour or size setter gets a
 * different value, it stores the value and then calls the subclass's DrawCachedGlyph.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer
{
  public abstract class GlyphRunRendererBase : IGlyphRenderer, IDisposable
  {
    private Color _fontColor = Colors.Black;
    private Brush _fontBrush;
    private double _fontPtSize;

    public GlyphRunRendererBase()
    {
    }

    public abstract void SetFont(GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle font);

    public abstract void DrawCachedGlyph();

    public abstract void DrawCharacter(char ch, bool useVertGlyph, double x, double y);

    public abstract void DrawCharacterOnBaseline(char ch, bool useVertGlyph, double x, double y);

    protected Color FontColor
    {
      get => this._fontColor;
      set 
      {
        // Setting the same colour does nothing. A new colour drops the brush, so the next
        // FontBrush read builds a SolidColorBrush of it.
        if (this._fontColor != value)
        {
          this._fontColor = value;
          this._fontBrush = (Brush) null;
          this.DrawCachedGlyph();
        }
      }
    }

    protected Brush FontBrush
    {
      get => this._fontBrush ?? (this._fontBrush = (Brush) new SolidColorBrush(this.FontColor));
    }

    protected double FontPtSize
    {
      get => this._fontPtSize;
      set
      {
        // The size is stored in points; FontEmSize turns 12 pt into 12 / 72 × 96 = 16.
        if (this._fontPtSize != value)
        {
          this._fontPtSize = value;
          this.DrawCachedGlyph();
        }
      }
    }

    protected double FontEmSize => GlyphRunRendererBase.PtToEm(this.FontPtSize);

    protected static double PtToEm(double pt) => pt / 72.0 * 96.0;

    protected static double EmToPt(double em) => em * 72.0 / 96.0;

    public virtual Color SetTextColor(Color color)
    {
      // The previous colour is returned so a caller can restore it after drawing.
      Color fontColor = this.FontColor;
      this.FontColor = color;
      return fontColor;
    }

    public virtual double SetFontSize(double fontSize)
    {
      // The previous point size is returned; setting an equal size does not call DrawCachedGlyph.
      double fontPtSize = this.FontPtSize;
      this.FontPtSize = fontSize;
      return fontPtSize;
    }

    public abstract double GetHorizontalBaseline();

    public abstract Size GetGlyphOutlineSize(char ch, bool useVertGlyph);

    public abstract void Clear();

    public virtual void Dispose()
    {
    }
  }
}
