/*
 * Base for HTTP requests that keeps a request builder, request options and target URLs. Every
 * constructor funnels into Init, and the two shorter ones pass null for the API version.
 */
using System;
using Dalneto.Utils.Net;

sealed partial class HttpRequestBase : System.IDisposable{
    #region [define variables]
    protected HttpWebRequestBuilder RequestBuilder;
    protected RequestOptions2 RequestOptions;
    private string _url;
    private bool _trialCheckFlag;
    private string _secureUrl;
    #endregion

    #region [define constructor]
    protected HttpRequestBase(RequestOptions2 httpType, string url) {
        // GetSecureUrl is evaluated as an argument before Init runs, so it cannot rely on any
        // state Init sets.
        this.Init(httpType, url, this.GetSecureUrl(), null);
    }
    protected HttpRequestBase(RequestOptions2 httpType, string url, string secureUrl) {
        this.Init(httpType, url, secureUrl, null);
    }
    protected HttpRequestBase(RequestOptions2 httpType, string url, string secureUrl, string apiVersion) {
        this.Init(httpType, url, secureUrl, apiVersion);
    }
    #endregion
    #region [define methods]
    public void Dispose() {
    }
    #endregion
}
