namespace GarbeLia.Core.Ebook.Engine
{
	/// <summary>ページ内のリンク情報</summary>
	public class PageLink
	{
		/// <summary>
		/// リンク情報となるテキストの位置
		/// </summary>
		public ICharacterIndex Index { get; set; }
		/// <summary>
		/// リンク先のURI
		/// </summary>
		public string Uri { get; set; }
	}
}
