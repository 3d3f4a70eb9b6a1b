/*
 * A comparable, versioned character position that round-trips through a serialized string.
 */
namespace GarbeLia.Core.Ebook.Engine
{
    // (zh) 指定ページの任意の文字位置を表すクラス
    // ※属するページの情報を保持し続ける場合は pageindex を使用してください
    public interface ICharacterIndex : System.IComparable<ICharacterIndex>
    {
        int Version { get; set; }
        string Serialize();
        void Deserialize(string serializedData);
        /// <summary>
        /// This overload parses the string with an explicitly given format version.
        /// </summary>
        void Deserialize(string serializedData, int version);
        // (zh) index文字列がv3のものに変更されたものかどうかを判定
        bool Upgrade();
    }
}
