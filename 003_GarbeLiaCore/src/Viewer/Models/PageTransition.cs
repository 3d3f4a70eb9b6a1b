/*
 * Public transition choice with explicit values 0 to 3, None as zero.
 */
using System.Windows;

namespace GarbeLia.Core.Viewer.Models
{
	public enum PageTransition
	{
		None = 0,
		Slide = 1,
		Roll = 2,
		Curl = 3,
	};
}
