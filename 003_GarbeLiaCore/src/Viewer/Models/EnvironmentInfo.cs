/*
 * Global display DPI, 96 by default; CanvasSizeBase captures the current instance when it is
 * created.
 */
namespace GarbeLia.Core.Viewer.Models
{
	class EnvironmentInfo
	{
		static Dpi _dpi = new Dpi();
		public static Dpi Dpi
		{
			set { _dpi = value; }
			get { return _dpi; }
		}
	}
}
