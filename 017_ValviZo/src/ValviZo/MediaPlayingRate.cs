/*
 * Playback speeds as sequential values from 0: Rate_05 is 0 and Rate_20 is 15, sixteen steps in
 * all.
 */
namespace ValviZo
{
    /// <summary>
    /// 音声/動画の再生速度
    /// </summary>
    public enum MediaPlayingRate
    {
        Rate_05 = 0,
        Rate_06,
        Rate_07,
        Rate_08,
        Rate_09,
        Rate_10,
        Rate_11,
        Rate_12,
        Rate_13,
        Rate_14,
        Rate_15,
        Rate_16,
        Rate_17,
        Rate_18,
        Rate_19,
        Rate_20,
    }
}
