/*
 * Holds an author's kanji name, kana reading and category, and converts between the separate Name
 * and Category pair and one combined string joined by a full-width slash. The second constructor
 * copies only the name and kana from a database wrapper, so Category stays null after it.
 */
namespace GarbeLia.Core.Book
{
    /// <summary>
    /// 著者データ
    /// </summary>
    [System.Reflection.Obfuscation(Feature = "properties renaming", ApplyToMembers = true)]
    public class Author
    {
        /// <summary>
        /// Full-width slash used both to join and to split NameWithCategory.
        /// </summary>
        private const string categoryDelimiter = "／";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Author() { }

        /// <summary>
        /// 名刺交換アプリ連携用コンストラクタ
        /// </summary>
        /// <param name="src">名刺交換アプリ連携用のデータベースから著者情報取得用クラスのインスタンス</param>
        public Author(Info.GarbeLia.Database.AuthorWrapper src)
        {
            Name = src.name;                    // 著者名(漢字)
            Kana = src.nameKana;                // 著者名(カナ)
        }

        /// <summary>
        /// 著者名(漢字)を取得または設定します。
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// 著者名(カナ)を取得または設定します。
        /// </summary>
        public string Kana { get; set; }

        /// <summary>
        /// 著者名(分類)を取得または設定します。
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// 著者名(漢字)と著者名(分類)を取得または設定します。
        /// </summary>
        public string NameWithCategory
        {
            // カテゴリが空の場合を考慮し、取得と設定処理を個別に実装
            get
            {
                // A null Name or a blank Category returns Name alone, so Name "X" with Category "
                // " yields "X", not "X／  ".
                if ((Name != null) && (! string.IsNullOrWhiteSpace(Category)))
                {
                    return Name + categoryDelimiter + Category;
                }
                return Name;
            }
            set
            {
                string val = value;
                // The last slash is the split point, so "A／B／C" gives Name "A／B" and Category "C";
                // value must not be null.
                int position = val.LastIndexOf(categoryDelimiter);
                // A slash at index 0 or as the final character does not split; the whole string
                // becomes Name and Category keeps whatever it held before.
                if ((0 < position) && (position + 1 < val.Length))
                {
                    Name = val.Substring(0, position);
                    Category = val.Substring(position + 1);
                }
                else
                {
                    Name = val;
                }
            }
        }
    }
}
