/*
 * Pairs display text with a link URL; unlike the author, genre and publisher wrappers it does not
 * implement IDisposable.
 */
namespace Info.GarbeLia.Database
{
	public class LinkWrapper : CCommonWrapper
	{
		private string _text;
		public string text
		{
			get
			{
				return _text;
			}
			set
			{
				_text = value;
			}
		}

		private string _linkUrl;
		public string linkUrl
		{
			get
			{
				return _linkUrl;
			}
			set
			{
				_linkUrl = value;
			}
		}
	}
}
