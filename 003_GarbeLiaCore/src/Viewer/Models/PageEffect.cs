/*
 * Public page effect choice, with None as zero and UseShadow as one.
 */
using System.Windows;

namespace GarbeLia.Core.Viewer.Models
{
	public enum PageEffect
	{
		None = 0,
		UseShadow = 1,
	};
}
