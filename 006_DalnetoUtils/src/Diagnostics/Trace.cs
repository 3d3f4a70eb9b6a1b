/*
 * Static logging front end. Each event goes to a System.Diagnostics TraceSource once Init has
 * created one, and events whose type falls within a level mask are also copied into Report's
 * in-memory log. The public level methods go through two private TraceEvent overloads, which flush
 * the source after every event. Before Init there is no source and the mask is All, so every event
 * reaches Report. After Init only Critical and Error events reach Report.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security;
using System.Security.Cryptography;

namespace Dalneto.Utils.Diagnostics
{
    public static class Trace{
        /// <summary>
        /// A log file is rotated only once it reaches 1 MiB (1048576 bytes). LOGCOUNT numbered
        /// copies are shifted, from .1 to .5.
        /// </summary>
        private const int LOGSIZE = 1024 * 1024;
        private const int LOGCOUNT = 5;
        public static void Init(string name, string logPath){
            source = new TraceSource(name);
            // With the switch Off, the source passes nothing to its listeners.
            source.Switch.Level = SourceLevels.Off;
            _traceToReportLevels = SourceLevels.Error;
        }
        private static TraceSource source = null;
        /// <summary>
        /// This is the default that applies until Init narrows it.
        /// </summary>
        private static SourceLevels _traceToReportLevels = SourceLevels.All;
        /// <summary>
        /// Shifts the numbered copies from the highest index down, so each destination has already
        /// been vacated: name.4 moves to name.5, replacing the old .5, and so on, until name moves
        /// to name.1. Nothing happens for a missing file or one under LOGSIZE.
        /// </summary>
        private static void RotateLogs(string logPath){
            if (!File.Exists(logPath)){
                return;
            }
            FileInfo fi = new FileInfo(logPath);
            if (fi.Length < LOGSIZE){
                return;
            }
            for (int ix = LOGCOUNT - 1; ix >= 0; --ix){
                string src = logPath;
                if (ix > 0){
                    src += "." + ix.ToString();
                }
                if (File.Exists(src))
                {
                    string dest = logPath + "." + (ix + 1).ToString();
                    File.Delete(dest);
                    File.Move(src, dest);
                }
            }
            File.Delete(logPath);
        }
        /// <summary>
        /// ログを残します。
        /// </summary>
        private static void TraceEvent(TraceEventType eventType, int id, string message){
            if (source != null){
                source.TraceEvent(eventType, id, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.ffff") + ": " + message);
            }
            Flush();
            // The TraceEventType bit is tested against the mask. SourceLevels.Error is 3 (Critical
            // 1 plus Error 2), so Error (2 & 3 = 2) is copied to Report and Warning (4 & 3 = 0) is
            // not.
            if (((int)_traceToReportLevels & (int)eventType) != 0){
                // Report gets the timestamped message plus \r\n, which separates entries in its
                // buffer.
                Report.TraceEvent(eventType, id, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.ffff") + ": " + message + "\r\n");
            }
        }
        /// <summary>
        /// 整形したメッセージでログを残す場合に使用します。
        /// </summary>
        private static void TraceEvent(TraceEventType eventType, int id, string format, params object[] args){
            if (source != null){
                source.TraceEvent(eventType, id, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.ffff") + ": " + format, args);
            }
            Flush();
            if (((int)_traceToReportLevels & (int)eventType) != 0){
                // The \r\n goes into the format string, next to the placeholders that args fill.
                Report.TraceEvent(eventType, id, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.ffff") + ": " + format + "\r\n", args);
            }
        }
        /// <summary>
        /// システムの続行が不可能な時、利用不可能な時等の’深刻な’エラーに対処するため、アプリケーションは直ちに終了される。
        /// </summary>
        public static void Critical(int id, string message){
            TraceEvent(TraceEventType.Critical, id, message);
        }
        /// <summary>
        /// システムの続行が不可能な時、利用不可能な時等の’深刻な’エラーに対処するため、アプリケーションは直ちに終了される。
        /// </summary>
        public static void Critical(int id, string format, params object[] args){
            TraceEvent(TraceEventType.Critical, id, format, args);
        }
        /// <summary>
        /// 誤分類を含め、致命的エラー条件およびエラー処理条件はこのメソッドによって処理されるべきである。
        /// </summary>
        public static void Error(int id, string message){
            TraceEvent(TraceEventType.Error, id, message);
        }
        /// <summary>
        /// 誤分類を含め、致命的エラー条件およびエラー処理条件はこのメソッドによって処理されるべきである。
        /// </summary>
        public static void Error(int id, string format, params object[] args){
            TraceEvent(TraceEventType.Error, id, format, args);
        }
        /// <summary>
        /// コードによってチェック可能、且つ致命的ではないエラー（処理可能な例外）に対して、このメソッドが用いるべきである。
        /// </summary>
        public static void Warn(int id, string message){
            TraceEvent(TraceEventType.Warning, id, message);
        }
        /// <summary>
        /// コードによってチェック可能、且つ致命的ではないエラー（処理可能な例外）に対して、このメソッドが用いるべきである。
        /// </summary>
        public static void Warn(int id, string format, params object[] args){
            TraceEvent(TraceEventType.Warning, id, format, args);
        }
        /// <summary>
        /// 例えばアプリケーションにとって “企業のインテリジェンス” レポートなど、情報のメッセージ。
        /// </summary>
        public static void Info(int id, string message){
            TraceEvent(TraceEventType.Information, id, message);
        }
        /// <summary>
        /// 例えばアプリケーションにとって “企業のインテリジェンス” レポートなど、情報のメッセージ。
        /// </summary>
        public static void Info(int id, string format, params object[] args){
            TraceEvent(TraceEventType.Information, id, format, args);
        }
        /// <summary>
        /// 一般的なデバッグ情報のメッセージ。
        /// </summary>
        public static void Debug(int id, string message){
        }
        /// <summary>
        /// 一般的なデバッグ情報のメッセージ。
        /// </summary>
        public static void Debug(int id, string format, params object[] args){
        }
        /// <summary>
        /// 例外情報を読み取ります。
        /// </summary>
        public static String ParseException(Exception e){
            // Builds the same text as Report.ParseException: the whole InnerException chain,
            // aggregates flattened, and extra fields for WebException and Win32Exception.
            var msg = "Exception:";
            for (var ex = e; ex != null; ex = ex.InnerException){
                msg += "\n " + ex.ToString()
                    + "\n Message:" + ex.Message
                    + "\n Source:" + ex.Source
                    + "\n Trace:" + ex.StackTrace;
                if (ex is AggregateException){
                    foreach (var ex2 in ((AggregateException)ex).Flatten().InnerExceptions){
                        msg += "\n  " + ex2.ToString()
                            + "\n  Message:" + ex2.Message
                            + "\n  Source:" + ex2.Source
                            + "\n  Trace:" + ex2.StackTrace;
                    }
                    break;
                }
                else if (ex is WebException){
                    msg += "\n Status:" + ((WebException)ex).Status;
                }
                else if(ex is System.ComponentModel.Win32Exception){
                    msg += "\n NativeError:" + ((System.ComponentModel.Win32Exception)ex).NativeErrorCode;
                    msg += "\n HRESULT:" + ((System.ComponentModel.Win32Exception)ex).ErrorCode;
                }
            }
            return msg;
        }
        /// <summary>
        /// An IOException from a listener is swallowed, so a failed flush does not reach the code
        /// that logged the event.
        /// </summary>
        public static void Flush(){
            if (source != null){
                try{
                    source.Flush();
                }
                catch (IOException){
                }
            }
        }
    }
}
