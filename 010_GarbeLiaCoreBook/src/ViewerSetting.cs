namespace GarbeLia.Core.Book
{
    /// <summary>
    /// ビューア設定(読書設定)
    /// </summary>
    public class ViewerSetting
    {
        /// <summary>
        /// テーブル名
        /// VIEWER_SETTING
        /// EditorSettings tableName 
        /// </summary>
        public string SettingId { get; set; }
        /// <summary>
        /// No default; unset strings stay null.
        /// </summary>
        public string BookId { get; set; }
        /// <summary>
        /// Stored as a plain string, unlike EbookFile.FilePath.
        /// </summary>
        public string FilePath { get; set; }
        /// <summary>
        /// フォント。EditorSettings.Font
        /// </summary>
        public string Font { get; set; }
        /// <summary>
        /// フォントサイズの倍率。EditorSettings.FontScale
        /// </summary>
        public double FontScale { get; set; }
        /// <summary>
        /// 画像全体のサイズの倍率。コミックのみ使用。EditorSettings.plainPageScale
        /// </summary>
        public double PageScale { get; set; }
        /// <summary>
        /// 縦書き横書き
        /// 右開き 左開き コミックのみ
        /// </summary>
        public short TextDirection { get; set; }
        /// <summary>
        /// 余白
        /// </summary>
        public string Margin { get; set; }
        /// <summary>
        /// 行間
        /// </summary>
        public int LineSpacing { get; set; }
        /// <summary>
        /// ウィンドウの横幅。iPad EditorSettings.windowWidth と同じ
        /// </summary>
        public double WindowWidth { get; set; }
        /// <summary>
        /// ウィンドウの高さ。iPad EditorSettings.windowHeight と同じ
        /// </summary>
        public double WindowHeight { get; set; }
    }
}
