using System;
using System.Collections.Generic;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;

namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
    // (zh) 太い線、真ん中の線、細い線 グラフィティブラシの太さ段階的な
    public enum GraffitiLineWidth
    {
        /// <summary>
        /// The members run from thin to thick, so their numeric order matches the line width.
        /// </summary>
        LineWidth_Thin,
        LineWidth_Middle,
        LineWidth_Thick,
    }

    // (zh) アノテーションの保存、読み出しを提供する
    // native IAnnotationStorage の簡易版
    public interface IAnnotationStorage
    {
        // (zh) アノテーションの一覧がｈ更新された
        event EventHandler StorageDataUpdated;

        // (zh) アノテーションを保存可能かどうか
        bool CanSave { get; }

        // (zh) アノテーションを読み込む
        List<Bookmark> Load();

        // (zh) 保存
        void Save();

        // (zh) アノテーションを追加
        void Add(ref Bookmark annotation);

        // (zh) 文字列アノテーションを更新
        void Update(Bookmark annotation);

        // (zh) アノテーションの削除
        void Remove(Bookmark annotation);
    }
}
