/*
 * Global holder of the active format capability; it is null until assigned, for example by
 * ActivationManager.Activate.
 */
namespace GarbeLia.Core.Viewer.Models
{
	class EbookFormatCapabilityProvider
	{
		public static EbookFormatCapability Capability { get; set; }
	}
}
