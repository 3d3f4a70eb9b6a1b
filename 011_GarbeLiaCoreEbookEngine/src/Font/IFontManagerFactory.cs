namespace GarbeLia.Core.Ebook.Engine.Font
{
    /// <summary>
    /// Factoryインターフェース.
    /// </summary>
    public interface IFontManagerFactory
    {
        /// <summary>
        /// IFontManager参照用
        /// </summary>
        /// <returns> FontManager </returns>
        IFontManager Get();
    }
}
