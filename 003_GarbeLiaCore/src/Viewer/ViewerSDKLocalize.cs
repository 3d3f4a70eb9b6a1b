/*
 * Gives access to localized resources through one Resources instance that is created lazily and
 * shared by all instances.
 */
using GarbeLia.Core.Viewer.Properties;
using System.Reflection;


namespace GarbeLia.Core.Viewer
{
	[Obfuscation(Feature = "renaming", ApplyToMembers = true)]
	internal class ViewerSDKLocalize
	{
		public Resources Res
		{
			get { return _res ?? (_res = new Resources()); }
		}

		private static Resources _res;
	}
}
