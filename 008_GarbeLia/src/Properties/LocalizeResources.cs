/*
 * Lazily creates one Resources instance, kept in a static field and shared through the instance
 * property Res.
 */
namespace GarbeLia.Properties
{
    internal class LocalizeResources
    {
        private static Resources _res;

        // constructor
        public LocalizeResources()
        {
        }

        public Resources Res
        {
            get
            {
                return _res ?? (_res = new Resources());
            }
        }
    }
}
