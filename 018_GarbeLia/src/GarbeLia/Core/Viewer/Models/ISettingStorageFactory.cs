/*
 * Returns the setting storage for a given string id.
 */
namespace GarbeLia.Core.Viewer.Models
{
    public interface ISettingStorageFactory
    {
        ISettingStorage Get(string id);
    }
}
