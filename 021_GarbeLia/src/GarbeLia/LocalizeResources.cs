/*
 * Exposes one Properties.Resources object, created on first read of Res and shared through a
 * static field.
 */
namespace GarbeLia
{
    class LocalizeResources
    {
        #region Fields
        private static Properties.Resources _res;

        #endregion

        #region Properties

        public Properties.Resources Res
        {
            get { return _res ?? (_res = new Properties.Resources()); }
        }

        #endregion

    }
}
