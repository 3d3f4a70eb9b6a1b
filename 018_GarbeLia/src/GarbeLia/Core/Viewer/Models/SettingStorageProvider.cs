/*
 * Holds the shared settings storage factory installed through SetFactory.
 */
namespace GarbeLia.Core.Viewer.Models
{
    public class SettingStorageProvider
    {
        private static ISettingStorageFactory s_factory;

        public static ISettingStorageFactory Factory
        {
            // Unlike ErrorHandlerProvider, this has no default, so it is null until SetFactory
            // runs.
            get { return s_factory; }
        }

        internal static void SetFactory(ISettingStorageFactory factory)
        {
            s_factory = factory;
        }
    }
}
