/*
 * Maps a viewer name to an int id, and from that id gives back name, item id, path, cover and
 * language strings, with UI dispatch inherited.
 */
namespace GarbeLia.Two.Business
{
    /// <summary>
    /// ビューア共通用インタフェース
    /// </summary>
    public interface IViewerCommonRepository : IUiDispatcher
    {
        int ResolveViewerId(string viewerName);

        string GetViewerName(int viewerId);

        string GetItemId(int viewerId);

        string GetViewerPath(int viewerId);

        string GetViewerCover(int viewerId);

        string GetViewerLanguage(int viewerId);
    }
}
