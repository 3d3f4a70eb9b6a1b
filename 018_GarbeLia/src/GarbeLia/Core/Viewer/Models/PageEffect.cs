/*
 * Chooses whether pages are drawn plainly or with a shadow.
 */
namespace GarbeLia.Core.Viewer.Models
{
	public enum PageEffect
{
	None,
	UseShadow,
};
}
