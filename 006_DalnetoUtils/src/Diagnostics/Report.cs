/*
 * Collects log entries in one process-wide StringBuilder and writes the whole text to a file on
 * demand. Every static level method feeds one of the two TraceEvent overloads, and Trace also
 * calls them. Each entry is a tab-separated event type, id, timestamp and message. SetPath has to
 * run before Save, because Save does nothing while the path is blank. The file that Save leaves
 * behind holds the UTF-16 text encrypted with AES.
 */
using System.Net;

namespace Dalneto.Utils.Diagnostics
{
    using System;
    using System.Diagnostics;
    using System.Text;
    using System.IO;
    using System.Security.Cryptography;
    using System.Runtime.ExceptionServices;
    using System.ComponentModel;

    /// <summary>
    /// アプリケーションを追加実装することで、ログを保存することができるクラスです。
    /// </summary>
    public class Report
    {
        //ログ出力用文字列
        private static StringBuilder _log = new StringBuilder();
        /// <summary>
        /// Shared by all callers; it stays null until SetPath is called.
        /// </summary>
        private static string _logFilePath;
        //AES暗号化用
        private byte[] _iv = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        private byte[] _k = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// ログの保存先を設定する
        /// </summary>
        public static void SetPath(string logpath)
        {
            _logFilePath = logpath;
        }
        /// <summary>
        /// ログを保存する
        /// </summary>
        public static void Save()
        {
            // _iv and _k are instance fields, so the static Save creates a Report to reach them.
            // _log is never cleared, so every Save writes everything logged since the process
            // started.
            Report report = new Report();
            report.Save(_logFilePath);
        }
        /// <summary>
        /// ログの保存を実装する
        /// </summary>
        private void Save(string logPath)
        {
            // A null, empty or whitespace path leaves the file system untouched.
            if (string.IsNullOrWhiteSpace(logPath))
            {
                return;
            }
            
            // This takes the text as it is at this moment. Entries appended afterwards are written
            // only by the next Save.
            var logBinary = _log.ToString();
            //まず暗号化しないで書き出す
            using (MemoryStream imgMemoryStream = new MemoryStream(Encoding.Unicode.GetBytes(logBinary)))
            {
                using (FileStream fs = new FileStream(logPath, FileMode.Create))
                {
                    var buff = new byte[1024];
                    int len;
                    // Copies in 1024-byte blocks until Read returns 0.
                    while ((len = imgMemoryStream.Read(buff, 0, buff.Length)) > 0)
                    {
                        fs.Write(buff, 0, len);
                    }
                    fs.Close();
                }
            }
            //暗号化用
            AesManaged aes = new AesManaged();
            // AesManaged defaults to CBC mode with PKCS7 padding.
            aes.IV = _iv;
            aes.Key = _k;
            //暗号化して保存
            using (MemoryStream imgMemoryStream = new MemoryStream(Encoding.Unicode.GetBytes(logBinary)))
            {
                // FileMode.Create truncates any existing file, so after Save the file holds only
                // what this encrypted pass writes.
                using (FileStream fs = new FileStream(logPath, FileMode.Create))
                {
                    using (ICryptoTransform encryptor = aes.CreateEncryptor())
                    {
                        using (CryptoStream cs = new CryptoStream(fs, encryptor, CryptoStreamMode.Write))
                        {
                            var buff = new byte[1024];
                            int len;
                            while ((len = imgMemoryStream.Read(buff, 0, buff.Length)) > 0)
                            {
                                cs.Write(buff, 0, len);
                            }
                            // Closing the CryptoStream writes the final padded block. With PKCS7
                            // and 16-byte blocks, 15 characters become 30 UTF-16 bytes and 32
                            // bytes on disk.
                            cs.Close();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// ログを残します。
        /// </summary>
        internal static void TraceEvent(TraceEventType eventType, int id, string message)
        {

            // No line break is added here. Trace appends \r\n to its messages before calling in,
            // while Report's own level methods pass the message through as given.
            _log.Append(eventType + "\t"
                + id + "\t" 
                + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.ffff") + ": " 
                + message);
        }

        /// <summary>
        /// 整形したメッセージでログを残す場合に使用します。
        /// </summary>
        internal static void TraceEvent(TraceEventType eventType, int id, string format, params object[] args)
        {
            // The prefix becomes part of the format string, so braces in format are placeholders
            // for args. For example, "{0} files" with 3 logs "3 files".
            _log.AppendFormat(eventType + "\t"
                + id + "\t"
                + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.ffff") + ": "
                + format, args);
        }

        /// <summary>
        /// システムの続行が不可能な時、利用不可能な時等の’深刻な’エラーに対処するため、アプリケーションは直ちに終了される。
        /// </summary>
        public static void Critical(int id, string message)
        {
            TraceEvent(TraceEventType.Critical, id, message);
        }

        /// <summary>
        /// システムの続行が不可能な時、利用不可能な時等の’深刻な’エラーに対処するため、アプリケーションは直ちに終了される。
        /// </summary>
        public static void Critical(int id, string format, params object[] args)
        {
            TraceEvent(TraceEventType.Critical, id, format, args);
        }

        /// <summary>
        /// 誤分類を含め、致命的エラー条件およびエラー処理条件はこのメソッドによって処理されるべきである。
        /// </summary>
        public static void Error(int id, string message)
        {
            TraceEvent(TraceEventType.Error, id, message);
        }

        /// <summary>
        /// 誤分類を含め、致命的エラー条件およびエラー処理条件はこのメソッドによって処理されるべきである。
        /// </summary>
        public static void Error(int id, string format, params object[] args)
        {
            TraceEvent(TraceEventType.Error, id, format, args);
        }

        /// <summary>
        /// エラー情報をログに記録します。
        /// </summary>
        public static void Error(int id, Exception e)
        {
            // The exception is expanded by ParseException and logged at the Error level.
            TraceEvent(TraceEventType.Error, id, ParseException(e));
        }

        /// <summary>
        /// コードによってチェック可能、且つ致命的ではないエラー（処理可能な例外）に対して、このメソッドが用いるべきである。
        /// </summary>
        public static void Warn(int id, string message)
        {
            TraceEvent(TraceEventType.Warning, id, message);
        }

        /// <summary>
        /// コードによってチェック可能、且つ致命的ではないエラー（処理可能な例外）に対して、このメソッドが用いるべきである。
        /// </summary>
        public static void Warn(int id, string format, params object[] args)
        {
            TraceEvent(TraceEventType.Warning, id, format, args);
        }

        /// <summary>
        /// 例外情報を出力する
        /// </summary>
        public static void Info(int id, Exception e)
        {
            TraceEvent(TraceEventType.Information, id, ParseException(e));
        }
        /// <summary>
        /// 例えばアプリケーションにとって “企業のインテリジェンス” レポートなど、情報のメッセージ。
        /// </summary>
        public static void Info(int id, string message)
        {
            TraceEvent(TraceEventType.Information, id, message);
        }

        /// <summary>
        /// 例えばアプリケーションにとって “企業のインテリジェンス” レポートなど、情報のメッセージ。
        /// </summary>
        public static void Info(int id, string format, params object[] args)
        {
            TraceEvent(TraceEventType.Information, id, format, args);
        }

        /// <summary>
        /// 一般的なデバッグ情報のメッセージ。
        /// </summary>
        public static void Debug(int id, string message)
        {
            // Debug entries are logged with the Information type, so their type column matches
            // Info entries.
            TraceEvent(TraceEventType.Information, id, message);
        }

        /// <summary>
        /// 一般的なデバッグ情報のメッセージ。
        /// </summary>
        public static void Debug(int id, string format, params object[] args)
        {
            TraceEvent(TraceEventType.Information, id, format, args);
        }
        /// <summary>
        /// デバッグ用にクラスの追加情報をログに記録します。
        /// </summary>
        public static void Debug(int id, System.Exception e)
        {
            Report.TraceEvent(TraceEventType.Information, id, ParseException(e));
        }
        /// <summary>
        /// 例外情報を読み取ります。
        /// </summary>
        public static String ParseException(Exception e)
        {
            // Starts at e and follows InnerException. For each exception it adds ToString,
            // Message, Source and StackTrace. A null e returns only "Exception:".
            var msg = "Exception:";
            for (var ex = e; ex != null; ex = ex.InnerException)
            {
                msg += "\n " + ex.ToString()
                    + "\n Message:" + ex.Message
                    + "\n Source:" + ex.Source
                    + "\n Trace:" + ex.StackTrace;
                if (ex is AggregateException)
                {
                    // Flatten unwraps nested aggregates, so every leaf exception is listed once,
                    // with a two-space indent.
                    foreach (var ex2 in ((AggregateException)ex).Flatten().InnerExceptions)
                    {
                        msg += "\n  " + ex2.ToString()
                            + "\n  Message:" + ex2.Message
                            + "\n  Source:" + ex2.Source
                            + "\n  Trace:" + ex2.StackTrace;
                    }
                    // The walk ends here, so the chain below an AggregateException is reported
                    // only through the flattened list.
                    break;
                }
                else if (ex is WebException)
                {
                    // WebException adds its Status.
                    msg += "\n Status:" + ((WebException)ex).Status;
                }
                else if (ex is Win32Exception)
                {
                    // Win32Exception adds its native error code and its HRESULT.
                    msg += "\n NativeError:" + ((Win32Exception)ex).NativeErrorCode;
                    msg += "\n HRESULT:" + ((Win32Exception)ex).ErrorCode;
                }
            }
            return msg;
        }
    }
}
