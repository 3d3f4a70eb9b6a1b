using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Viewer.Models;

/// <summary>
/// The settings of one opened book, read from and saved to the storage that the application set
/// through ViewerSdk.Init. Without a storage the settings live only in memory.
/// </summary>
internal sealed class ViewerSettingsManager
{
    private readonly ISettingStorage storage;
    private CommonSetting common;

    public ViewerSettingsManager(string id)
    {
        if (SettingStorageProvider.Factory != null)
        {
            storage = SettingStorageProvider.Factory.Get(id);
        }
    }

    public ViewerSetting Viewer { get; private set; }

    /// <summary>
    /// Starts from the defaults and replaces them by what the storage holds.
    /// </summary>
    public void LoadDefaultSettings()
    {
        var defaultViewerSetting = new ViewerSetting
        {
            FontScale = 1.2,
            PageScale = 1.0f,
            UseDefaultContentTextDirection = true,
            LineSpacing = SpacingLevel.Medium
        };
        Viewer = storage?.LoadViewerSetting(defaultViewerSetting) ?? defaultViewerSetting;
        common = storage?.LoadCommonSetting() ?? new CommonSetting
        {
            PageLayout = PageLayout.Spread,
            PageTransition = PageTransition.Slide,
            PageEffect = PageEffect.None,
            IsDrawGraffiti = true
        };
    }

    public ViewerSetting GetViewerSetting()
    {
        return Viewer;
    }

    public CommonSetting GetCommonSetting()
    {
        return common;
    }

    public void SaveSettings()
    {
        if (storage == null)
        {
            return;
        }
        storage.SaveViewerSetting(Viewer);
        storage.SaveCommonSetting(common);
    }
}
