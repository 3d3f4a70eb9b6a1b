/*
 * Declares canvas and page sizes in logical and physical terms, with magnification, Dpi and a
 * point conversion to physical.
 */
using System.Windows;

using GarbeLia.Core.Ebook.Engine;

namespace GarbeLia.Core.Viewer.Models.BindingManager
{
	interface ICanvasSize
	{
		Size LogicalSize { get; }
		Size LogicalPageSize { get; }
		Size PhysicalSize { get; }
		Size PhysicalPageSize { get; }
		double Magnification { get; }
		Dpi Dpi { get; }
		Point ToPhysical(Point pt);
	}
}
