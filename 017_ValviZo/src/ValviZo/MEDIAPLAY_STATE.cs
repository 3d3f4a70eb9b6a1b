/*
 * Media playback states; Stopped is zero, so a default value means stopped.
 */
namespace ValviZo
{
    /// <summary>
    /// マルチメディア動画再生状態
    /// </summary>
    public enum MEDIAPLAY_STATE
    {
        Stopped = 0,
        Paused,
        Running
    }
}
