/*
 * Hands out one Resources object, created on first use and kept in a static field shared by every
 * instance.
 */
namespace GarbeLia
{
    internal class ViewerSDKLocalize
    {
        private static GarbeLia.Properties.Resources _res;

        public ViewerSDKLocalize()
        {
        }

        public GarbeLia.Properties.Resources Res
        {
            get { return _res ?? (_res = new GarbeLia.Properties.Resources()); }
        }
    }
}
