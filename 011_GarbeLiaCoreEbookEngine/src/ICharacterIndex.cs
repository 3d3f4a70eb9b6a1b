using System;

namespace GarbeLia.Core.Ebook.Engine
{
    /// <summary>
    /// 文字の絶対位置を表すインターフェイス
    /// </summary>
    public interface ICharacterIndex : IComparable<ICharacterIndex>
    {
        /// <summary>
        /// ICharacterIndexバージョン
        /// </summary>
        int Version { get; set; }

        /// <summary>
        /// CharacterIndexのシリアライズ
        /// </summary>
        /// <returns>シリアライズしたデータ</returns>
        string Serialize();

        /// <summary>
        /// CharacterIndexのデシリアライズ
        /// </summary>
        /// <param name="serializedData">シリアライズされた情報</param>
        void Deserialize(string serializedData);

        /// <summary>
        /// CharacterIndexのデシリアライズ
        /// </summary>
        /// <param name="serializedData">シリアライズされた情報</param>
        /// <param name="version">ICharacterIndexバージョン</param>
        void Deserialize(string serializedData, int version);

        /// <summary>
        /// ICharacterIndexのアップグレード
        /// </summary>
        /// <returns>true:アップグレードした false:アップグレードしていない</returns>
        bool Upgrade();
    }
}
