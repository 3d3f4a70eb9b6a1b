/// <summary>
/// 同期位置情報格納処理
/// </summary>
public sealed class SyncCursor
{
    /// <summary>
    /// A new cursor starts at revision -1 with a null token.
    /// </summary>
    public SyncCursor()
    {
        this.SetRevision(-1);
    }

    /// <summary>
    /// トークン
    /// </summary>
    private string strToken;

    /// <summary>
    /// トークン取得
    /// </summary>
    /// <returns>トークン</returns>
    public string GetToken()
    {
        return this.strToken;
    }

    /// <summary>
    /// トークン設定
    /// </summary>
    /// <param name="strToken">トークン</param>
    public void SetToken(string strToken)
    {
        // The token is stored as given; null clears it.
        this.strToken = strToken;
    }

    /// <summary>
    /// リビジョン
    /// </summary>
    private int revision;

    /// <summary>
    /// リビジョン取得
    /// </summary>
    /// <returns>リビジョン</returns>
    public int GetRevision()
    {
        return this.revision;
    }

    /// <summary>
    /// リビジョン設定
    /// </summary>
    /// <param name="revision">リビジョン</param>
    public void SetRevision(int revision)
    {
        this.revision = revision;
    }

}
