using System;
using System.Linq;
using Info.GarbeLia.Database;
using GarbeLia.Two.Model;

#region BookDetail2
/// <summary>
/// 一冊一冊書籍
/// </summary>
public sealed class BookDetail2 : OneBookInfo
{
    /// <summary>
    /// 書籍屬性
    /// </summary>
    private BookAttributeWrapper bookAttribute;
    private String[] downloadUrlArray;
    private string memo;

    public BookDetail2()
    {
    }

    /// <summary>
    /// 建構
    /// </summary>
    /// <param name="bookWrapper"></param>
    /// <param name="attribute"></param>
    public BookDetail2(BookWrapper bookWrapper, BookAttributeWrapper attribute) : base(bookWrapper)
    {
        this.bookAttribute = attribute;            
    }
    /// <summary>
    /// 由 OneBookInfo 轉成 BookDetail2
    /// </summary>
    /// <param name="source"></param>
    /// <param name="attribute"></param>
    public BookDetail2(OneBookInfo source, BookAttributeWrapper attribute) : base(source)
    {
        this.bookAttribute = attribute;            
    }
    /// <summary>
    /// 傳回第一下載來源
    /// </summary>
    /// <returns></returns>
    public String GetDownloadUrl()
    {
        // Returns null when there are no attributes or no URLs; otherwise the first URL.
        if (bookAttribute == null || bookAttribute.downloadUrlArray == null || 0 >= bookAttribute.downloadUrlArray.Count())
        {
            return null;
        }
        return bookAttribute.downloadUrlArray[0];
    }

    public void SetDownloadUrl(string value)
    {
        // Throws when the attributes or the URL array are missing or empty. The value goes into
        // the attribute's array, not into the extra URLs.
        this.bookAttribute.downloadUrlArray[0] = value; 
    }

    /// <summary>
    /// 書籍屬性
    /// </summary>
    /// <returns></returns>
    public BookAttributeWrapper GetAttributes()
    {
        return bookAttribute;
    }

    /// <summary>
    /// 其他下載來源
    /// </summary>
    /// <returns></returns>
    public String[] GetExtraUrls()
    {
        // This is the object's own array, separate from the attribute's download URLs read by
        // GetDownloadUrl.
        return downloadUrlArray;
    }

    /// <summary>
    /// 設置其他下載來源
    /// </summary>
    /// <returns></returns>
    public void SetExtraUrls(String[] value)
    {
        this.downloadUrlArray = value;
    }

    /// <summary>
    /// Gets the memo.
    /// </summary>
    /// <returns></returns>
    public string GetMemo()
    {
        return this.memo;
    }
    /// <summary>
    /// Sets the memo.
    /// </summary>
    /// <value>
    /// The memo.
    /// </value>
    public void SetMemo(string value)
    {
        this.memo = value;
    }

    /// <summary>
    /// 輸出檔名
    /// </summary>
    /// <returns></returns>
    public string GetFileName()
    {
        // Returns only the file-name part of the attribute path; this throws when no attributes
        // are set.
        return System.IO.Path.GetFileName(bookAttribute.path);
    }
}
#endregion
