/*
 * Page colour modes: standard, sepia, low contrast and reversed.
 */
namespace GarbeLia.Core.Viewer.Models
{
	public enum PageBright
{
	Standard,
	Sepia,
	LowContrast,
	Reverse,
};
}
