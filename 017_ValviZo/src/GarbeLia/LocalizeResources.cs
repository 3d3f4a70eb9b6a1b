/*
 * Hands out one lazily built resources object.
 */
namespace GarbeLia
{
    class LocalizeResources
    {
        private static Properties.Resources _res;

        public LocalizeResources()
        { 

        }

        public Properties.Resources Res
        {
            // Created on first read, then shared by every instance through the static field.
            get { return _res ?? (_res = new Properties.Resources()); }
        }
    }
}
