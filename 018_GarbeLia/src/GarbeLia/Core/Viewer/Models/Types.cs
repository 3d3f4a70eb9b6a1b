using System;

namespace GarbeLia.Core.Viewer.Models
{
    //! Contextメニューの種類
    public enum ContextMenuType
    {
        /// <summary>
        /// The order sets the numeric values; the graffiti members follow None, so insert new
        /// members only at the end.
        /// </summary>
        HBPageRectsTypeMenu, //! メニュー(サーチ等)をだす
        HBPageRectsTypeSelection, //! 選択範囲のメニューをだす
        HBPageRectsTypeAnnotation, //! アノテーションメニューをだす
        HBPageRectsTypeNone, //! なし
        HBPageRectsTypeCreateGriffti, //! グラフィティ新規作成
        HBPageRectsTypeUpdateGriffti, //! グラフィティ編集
        HBPageRectsTypeSyncingGriffti, //! グラフィティ描画中
        HBPageRectsTypeSyncStartGriffti, //! 同期終了開始ポイント
        HBPageRectsTypeSyncEndGriffti, //! 同期終了終点ポイント
    };
    //! ページの表示レイアウト
    public enum HBPageLayoutType
    {
        /// <summary>
        /// The Double and Single members line up with the Spread and Single layouts in PageLayout,
        /// and these enums are separate types.
        /// </summary>
        Double, //! 見開き
        DoublePageVerticalScroll, //! 見開き縦スクロール
        DoublePageHorizontalScroll, //! 見開き横スクロール
        Single, //! 単ページ
        SinglePageVerticalScroll, //! 単ページ縦スクロール
        SinglePageHorizontalScroll //! 単ページ横スクロール
    };
}
