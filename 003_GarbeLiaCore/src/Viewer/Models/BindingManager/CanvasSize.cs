/*
 * Derives canvas and page sizes from a window size, a zoom magnification and the display DPI. The
 * base class computes the whole canvas in logical units (window × magnification) and in physical
 * pixels (logical × DPI scale), flooring each value. The single-page subclass uses the whole
 * canvas as one page, while the spread subclass halves the width for each of two pages.
 */
using GarbeLia.Core.Ebook.Engine;
using System;
using System.Windows;

namespace GarbeLia.Core.Viewer.Models.BindingManager
{
	abstract class CanvasSizeBase : ICanvasSize
	{
		public Size LogicalSize { private set; get; }
		public Size PhysicalSize { private set; get; }
		public double Magnification { private set; get; }
		public Dpi Dpi { get { return _dpi; } }
		/// <summary>
		/// Captures the EnvironmentInfo.Dpi instance when the object is built: the sizes computed
		/// here don't follow later DPI changes, but ToPhysical reads the instance's current Value.
		/// </summary>
		protected Dpi _dpi = EnvironmentInfo.Dpi;
		public CanvasSizeBase(double windowWidth, double windowHeight, double magnification)
		{
			Magnification = magnification;
			LogicalSize = new Size(Math.Floor(windowWidth * Magnification), Math.Floor(windowHeight * Magnification));
			PhysicalSize = new Size(Math.Floor(LogicalSize.Width * Dpi.Scale), Math.Floor(LogicalSize.Height * Dpi.Scale));
		}
		public Point ToPhysical(Point pt)
		{
			return new Point(pt.X * Dpi.Scale, pt.Y * Dpi.Scale);
		}
		public abstract Size LogicalPageSize { get; }
		public abstract Size PhysicalPageSize { get; }
	}
	class SpreadPageCanvasSize : CanvasSizeBase
	{
		private Size _logicalPageSize;
		private Size _physicalPageSize;
		public SpreadPageCanvasSize(double windowWidth, double windowHeight, double magnification) : base(windowWidth, windowHeight, magnification)
		{
			// Example: a 801×600 window at magnification 1.0 and DPI 120 (scale 1.25) gives a
			// 1001×750 physical canvas, so each page is 400×600 logical and 500×750 physical.
			_logicalPageSize = new Size(Math.Floor(LogicalSize.Width / 2.0), LogicalSize.Height);
			_physicalPageSize = new Size(Math.Floor(PhysicalSize.Width / 2.0), PhysicalSize.Height);
		}
		public override Size LogicalPageSize { get { return _logicalPageSize; } }
		public override Size PhysicalPageSize { get { return _physicalPageSize; } }
	}
	class SinglePageCanvasSize : CanvasSizeBase
	{
		public SinglePageCanvasSize(double windowWidth, double windowHeight, double magnification) : base(windowWidth, windowHeight, magnification) { }
		public override Size LogicalPageSize { get { return LogicalSize; } }
		public override Size PhysicalPageSize { get { return PhysicalSize; } }
	}
}
