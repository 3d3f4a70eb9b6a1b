/*
 * Holds a pair of rectangles in page coordinates, a mask and a view, plus a scroll time. A caller
 * can drag one of nine markers (four corners, four edge midpoints and the centre) to resize or
 * move them. The public setMarkerPos turns an absolute target point into a delta from the marker's
 * current spot. The private overload then applies that delta edge by edge through the offset
 * helpers, which clamp it and return the amount actually used, so the second rectangle moves by
 * the same amount as the first. Scaling, copying one axis from another anchor and one-pixel
 * inflating act on both rectangles together.
 */
using System;
using System.Drawing;

namespace GarbeLia.Core.Ebook.Engine.HyC.HBC
{
	/// <summary>アンカー情報を管理。</summary>
	/// <remarks>
	/// 座標はすべて゛掲載面のサイズ＆ページ始点が基準゛
	/// view は読見領域で、マスクに従ってスクロールしている実際の表示領域
	/// mask は掲載面でのマスク領域
	/// </remarks>
	public class Anchor
	{
		/// <summary>
		/// Index of the centre marker; markers run from 0 to MarkerCount - 1, matching the cases in
		/// the static getMarkerPos.
		/// </summary>
		public static int CenterMarker = 8;
		public static int MarkerCount = 9;
		/// <summary>掲載面に対するマスク位置（掲載面座標）</summary>
		public Rectangle mask;
		/// <summary>読見領域（掲載面座標）</summary>
		public Rectangle view;
		/// <summary>スクロール時間(ms)</summary>
		public int time;

		/// <summary>
		/// These shorthands read from mask only, not from view.
		/// </summary>
		public int left { get { return mask.X; } }
		public int top { get { return mask.Y; } }
		public int width { get { return mask.Width; } }
		public int height { get { return mask.Height; } }

		public Anchor() { }
		/// <summary>指定領域で初期化済のインスタンスを作る</summary>
		public Anchor(Rectangle r) { mask = view = r; }
		
		public Anchor Clone() { return new Anchor { mask = mask, view = view, time = time }; }
		public bool Equals(Anchor a) { return mask == a.mask && view == a.view && time == a.time; }
		/// <summary>
		/// Rectangle.Inflate moves every side out by one, so width and height each grow by two;
		/// deflate reverses it.
		/// </summary>
		public void inflate() { mask.Inflate(1, 1); view.Inflate(1, 1); }
		public void deflate() { mask.Inflate(-1, -1); view.Inflate(-1, -1); }
		/// <summary>
		/// Math.Round uses banker's rounding by default: with hScale 0.5, X 15 becomes 8 and Width
		/// 5 becomes 2, so the right edge can shift by a pixel.
		/// </summary>
		public void scale(double hScale, double vScale)
		{
			mask.X = (int)Math.Round(hScale * mask.X);
			mask.Y = (int)Math.Round(vScale * mask.Y);
			mask.Width = (int)Math.Round(hScale * mask.Width);
			mask.Height = (int)Math.Round(vScale * mask.Height);
			view.X = (int)Math.Round(hScale * view.X);
			view.Y = (int)Math.Round(vScale * view.Y);
			view.Width = (int)Math.Round(hScale * view.Width);
			view.Height = (int)Math.Round(vScale * view.Height);
		}
		/// <summary>水平方向を揃えて座標・サイズ指定</summary>
		/// <param name="a">相手となるアンカー</param>
		public void copyHorizontal(Anchor a) {
			mask.X = a.mask.X; mask.Width = a.mask.Width;
			view.X = a.view.X; view.Width = a.view.Width;
		}
		/// <summary>垂直方向を揃えて座標・サイズ指定</summary>
		/// <param name="a">相手となるアンカー</param>
		public void copyVertical(Anchor a) {
			mask.Y = a.mask.Y; mask.Height = a.mask.Height;
			view.Y = a.view.Y; view.Height = a.view.Height;
		}

		/// <summary>マーカ位置を求める</summary>
		public Point getMarkerPos(int n, bool viewPort = false)
		{
			if(viewPort) return getMarkerPos(n, ref view);
			else return getMarkerPos(n, ref mask);
		}

		/// <summary>静的マーカ位置計算ルーチン</summary>
		private static Point getMarkerPos(int n, ref Rectangle r)
		{
			// 0 is top-left, 1 top-right, 2 bottom-right and 3 bottom-left; 4 and 5 are the top
			// and bottom midpoints, 6 and 7 the left and right midpoints, and 8 the centre. For X
			// 10 and Width 20, the midpoint X is (10 + 30) / 2 = 20.
			switch(n) {
			case 0: return new Point(r.Left, r.Top);
			case 1: return new Point(r.Right, r.Top);
			case 2: return new Point(r.Right, r.Bottom);
			case 3: return new Point(r.Left, r.Bottom);
			case 4: return new Point((r.Left + r.Right) / 2, r.Top);
			case 5: return new Point((r.Left + r.Right) / 2, r.Bottom);
			case 6: return new Point(r.Left, (r.Top + r.Bottom) / 2);
			case 7: return new Point(r.Right, (r.Top + r.Bottom) / 2);
			case 8: return new Point((r.Left + r.Right) / 2, (r.Top + r.Bottom) / 2);
			}
			// An unknown marker number yields the origin instead of throwing.
			return new Point(0, 0);
		}
		
