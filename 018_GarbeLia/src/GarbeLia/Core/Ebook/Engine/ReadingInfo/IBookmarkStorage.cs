using System;
using System.Collections.Generic;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;

namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
    // (zh) ストレージへの保存、読み込みを提供する
    // native IBookmarkStorage のより簡素なもの
    public interface IBookmarkStorage
    {
        // (zh) しおりデータが更新された
        event EventHandler StorageDataUpdated;

        // (zh) しおりを保存できるかどうか
        bool CanSave { get; }

        // (zh) しおりを読み込む
        List<Bookmark> Load();

        // (zh) 保存
        void Save();

        // (zh) しおりを追加する
        void Add(ref Bookmark bookmark);

        // (zh) しおりを削除する
        void Remove(Bookmark bookmark);
    }
}
