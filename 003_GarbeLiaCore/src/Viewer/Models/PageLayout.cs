/*
 * Public layout choice with explicit values: Spread 0, Scroll 1, Single 2.
 */
using System;
using System.Windows;

namespace GarbeLia.Core.Viewer.Models
{
	public enum PageLayout
	{
		Spread = 0,
		Scroll = 1,
		Single = 2,
	};
}
