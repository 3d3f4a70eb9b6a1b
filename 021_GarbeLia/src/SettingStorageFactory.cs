using GarbeLia.Core.Viewer;
using GarbeLia.Core.Viewer.Models;

/// <summary>
/// 사용자 설정 Storage 생성
/// </summary>
sealed class SettingStorageFactory : ISettingStorageFactory 
{
    /// <summary>
    /// Each call builds a new storage, and its constructor may create the Setting directory.
    /// </summary>
    public ISettingStorage Get(string filePath)
    {
        return new FileSettingStorage(filePath);
    }
}
