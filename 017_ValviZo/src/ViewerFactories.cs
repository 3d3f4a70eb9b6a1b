using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.Font;
using GarbeLia.Core.Viewer.Models;
using ValviZo;

/// <summary>
/// フォント一覧: 埋め込みフォントの一覧
/// </summary>
internal sealed class FontListFactory : IFontListFactory
{
    private IFontList fontList;

    public IFontList Get()
    {
        return fontList ?? (fontList = new EmbeddedFontList());
    }
}

/// <summary>
/// フォント管理: システムフォント
/// </summary>
internal sealed class FontManagerFactory : IFontManagerFactory
{
    private IFontManager fontManager;

    public IFontManager Get()
    {
        return fontManager ?? (fontManager = new SystemFontManager());
    }
}

/// <summary>
/// 書籍ごとの設定ファイル (id は書籍のパス)
/// </summary>
internal sealed class SettingStorageFactory : ISettingStorageFactory
{
    public ISettingStorage Get(string id)
    {
        return new FileSettingStorage(id);
    }
}

/// <summary>
/// The viewer's text functions (web, wiki and dictionary search, copy) are not in the tree: the
/// engine's null function answers that no command exists.
/// </summary>
internal sealed class TextFunctionFactory : ITextFunctionFactory
{
    public ITextFunction Get(string id)
    {
        return new NullTextFunction();
    }
}
