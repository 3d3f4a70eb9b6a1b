using System.IO;
using System.Net;
using System.Xml.Serialization;
using Dalneto.Utils.Net;

/// <summary>
/// How a request built by HttpRequestBase sends its parameters.
/// </summary>
enum RequestOptions2 {
    Get,
    Post
}

/// <summary>
/// The REST client part that LicenseService calls: parameters are added one by one, and the XML
/// answer is read into the DTO type asked for.
/// </summary>
sealed partial class HttpRequestBase {
    /// <summary>
    /// The request goes to host + path.
    /// </summary>
    public static HttpRequestBase Create(string path, string host) {
        return new HttpRequestBase(RequestOptions2.Get, host + path);
    }

    /// <summary>
    /// There is no secure address apart from the one Create is given.
    /// </summary>
    private string GetSecureUrl() {
        return null;
    }

    private void Init(RequestOptions2 httpType, string url, string secureUrl, string apiVersion) {
        this.RequestOptions = httpType;
        this._url = url;
        this._secureUrl = secureUrl;
        this.RequestBuilder = new HttpWebRequestBuilder(url);
        this.RequestBuilder.UserAgent = AppConstants.GetUserAgent();
    }

    public void Add(string key, object value) {
        this.RequestBuilder.AddParam(key, value);
    }

    public T Get<T>() {
        return Read<T>(this.RequestBuilder.BuildGet());
    }

    public T Post<T>(bool keepAlive) {
        this.RequestBuilder.KeepAlive = keepAlive;
        return Read<T>(this.RequestBuilder.BuildPost());
    }

    private static T Read<T>(WebRequest request) {
        using (WebResponse response = request.GetResponse()) {
            using (Stream stream = response.GetResponseStream()) {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
