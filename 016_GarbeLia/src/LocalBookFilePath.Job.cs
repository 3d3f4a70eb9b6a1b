// ReSharper disable once CheckNamespace

using System;
using System.Net;
using System.Text.RegularExpressions;
using GarbeLia.Core.Book;

/// <summary>
/// Builds local file names for downloaded book files; both overrides pass the user's book folder, a
/// name and an extension to the three-argument GetFileName.
/// </summary>
internal sealed class BookFileNameResolver : FileNameGenerator
{
    /// <summary>
    /// With a url and a non-blank file format, the url itself is the name; otherwise the name comes
    /// from the Content-Disposition header for file.FileUrl, or from that URL's last path segment.
    /// </summary>
    public override string GetFileName(int pageOrder, string url, EbookFile file)
    {
        string fname = null;
        string ext = null;

        if (!string.IsNullOrEmpty(url) && !string.IsNullOrWhiteSpace(file.FileFormat))
        {
            fname = url;
            // Encrypted files get a decoded fixed extension; others get FileFormatExt with exactly
            // one leading dot, so "pdf", ".pdf" and "..pdf" all give ".pdf".
            ext = file.IsEncrypted ? StringDecoder.GetString(-905201280) : "." + file.FileFormatExt.TrimStart('.');
        }
        else
        {
            // A malformed or relative FileUrl makes this constructor throw, and a failed HEAD
            // request throws out of PageName.
            Uri target = new Uri(file.FileUrl);
            string name = PageName(target);
            if (string.IsNullOrWhiteSpace(name))
            {
                name = target.Segments.Length > 0 ? target.Segments[target.Segments.Length - 1] : StringDecoder.GetString(-905200048);

                // Without a header name, the page order is appended after a decoded separator, so
                // pages that share a URL segment still get distinct names: segment "a.jpg" with
                // pageOrder 3 gives "a", the separator, then "3".
                fname = System.IO.Path.GetFileNameWithoutExtension(name) + StringDecoder.GetString(-905200057) + pageOrder;
                // FileFormatExt wins whenever it is non-null, even if empty; the blank check below
                // then swaps an empty one for the decoded default.
                ext = file.FileFormatExt ?? System.IO.Path.GetExtension(name);
            }
            else
            {
                fname = System.IO.Path.GetFileNameWithoutExtension(name);
                ext = System.IO.Path.GetExtension(name);
            }

            if (string.IsNullOrWhiteSpace(ext))
            {
                ext = StringDecoder.GetString(-905201280);
            }
        }

        return GetFileName(GarbeLia.Two.ViewModel.ViewModelLocator.GetUserRepository().GetBookFolder(), fname, ext);
    }

    /// <summary>
    /// Derives the name from the Content-Disposition header of baseurl, or else from its last path
    /// segment.
    /// </summary>
    public override string GetFileName(Uri baseurl, string fname, string urltarget, bool changeExtension)
    {
        string url = PageName(baseurl);
        string ext = null;

        if (string.IsNullOrWhiteSpace(url))
        {
            string name = baseurl.Segments.Length > 0
                ? baseurl.Segments[baseurl.Segments.Length - 1]
                : StringDecoder.GetString(-905200048);
            url = System.IO.Path.GetFileNameWithoutExtension(name);
            // Segment names shorter than 8 characters get a decoded separator and a new GUID, so
            // "p1" differs on every call while "chapter01" (9 characters) is kept.
            if (url.Length < 8)
            {
                url = url + StringDecoder.GetString(-905202745) + Guid.NewGuid();
            }

            ext = System.IO.Path.GetExtension(name);
        }
        else
        {
            ext = System.IO.Path.GetExtension(url);
        }

        if (string.IsNullOrWhiteSpace(ext))
        {
            ext = StringDecoder.GetString(-905201280);
        }

        return GetFileName(GarbeLia.Two.ViewModel.ViewModelLocator.GetUserRepository().GetBookFolder(), url, ext);
    }

    /// <summary>
    /// Asks the server with a HEAD request and returns the Content-Disposition filename, unescaped
    /// and stripped of any directory part, or null when the header or its filename is missing.
    /// </summary>
    private string PageName(Uri baseUrl)
    {
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(baseUrl);

        // The finally block closes the request's connection group even when the request throws, so
        // the HEAD connection is closed rather than kept for reuse.
        try
        {
            req.UserAgent = AppSettings.GetUserAgent();

            //HEADメソッドを指定する
            req.Method = @"HEAD";

            using (WebResponse res = req.GetResponse())
            {
                //Content-Dispositionヘッダの値を取得する
                string cd = res.Headers[@"Content-Disposition"];

                if (!string.IsNullOrWhiteSpace(cd))
                {
                    //ファイル名を抽出する正規表現を作成する
                    Regex re = new Regex(@"filename=(?:""(?<filename>.*)""|(?<filename>[^ "";]+))",
                        RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
                    // The pattern takes either a quoted value, running to the last quote in the
                    // header, or an unquoted value up to a space, quote or semicolon, and it
                    // ignores case; for example filename="a b.pdf" gives a b.pdf.
                    Match m = re.Match(cd);
                    // GetFileName drops any path in the header value, so "../x.pdf" yields
                    // "x.pdf".
                    if (m.Success)
                    {
                        //ファイル名を取得する
                        return System.IO.Path.GetFileName(Uri.UnescapeDataString(m.Groups[@"filename"].Value));
                    }
                }

                return null;
            }
        }
        finally
        {
            //コネクショングループを閉じる
            req.ServicePoint.CloseConnectionGroup(req.ConnectionGroupName);
        }
    }
}
