/*
 * Page arrangements: spread, vertical scroll, horizontal scroll or single page.
 */
namespace GarbeLia.Core.Viewer.Models
{
	public enum PageLayout
{
	Spread,
	VScroll,
	HScroll,
	Single,
};
}
