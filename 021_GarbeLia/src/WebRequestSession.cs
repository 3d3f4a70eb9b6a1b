/*
 * Holds the request builder, HTTP method, result and tag for a single web request. The three
 * protected constructors differ only in the cookie and boundary values they pass to
 * InitializeHttpGetter.
 */
using System;
using Dalneto.Utils.Net;

internal sealed partial class WebRequestSession : IDisposable
{
    #region メンバ変数


    protected HttpWebRequestBuilder RequestBuilder = null;

    protected RequestMethod Method;

    private string _GetResult = null;

    private Boolean _IsDetermined = false;

    private string _Tag = null;

    #endregion

    #region コンストラクタ
    /// <summary>
    /// Without an explicit cookie, this constructor passes the value of GetConnectionInfo in its
    /// place.
    /// </summary>
    protected WebRequestSession(RequestMethod method, string url)
    {
        InitializeHttpGetter(method, url, this.GetConnectionInfo(), null);
    }
    protected WebRequestSession(RequestMethod method, string url, string cookie)
    {
        InitializeHttpGetter(method, url, cookie, null);
    }

    protected WebRequestSession(RequestMethod method, string url, string cookie, string Boundary)
    {
        InitializeHttpGetter(method, url, cookie, Boundary);
    }

    #endregion

    #region IDisposble Members

    /// <summary>
    /// Dispose does nothing, so a using block around this object frees none of its fields.
    /// </summary>
    public void Dispose()
    {
    }

    #endregion
}
