/*
 * Public contract for loading and saving ViewerSetting and CommonSetting; the viewer load takes a
 * default setting, while the common load takes no argument.
 */
using System.Windows;

namespace GarbeLia.Core.Viewer.Models
{
	public interface ISettingStorage
	{
		ViewerSetting LoadViewerSetting( ViewerSetting defaultSetting );
		void SaveViewerSetting( ViewerSetting setting );

		CommonSetting LoadCommonSetting();
		void SaveCommonSetting( CommonSetting setting );
	}
}
