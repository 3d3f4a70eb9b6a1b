using System;
using GarbeLia.Core.Ebook;

namespace GarbeLia.Core.Viewer.Models
{
    /// <summary>
    /// Gives the one handler that keeps the last error of the viewer.
    /// </summary>
    public class ErrorHandlerFactory : IErrorHandlerFactory
    {
        private static readonly ErrorHandler s_handler = new ErrorHandler();

        public IErrorHandler Get()
        {
            return s_handler;
        }
    }

    /// <summary>
    /// Keeps the last error; ShowErrorImmediately hands it to the callback given to ErrorNotifier.
    /// </summary>
    internal class ErrorHandler : IErrorHandler
    {
        private Exception _lastError;
        private string _lastMessage;

        public string TranslateMessage(Exception e, string defaultMessage)
        {
            return defaultMessage;
        }

        public void SetLastErrorCode(int errorCode)
        {
            SetLastError(new EbookLoadException(errorCode), null);
        }

        public void SetLastError(Exception e, string message)
        {
            _lastError = e;
            _lastMessage = message;
        }

        public Exception GetLastError(out string message)
        {
            message = _lastMessage;
            return _lastError;
        }

        public void ClearLastError()
        {
            SetLastError(null, null);
        }

        public void ShowErrorImmediately()
        {
            ErrorNotifier.Callback?.Invoke(this);
        }
    }

    /// <summary>
    /// Holds the application's callback that shows an error at once.
    /// </summary>
    public static class ErrorNotifier
    {
        public delegate void ErrorHandlerCallback(IErrorHandler errHandler);

        internal static ErrorHandlerCallback Callback;

        public static void Notify(ErrorHandlerCallback callback)
        {
            Callback = callback;
        }
    }
}
