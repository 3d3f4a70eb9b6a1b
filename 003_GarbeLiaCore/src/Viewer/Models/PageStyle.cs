/*
 * Public page style choice with explicit values 0 to 3, Book first.
 */
using System.Windows;

namespace GarbeLia.Core.Viewer.Models
{
	public enum PageStyle
	{
		Book = 0,
		Slide = 1,
		Scroll = 2,
		Simple = 3,
	};
}
