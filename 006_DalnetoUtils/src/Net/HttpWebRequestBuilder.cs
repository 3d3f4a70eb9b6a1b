/*
 * Collects query or form parameters, optional file streams, headers and connection options, then
 * turns them into an HttpWebRequest. BuildGet appends the parameters to the query string.
 * BuildPost writes them into the request body as URL-encoded form data, or as multipart form data
 * when any stream was registered. Both paths go through CreateRequest, which applies connection
 * options, and then PreBuild, which adds headers, user agent, timeout and no-cache headers.
 * Registered streams belong to the builder and are closed by Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Dalneto.Utils.Net
{
    public class HttpWebRequestBuilder : IDisposable
    {
        protected string _baseUri;
        /// <summary>
        /// Each key maps to one or more values; a key with several values is sent as repeated
        /// key=value pairs.
        /// </summary>
        protected Dictionary<string, List<string>> _params = new Dictionary<string, List<string>>();

        protected Dictionary<string, BinaryParam> _binaries = new Dictionary<string, BinaryParam>();

        protected X509Certificate _cert;

        protected WebHeaderCollection _headers = new WebHeaderCollection();

        /// <summary>
        /// -1 means unset: PreBuild applies only positive values and otherwise leaves the request's
        /// own default.
        /// </summary>
        private int _timeout = -1;

        private bool _useKeepAlive;

        private bool _noCache = true;

        public HttpWebRequestBuilder(string uri)
        {
            _baseUri = uri;
            this.AutomaticDecompression = DecompressionMethods.None;
        }

        public string UserAgent
        {
            get;
            set;
        }

        public int Timeout
        {
            get
            {
                return _timeout;
            }
            set
            {
                _timeout = value;
            }
        }

        public bool KeepAlive
        {
            get
            {
                return _useKeepAlive;
            }
            set
            {
                _useKeepAlive = value;
            }
        }

        public bool NoCache
        {
            get
            {
                return _noCache;
            }
            set
            {
                _noCache = value;
            }
        }

        public DecompressionMethods AutomaticDecompression
        {
            get;
            set;
        }

        public bool UseProxyDefaultCredentials
        {
            get;
            set;
        }

        /// <summary>
        /// When set, CreateRequest adds an open-ended Range header starting at this byte offset.
        /// </summary>
        public long? RangeFrom
        {
            get;
            set;
        }

        public WebRequest BuildGet()
        {
            var supplementChar = _baseUri.IndexOf("?") < 0 ? "?" : "&";
            string uri = _baseUri + supplementChar;

            foreach (var ent in _params)
            {
                foreach (var vl in ent.Value)
                {
                    uri += ent.Key + "=" + Uri.EscapeDataString(vl) + "&";
                }
            }
            // Removes the trailing separator; with no parameters on a base without a query, the
            // lone ? added above is dropped too, leaving the base unchanged.
            uri = uri.TrimEnd('&', '?');

            var request = CreateRequest(uri);
            request = PreBuild(request);

            return PostBuild(request);
        }
        /// <summary>
        /// Split into InitBuildPost and BuildPost(request) so a caller can adjust the request
        /// between creating it and writing the body, since writing opens the request stream.
        /// </summary>
        public WebRequest BuildPost()
        {
            var initRequest = InitBuildPost();
            return BuildPost(initRequest);
        }
        public WebRequest BuildPost(HttpWebRequest request)
        {
            // Any registered stream forces multipart encoding, and the plain parameters then
            // travel as text parts.
            if (_binaries.Count > 0)
            {
                BuildMultipartData(request);
            }
            else
            {
                BuildPostData(request);
            }
            return PostBuild(request);
        }
        public HttpWebRequest InitBuildPost()
        {
            var request = CreateRequest(_baseUri);
            request.Method = "POST";
            return PreBuild(request);
        }
        private void BuildPostData(HttpWebRequest request)
        {
            request.ContentType = "application/x-www-form-urlencoded";

            string postData = "";
            foreach (var ent in _params)
            {
                foreach (var vl in ent.Value)
                {
                    postData += ent.Key + "=" + Uri.EscapeDataString(vl) + "&";
                }
            }
            postData = postData.TrimEnd('&');

            if (!string.IsNullOrWhiteSpace(postData))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(postData);
                // ContentLength is set before the request stream is opened, because HttpWebRequest
                // rejects changes after that.
                request.ContentLength = bytes.Length;

                Stream stream = request.GetRequestStream();
                stream.Write(bytes, 0, bytes.Length);
                stream.Close();
            }
            else
            {
                // Empty or whitespace-only data sends an empty body without opening the request
                // stream.
                request.ContentLength = 0;
            }
        }
        private void BuildMultipartData(HttpWebRequest request)
        {
            // A GUID with its dashes removed gives a 32-character hex boundary.
            var boundary = Guid.NewGuid().ToString().Replace("-", "");
            request.ContentType = "multipart/form-data; boundary=" + boundary;

            Stream stream = request.GetRequestStream();

            // Counts bytes only to decide whether the closing boundary is needed; no ContentLength
            // is set for multipart bodies.
            long length = 0;
            // パラメータの追加
            foreach (var ent in _params)
            {
                foreach (var vl in ent.Value)
                {
                    length += WriteMultipartHeader(stream, boundary, ent.Key);
                    length += WriteStringData(stream, vl + "\r\n");
                }
            }
            // バイナリデータの追加
            foreach (var ent in _binaries)
            {
                length += WriteMultipartHeader(stream, boundary, ent.Key, ent.Value.FileName, ent.Value.ContentType);
                length += WriteBiraryData(stream, ent.Value.Data);
            }

            // post データに終端が必要だよ とか言われた
            if (length > 0)
            {
                length += WriteStringData(stream, "--" + boundary + "--\r\n");
            }

            stream.Close();
        }
        private long WriteMultipartHeader(Stream output, string boundary, string name)
        {
            return WriteMultipartHeader(output, boundary, name, null, null);
        }
        /// <summary>
        /// For name k, file f.jpg and type image/jpeg this writes --boundary, then
        /// Content-Disposition: form-data; name="k"; filename="f.jpg", then Content-Type:
        /// image/jpeg, each ending in CRLF. A blank line follows to separate the headers from the
        /// part body. Returns the UTF-8 byte count.
        /// </summary>
        private long WriteMultipartHeader(Stream output, string boundary, string name, string fileName, string contentType)
        {
            string data = "--" + boundary + "\r\n";
            data += "Content-Disposition: form-data; name=\"" + name + "\"";
            if (fileName != null)
            {
                data += "; filename=\"" + fileName + "\"";
            }
            data += "\r\n";
            if (contentType != null)
            {
                data += "Content-Type: " + contentType + "\r\n";
            }
            data += "\r\n";

            return WriteStringData(output, data);
        }
        private long WriteStringData(Stream output, string data)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            output.Write(bytes, 0, bytes.Length);
            return bytes.Length;
        }
        /// <summary>
        /// Copies from the stream's current position to its end in 1 KB chunks, then adds the CRLF
        /// that ends the part. Returns the bytes written, including that CRLF.
        /// </summary>
        private long WriteBiraryData(Stream output, Stream data)
        {
            byte[] buffer = new byte[1024];
            int readSize = 0;
            long total = 0;

            while (true)
            {
                readSize = data.Read(buffer, 0, buffer.Length);
                if (readSize == 0)
                {
                    break;
                }
                output.Write(buffer, 0, readSize);
                total += readSize;
            }

            total += WriteStringData(output, "\r\n");

            return total;
        }

        protected HttpWebRequest CreateRequest(string uri)
        {
            // The cast requires an http or https URI; other schemes give a different WebRequest
            // type and the cast throws.
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.AutomaticDecompression = AutomaticDecompression;
            if (_cert != null)
            {
                request.ClientCertificates.Add(_cert);
            }
            if (RangeFrom != null)
            {
                // AddRange with one value asks for bytes from that offset to the end.
                request.AddRange((long)RangeFrom);
            }
            request.KeepAlive = KeepAlive;
            return request;
        }
        protected HttpWebRequest PreBuild(HttpWebRequest request)
        {
            if (_headers.Count > 0)
            {
                // Copies this builder's headers into the request's own collection, keeping the
                // headers already set on the request.
                foreach (var key in _headers.AllKeys)
                {
                    request.Headers.Add(key, _headers[key]);
                }
            }
            if (!string.IsNullOrWhiteSpace(UserAgent))
            {
                request.UserAgent = UserAgent;
            }
            if (Timeout > 0)
            {
                request.Timeout = Timeout;
            }
            if (NoCache)
            {
                // Add appends to any values already set for these names.
                request.Headers.Add("Pragma", "no-cache");
                request.Headers.Add("Cache-Control", "no-cache");
            }
            return request;
        }
        protected HttpWebRequest PostBuild(HttpWebRequest request)
        {
            return request;
        }
        /// <summary>
        /// Replaces every earlier value for the key with a single value; null just removes the key.
        /// </summary>
        public void SetParam(string key, object value)
        {
            _params.Remove(key);
            if (value != null)
            {
                _params.Add(key, new List<string>() { GetValueString(value) });
            }
        }
        /// <summary>
        /// Appends another value under the key, so the key is sent repeatedly; null is ignored.
        /// </summary>
        public void AddParam(string key, object value)
        {
            if (value == null)
            {
                return;
            }
            if (_params.ContainsKey(key))
            {
                _params[key].Add(GetValueString(value));
            }
            else
            {
                _params.Add(key, new List<string> { GetValueString(value) });
            }
        }
        public void RemoveParam(string key)
        {
            _params.Remove(key);
        }
        public void SetBinaryParam(string key, string fileName, string contentType, Stream value)
        {
            _params.Remove(key);
            if (value != null)
            {
                _binaries.Add(key, new BinaryParam() { FileName = fileName, ContentType = contentType, Data = value });
            }
        }
        /// <summary>
        /// A SecureString is copied into an unmanaged BSTR and read back into an ordinary string.
        /// The BSTR is zeroed and freed even if reading fails. Other values use ToString.
        /// </summary>
        private string GetValueString(object value)
        {
            if (value == null)
            {
                return null;
            }

            string ret = null;
            if (value is SecureString)
            {
                var secureStr = (SecureString)value;
                var plainStrPointer = Marshal.SecureStringToBSTR(secureStr);
                try
                {
                    ret = Marshal.PtrToStringBSTR(plainStrPointer);
                }
                finally
                {
                    Marshal.ZeroFreeBSTR(plainStrPointer);
                }
            }
            else
            {
                return value.ToString();
            }

            return ret;
        }
        /// <summary>
        /// Set replaces any values already stored under the name, while AddHeader keeps them and
        /// appends.
        /// </summary>
        public void SetHeader(string key, object value)
        {
            _headers.Set(key, value.ToString());
        }
        public void AddHeader(string key, object value)
        {
            _headers.Add(key, value.ToString());
        }
        public void SetClientCertificate(X509Certificate cert)
        {
            _cert = cert;
        }

        /// <summary>
        /// _binaries is null afterwards, so the builder cannot post again after Dispose.
        /// </summary>
        public void Dispose()
        {
            // formに登録した分で、呼出し側ではDipose出来ないので、ここで行う
            foreach (var entry in _binaries)
            {
                entry.Value.Data.Dispose();
            }
            _binaries = null;
        }

        protected class BinaryParam
        {
            public string FileName
            {
                get;
                set;
            }
            public string ContentType
            {
                get;
                set;
            }
            public Stream Data
            {
                get;
                set;
            }
        }
    }
}
