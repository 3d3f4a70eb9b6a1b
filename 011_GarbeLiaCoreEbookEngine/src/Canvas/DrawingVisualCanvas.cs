/*
 * Draws text, glyphs, images and shapes into a lazily created WPF DrawingVisual, then hands the
 * result out as a Drawing, a VisualBrush or a bitmap rendered into a RenderTargetBitmap. Logical
 * coordinates are multiplied by Magnification before reaching the DrawingContext, while the layer
 * bitmap is sized from Width, Height and the Dpi scale only. Character drawing is passed to a
 * FreeTypeRenderer that receives the magnified font size. Most state changes first call the
 * renderer's DrawCachedGlyph, and CloseContext does the same before the visual is read. Because
 * each new context comes from RenderOpen, reading the output and then drawing again starts the
 * visual's content over.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer;
using GarbeLia.Core.Ebook.Engine.Font;

namespace GarbeLia.Core.Ebook.Engine.Canvas
{
  public class DrawingVisualCanvas : ICanvas, IDisposable
  {
    private double _fontSize;
    private double _width;
    private double _height;
    private double _magnification;
    private RenderTargetBitmap _layer;
    private DrawingVisual _drawingVisual;
    private DrawingContext _drawingContext;
    private IGlyphRenderer _glyphRenderer;
    private Dpi _dpi = new Dpi();

    public DrawingVisualCanvas(double width, double height)
    {
      this.Width = width;
      this.Height = height;
      // Magnification must be set before ApplyDefaultSetting, because SetFontSize scales by it;
      // left at its default of 0, the renderer would receive a font size of 0.
      this.Magnification = 1.0;
      this.ApplyDefaultSetting();
    }

    public DrawingVisualCanvas(double width, double height, double dpi)
    {
      this.Width = width;
      this.Height = height;
      // The three-argument constructor sets Dpi; the two-argument one keeps the default Dpi
      // instance.
      this.Dpi = new Dpi(dpi);
      this.Magnification = 1.0;
      this.ApplyDefaultSetting();
    }

    private void ApplyDefaultSetting()
    {
      this.SetTextColor(Colors.Black);
      this.SetFontSize(12.0);
    }

    public FlowDirection Direction { get; private set; }

    /// <summary>
    /// A changed width or height drops the layer, so the next Layer access allocates a bitmap of
    /// the new pixel size.
    /// </summary>
    private double Width
    {
      get => this._width;
      set
      {
        // Size変更の場合はレイヤージェネレータを再作成
        if ((double) this._width != value)
          this._layer = (RenderTargetBitmap) null;
        this._width = value;
      }
    }

    private double Height
    {
      get => this._height;
      set
      {
        // Size変更の場合はレイヤージェネレータを再作成
        if ((double) this._height != value)
          this._layer = (RenderTargetBitmap) null;
        this._height = value;
      }
    }

    /// <summary>
    /// Magnification plays no part here, so the layer bitmap keeps the same size at any zoom.
    /// </summary>
    public double PixelWidth => this.Width * this.Dpi.Scale;

    public double PixelHeight => this.Height * this.Dpi.Scale;

    /// <summary>
    /// The comparison is by reference, so any new Dpi instance drops the layer, even one with an
    /// equal value.
    /// </summary>
    public Dpi Dpi
    {
      get => this._dpi;
      private set
      {
        // Size変更の場合はレイヤージェネレータを再作成
        if (!object.ReferenceEquals(this._dpi, value))
          this._layer = (RenderTargetBitmap) null;
        this._dpi = value;
      }
    }

    public double Magnification
    {
      get => this._magnification;
      private set => this._magnification = value;
    }

    private RenderTargetBitmap Layer
    {
      get
      {
        // Pixel sizes are truncated, so a width of 100.7 at a scale of 1.5 gives 151.05 and a
        // 151-pixel bitmap.
        if (this._layer == null)
          this._layer = new RenderTargetBitmap((int) this.PixelWidth, (int) this.PixelHeight, this.Dpi.Value, this.Dpi.Value, PixelFormats.Pbgra32);
        return this._layer;
      }
    }

    private DrawingVisual DrawingVisual => this._drawingVisual ?? (this._drawingVisual = new DrawingVisual());

    /// <summary>
    /// RenderOpen starts new content for the visual, so a context reopened after CloseContext
    /// discards what the visual held before.
    /// </summary>
    private DrawingContext DrawingContext => this._drawingContext ?? (this._drawingContext = this.DrawingVisual.RenderOpen());

    private IGlyphRenderer GlyphRenderer => this._glyphRenderer ?? (this._glyphRenderer = new FreeTypeRenderer(this));

    public void Reallocate(double width, double height)
    {
      // Clear runs first, so the canvas being resized is emptied before its size fields change.
      this.Clear();
      this.Width = width;
      this.Height = height;
    }

    public void Reallocate(double width, double height, double dpi)
    {
      this.Clear();
      this.Width = width;
      this.Height = height;
      this.Dpi = new Dpi(dpi);
    }

    public double SetMagnification(double magnification)
    {
      // The previous magnification is returned so a caller can restore it. The font size is pushed
      // to the renderer again: 12 at magnification 2 becomes 24.
      double magnification1 = this.Magnification;
      this.Magnification = magnification;
      // 文字サイズも変える
      this.GlyphRenderer.SetFontSize(this.GetScaledValue(this._fontSize));
      return magnification1;
    }

    public void Clear()
    {
      // The context is closed before anything is cleared. Reading Layer creates a bitmap if none
      // exists; all three lazy objects are then dropped and are recreated on the next use.
      this.CloseContext();
      this.GlyphRenderer.Clear();
      this.Layer.Clear();
      this._drawingContext = (DrawingContext) null;
      this._drawingVisual = (DrawingVisual) null;
      this._layer = (RenderTargetBitmap) null;
    }

    /// <summary>
    /// This static call works on the font manager from the shared factory, not on this canvas.
    /// </summary>
    public static void ReleaseAllCaches() => FontManagerProvider.Factory.Get().ReleaseCaches();

    public FlowDirection SetTextDirection(FlowDirection direction)
    {
      // The same direction is a no-op and does not call DrawCachedGlyph.
      if (this.Direction == direction)
        return this.Direction;
      this.GlyphRenderer.DrawCachedGlyph();
      FlowDirection direction1 = this.Direction;
      this.Direction = direction;
      return direction1;
    }

    public void SetFont(GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle font) => this.GlyphRenderer.SetFont(font);

    public Color SetTextColor(Color color) => this.GlyphRenderer.SetTextColor(color);

    public double SetFontSize(double fontSize)
    {
      double fontSize1 = this._fontSize;
      this._fontSize = fontSize;
      // The unscaled size is kept in _fontSize so SetMagnification can derive the renderer size
      // again later.
      this.GlyphRenderer.SetFontSize(this.GetScaledValue(this._fontSize));
      return fontSize1;
    }

    /// <summary>
    /// The value is converted with EmToPt, set, and the returned previous size is converted back:
    /// 16 becomes 12 pt, and a previous 12 pt comes back as 16.
    /// </summary>
    public double SetFontEmSize(double fontEmSize) => DrawingVisualCanvas.PtToEm(this.SetFontSize(DrawingVisualCanvas.EmToPt(fontEmSize)));

    public static double PtToEm(double pt) => pt / 72.0 * 96.0;

    public static double EmToPt(double pt) => pt * 72.0 / 96.0;

    public void PushOpacity(double opacity)
    {
      this.GlyphRenderer.DrawCachedGlyph();
      this.DrawingContext.PushOpacity(opacity);
    }

    public void PushOpacityMask(Brush opacityMask)
    {
      this.GlyphRenderer.DrawCachedGlyph();
      this.DrawingContext.PushOpacityMask(opacityMask);
    }

    public void PushTransform(Transform transform)
    {
      Transform transform1 = transform;
      // Only translate and rotate transforms are rebuilt with magnified values. At magnification
      // 1.5, a translation of (10, 5) becomes (15, 7.5), and a rotation centre of 3 becomes 4.5
      // and is floored to 4. Every other transform is pushed unscaled.
      if (transform is TranslateTransform translateTransform)
        transform1 = (Transform) new TranslateTransform(this.GetScaledValue(translateTransform.X), this.GetScaledValue(translateTransform.Y));
      else if (transform is RotateTransform rotateTransform)
        transform1 = (Transform) new RotateTransform(rotateTransform.Angle, Math.Floor(this.GetScaledValue(rotateTransform.CenterX)), Math.Floor(this.GetScaledValue(rotateTransform.CenterY)));
      this.PushTransformNoScale(transform1);
    }

    public void PushTransformNoScale(Transform transform)
    {
      this.GlyphRenderer.DrawCachedGlyph();
      this.DrawingContext.PushTransform(transform);
    }

    public void Pop()
    {
      // Each Pop must match an earlier PushOpacity, PushOpacityMask or PushTransform on the same
      // context.
      this.GlyphRenderer.DrawCachedGlyph();
      this.DrawingContext.Pop();
    }

    public void DrawText(string text, double x, double y, double width, double margin, bool isRightAlignment)
    {
      // Text is always laid out left to right here; the previous direction is restored in the
      // finally block.
      FlowDirection direction = this.SetTextDirection(FlowDirection.LeftToRight);
      try
      {
        // 英字文字縦組解除
        bool useVertGlyph = false;

        x = this.GetScaledValue(x);
        y = this.GetScaledValue(y);
        // x, y and width are magnified, but margin is used as given, in the renderer's units.
        width = this.GetScaledValue(width);

        if (isRightAlignment)
        {
          // 左右逆に描画する
          double num1 = x;
          x += width;
          // Characters are placed from the right edge leftward. With x 0, width 30, glyphs 10 wide
          // and margin 0, "abcd" puts d at 20, c at 10 and b at 0; a would land at -10, so the
          // loop stops. The leading characters are dropped and no dots are drawn.
          foreach (char ch in text.Reverse<char>())
          {
            Size size = this.GlyphRenderer.GetGlyphOutlineSize(ch, useVertGlyph);
            double num3 = size.Width + margin;
            x -= num3;
            double num4 = num1;
            if (x < num4)
              break;
            this.GlyphRenderer.DrawCharacter(ch, useVertGlyph, x, y);
          }
        }
        else
        {
          double start = x;
          foreach (char ch1 in text)
          {
            char ch = ch1;
            Size size = this.GlyphRenderer.GetGlyphOutlineSize(ch, useVertGlyph);
            // The comparison is against the starting x plus the scaled width. Once
            // the next character would cross it, three dots are drawn instead and the label ends.
            // The dots themselves may run past the width.
            if (x + size.Width > start + width)
            {
              char ch2 = '.';
              size = this.GlyphRenderer.GetGlyphOutlineSize(ch2, useVertGlyph);
              for (int index = 0; index < 3; ++index)
              {
                this.GlyphRenderer.DrawCharacter(ch2, useVertGlyph, x, y);
                x += size.Width + margin;
              }
              break;
            }
            this.GlyphRenderer.DrawCharacter(ch, useVertGlyph, x, y);
            x += size.Width + margin;
          }
        }
      }
      finally
      {
        this.SetTextDirection(direction);
      }
    }

    public void DrawCharacter(char ch, bool useVertGlyph, double x, double y) => this.GlyphRenderer.DrawCharacter(ch, useVertGlyph, this.GetScaledValue(x), this.GetScaledValue(y));

    public void DrawCharacterOnBaseline(char ch, bool useVertGlyph, double x, double y) => this.GlyphRenderer.DrawCharacterOnBaseline(ch, useVertGlyph, this.GetScaledValue(x), this.GetScaledValue(y));

    public void DrawCharacterImage(ImageSource chImage, Rect rectangle, Color foreground)
    {
      ImageSource imageSource = chImage;

      // Only bitmaps smaller than 400 pixels on both sides are recoloured; larger images and other
      // ImageSource types are drawn as they are.
      if (chImage is BitmapSource bm && bm.PixelWidth < 400 && bm.PixelHeight < 400)
      {
        try
        {
          // The clone is converted to 8-bit grey, so each source pixel is one byte and srcStride
          // counts bytes per row.
          WriteableBitmap wb1 = new WriteableBitmap(new FormatConvertedBitmap(bm.Clone(), PixelFormats.Gray8, null, 0));

          int w = wb1.PixelWidth;
          int h = wb1.PixelHeight;
          int srcStride = wb1.BackBufferStride;
          
          WriteableBitmap wb2 = new WriteableBitmap(w, h, 96, 96, PixelFormats.Pbgra32, null);
          int dstStride = wb2.BackBufferStride;
          
          byte[] srcArray = new byte[h * srcStride];
          byte[] dstArray = new byte[h * dstStride];
          
          Func<byte[], int, int, byte> f = null;

          if (wb1.Format == PixelFormats.Gray8) {
            // Luminance is inverted into alpha, so white becomes transparent and black becomes
            // opaque.
            f = (s, x, y) => (byte)(255 - s[x + y * srcStride]);
          }

          if (f != null)
          {
            byte r = foreground.R, g = foreground.G, b = foreground.B;

            wb1.CopyPixels(srcArray, srcStride, 0);

            for (int y = 0; y < h; y++)
              for (int x = 0; x < w; x++)
              {
                byte a = f(srcArray, x, y);

                int destIndex = x * 4 + y * dstStride;

                // The Pbgra32 format expects premultiplied colour, so each channel is scaled by
                // alpha. Grey 64 gives alpha 191, and a red of 255 becomes 255 × 191 / 255 = 191.
                dstArray[destIndex + 0] = (byte)(b * a / 255);
                dstArray[destIndex + 1] = (byte)(g * a / 255);
                dstArray[destIndex + 2] = (byte)(r * a / 255);
                dstArray[destIndex + 3] = a;
              }

            wb2.Lock();
            wb2.WritePixels(new Int32Rect(0, 0, w, h), dstArray, wb2.BackBufferStride, 0);
            wb2.Unlock();

            imageSource = wb2;
          }
        }
        catch (Exception) {}
      }

      DrawingGroup drawingGroup = new DrawingGroup();

      // High-quality scaling is set on the group, because the bitmap is stretched to the magnified
      // rectangle.
      RenderOptions.SetBitmapScalingMode(drawingGroup, BitmapScalingMode.HighQuality);

      drawingGroup.Children.Add(new ImageDrawing(imageSource, this.GetScaledRect(rectangle)));

      this.DrawingContext.DrawDrawing(drawingGroup);
    }

    public double GetHorizontalBaseline() => this.GlyphRenderer.GetHorizontalBaseline();

    /// <summary>
    /// Glyph runs and geometry are drawn at the given coordinates, without magnification.
    /// </summary>
    public void DrawGlyphRun(Brush foregroundBrush, GlyphRun glyphRun) => this.DrawingContext.DrawGlyphRun(foregroundBrush, glyphRun);

    public void DrawGeometry(Brush brush, Pen pen, Geometry geometry) => this.DrawingContext.DrawGeometry(brush, pen, geometry);

    /// <summary>
    /// The size comes from the renderer's current state, whose font size SetFontSize and
    /// SetMagnification keep magnified.
    /// </summary>
    public Size GetGlyphOutlineSize(char ch, bool isVert) => this.GlyphRenderer.GetGlyphOutlineSize(ch, isVert);

    public static Size GetGlyphOutlineSize(GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle font, char ch, bool useVertGlyph, double fontEmSize) => FreeTypeRenderer.GetGlyphOutlineSize(font, ch, useVertGlyph, fontEmSize);

    public void DrawImage(ImageSource imageSource, Rect rectangle) => this.DrawingContext.DrawImage(this.RepairImage(imageSource), this.GetScaledRect(rectangle));

    public void DrawImageNoScale(ImageSource imageSource, Rect rectangle) => this.DrawingContext.DrawImage(this.RepairImage(imageSource), rectangle);

    private ImageSource RepairImage(ImageSource imageSource)
    {
      // Only a BitmapFrame can be replaced. It is returned unchanged when its ColorContexts can be
      // read, whether the value is null or not.
      if (!(imageSource is BitmapFrame bitmapFrame))
        return imageSource;
      bool flag = false;
      try
      {
        if (bitmapFrame.ColorContexts != null)
          return imageSource;
      }
      catch (ArgumentException)
      {
        // When reading ColorContexts throws ArgumentException or IOException, the pixels are
        // copied into a new frozen WriteableBitmap, which is drawn instead.
        flag = true;
      }
      catch (System.IO.IOException)
      {
        flag = true;
      }
      if (flag && bitmapFrame != null)
      {
        try
        {
          int pixelWidth = bitmapFrame.PixelWidth;
          int pixelHeight = bitmapFrame.PixelHeight;
          WriteableBitmap writeableBitmap = new WriteableBitmap(bitmapFrame);
          writeableBitmap.Lock();
          // The buffer size passed is the stride times the height, which covers the whole back
          // buffer of the copy.
          bitmapFrame.CopyPixels(new Int32Rect(0, 0, pixelWidth, pixelHeight), writeableBitmap.BackBuffer, writeableBitmap.BackBufferStride * pixelHeight, writeableBitmap.BackBufferStride);
          writeableBitmap.Unlock();
          writeableBitmap.Freeze();
          return writeableBitmap;
        }
        catch (InvalidCastException)
        {
        }
      }
      return imageSource;
    }

    public void DrawEllipse(Brush brush, Pen pen, Point center, double radiusX, double radiusY) => this.DrawingContext.DrawEllipse(brush, pen, this.GetScaledPoint(center), this.GetScaledValue(radiusX), this.GetScaledValue(radiusY));

    public void DrawLine(Pen pen, Point point0, Point point1) => this.DrawingContext.DrawLine(pen, this.GetScaledPoint(point0), this.GetScaledPoint(point1));

    public void DrawRectangle(Brush brush, Pen pen, Rect rectangle) => this.DrawingContext.DrawRectangle(brush, pen, this.GetScaledRect(rectangle));

    public void DrawRoundedRectangle(
      Brush brush,
      Pen pen,
      Rect rectangle,
      double radiusX,
      double radiusY)
    {
      this.DrawingContext.DrawRoundedRectangle(brush, pen, this.GetScaledRect(rectangle), this.GetScaledValue(radiusX), this.GetScaledValue(radiusY));
    }

    public void DrawCanvas(ICanvas canvas)
    {
      // Another DrawingVisualCanvas is embedded as a vector Drawing; GetDrawing closes that
      // canvas's context. Any other canvas is rasterised and drawn at its pixel size without
      // magnification, so a 200×100 bitmap fills (0, 0, 200, 100).
      if (canvas is DrawingVisualCanvas drawingVisualCanvas)
      {
        this.DrawDrawing(drawingVisualCanvas.GetDrawing());
      }
      else
      {
        BitmapSource bitmapSource = canvas.GetBitmapSource();
        this.DrawImageNoScale(bitmapSource, new Rect(0.0, 0.0, (double) bitmapSource.PixelWidth, (double) bitmapSource.PixelHeight));
      }
    }

    public void DrawDrawing(Drawing drawing) => this.DrawingContext.DrawDrawing(drawing);

    public BitmapSource GetBitmapSource()
    {
      this.CloseContext();
      // RenderTargetBitmap.Render draws on top of what the layer already holds; only Clear or a
      // size or Dpi change gives a fresh layer.
      this.Layer.Render((Visual) this.DrawingVisual);
      return (BitmapSource) this.Layer;
    }

    public Drawing GetDrawing()
    {
      this.CloseContext();
      return this.DrawingVisual.Drawing;
    }

    public Brush GetBrush()
    {
      this.CloseContext();
      return (Brush) new VisualBrush((Visual) this.DrawingVisual);
    }

    private void CloseContext()
    {
      this.GlyphRenderer.DrawCachedGlyph();
      // The glyph cache is flushed even when no context is open. Closing an already closed context
      // throws InvalidOperationException, which is ignored.
      if (this._drawingContext == null)
        return;
      try
      {
        this._drawingContext.Close();
      }
      catch (InvalidOperationException)
      {
      }
      this._drawingContext = (DrawingContext) null;
    }

    private Rect GetScaledRect(Rect src)
    {
      Rect rect = new Rect(src.X, src.Y, src.Width, src.Height);
      // Rect.Scale multiplies both the position and the size: (10, 20, 30, 40) at 2 becomes (20,
      // 40, 60, 80).
      rect.Scale(this.Magnification, this.Magnification);
      return rect;
    }

    private Point GetScaledPoint(Point src)
    {
      Point point = new Point(src.X, src.Y);
      double magnification = this.Magnification;
      point.X = magnification * src.X;
      point.Y = magnification * src.Y;
      return point;
    }

    private double GetScaledValue(double src) => src * this.Magnification;

    public void Dispose()
    {
      // Dispose only closes an open context; unlike CloseContext it does not call DrawCachedGlyph,
      // and the renderer and layer are left as they are.
      if (this._drawingContext == null)
        return;
      try
      {
        this._drawingContext.Close();
      }
      catch (InvalidOperationException)
      {
      }
      this._drawingContext = (DrawingContext) null;
    }
  }
}