		/// <summary>指定されたアンカーを指定された座標に置き、サイズを調整する</summary>
		/// <param name="n">マーカN番</param>
		/// <param name="p">座標</param>
		/// <returns>指定されたマーカ番号</returns>
		public int setMarkerPos(int n, Point p, bool viewPort = false)
		{
			var q = getMarkerPos(n, viewPort);
			// p now holds the offset from the marker's current position, so the helpers work in
			// deltas.
			p -= (Size)q;
			// Moving the centre shifts both rectangles: the view moves first, and the same delta
			// is then applied to the mask.
			if(n == CenterMarker) {
				setMarkerPos(n, ref p, ref view);
				setMarkerPos(n, ref p, ref mask);
			} else if(viewPort) {
				setMarkerPos(n, ref p, ref view);
				// After the view is resized, it is widened to enclose the mask, so after this
				// branch the view contains the mask.
				view = Rectangle.Union(view, mask);
			} else {
				// The mask is adjusted first, and the delta it actually used, returned through p,
				// is then applied to the view. Example: for mask (10,10,20,20), n 1 and target
				// (35,5), the delta is (5,-5), which gives width 25, Y 5 and height 25.
				setMarkerPos(n, ref p, ref mask);
				setMarkerPos(n, ref p, ref view);
			}
			return n;
		}

		/// <summary>マーカ位置調整ルーチン</summary>
		/// <remarks>サイズが負になったときは、マーカ番号を反転させて座標も反転させる。</remarks>
		private int setMarkerPos(int n, ref Point p, ref Rectangle r)
		{
			switch(n) {
			case 0: p.X = offsetLeft(ref r, p.X); p.Y = offsetTop(ref r, p.Y); break;
			case 1: p.X = offsetRight(ref r, p.X); p.Y = offsetTop(ref r, p.Y); break;
			case 2: p.X = offsetRight(ref r, p.X); p.Y = offsetBottom(ref r, p.Y); break;
			case 3: p.X = offsetLeft(ref r, p.X); p.Y = offsetBottom(ref r, p.Y); break;
			case 4: p.Y = offsetTop(ref r, p.Y); break;
			case 5: p.Y = offsetBottom(ref r, p.Y); break;
			case 6: p.X = offsetLeft(ref r, p.X); break;
			case 7: p.X = offsetRight(ref r, p.X); break;
			case 8: r.X += p.X; r.Y += p.Y; break;
			}
			// A negative width is made positive by moving X left by the same amount, and the
			// marker number is mirrored horizontally; height is handled the same way below, with a
			// vertical mirror.
			if(r.Width < 0) {
				r.Width = -r.Width; r.X -= r.Width;
				switch(n) {
				case 0: n = 1; break;
				case 1: n = 0; break;
				case 2: n = 3; break;
				case 3: n = 2; break;
				case 6: n = 7; break;
				case 7: n = 6; break;
				}
			}
			if(r.Height < 0) {
				r.Height = -r.Height; r.Y -= r.Height;
				switch(n) {
				case 0: n = 3; break;
				case 1: n = 2; break;
				case 2: n = 1; break;
				case 3: n = 0; break;
				case 4: n = 5; break;
				case 5: n = 4; break;
				}
			}
			return n;
		}

		#region マーカー位置を移動したとき等にサイズを調整に使うルーチン
		/// <summary>左端マーカー移動時の位置修正</summary>
		private static int offsetLeft(ref Rectangle r, int x)
		{
			// The left edge cannot cross the right edge, because x is capped at the width.
			// Example: width 20 and x 30 give x 20, width 0, and X moved right by 20.
			x = Math.Min(x, r.Width);
			r.Width -= x; r.X += x;
			return x;
		}
		/// <summary>上端マーカー移動時の位置修正</summary>
		private static int offsetTop(ref Rectangle r, int y)
		{
			y = Math.Min(y, r.Height);
			r.Height -= y; r.Y += y;
			return y;
		}
		/// <summary>右端マーカー移動時の位置修正</summary>
		private static int offsetRight(ref Rectangle r, int x)
		{
			// The right edge cannot pass the left edge, because x is floored at minus the width; X
			// stays unchanged.
			x = Math.Max(x, -r.Width);
			r.Width += x;
			return x;
		}
		/// <summary>下端マーカー移動時の位置修正</summary>
		private static int offsetBottom(ref Rectangle r, int y)
		{
			y = Math.Max(y, -r.Height);
			r.Height += y;
			return y;
		}
		#endregion
	}
}
