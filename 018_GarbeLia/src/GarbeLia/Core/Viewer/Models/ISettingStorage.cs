/*
 * Loads and saves the viewer settings and the common settings; only the viewer-settings load is
 * passed a default setting.
 */
namespace GarbeLia.Core.Viewer.Models
{
    public interface ISettingStorage
    {
        ViewerSetting LoadViewerSetting(ViewerSetting defaultSetting);
        void SaveViewerSetting(ViewerSetting setting);
        CommonSetting LoadCommonSetting();
        void SaveCommonSetting(CommonSetting setting);
    }
}
