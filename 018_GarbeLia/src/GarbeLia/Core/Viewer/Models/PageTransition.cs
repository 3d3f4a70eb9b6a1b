/*
 * Animation styles for turning pages: none, slide, roll or curl.
 */
namespace GarbeLia.Core.Viewer.Models
{
	public enum PageTransition
{
	None,
	Slide,
	Roll,
	Curl,
};
}
