/*
 * Gives shared access to one error handler factory, creating a default ErrorHandlerFactory on the
 * first read.
 */
using System.Windows;

namespace GarbeLia.Core.Viewer.Models
{
    public class ErrorHandlerProvider
    {
        private static IErrorHandlerFactory s_factory;

        public static IErrorHandlerFactory Factory
        {
            get { return s_factory ?? (s_factory = new ErrorHandlerFactory()); }
        }

        /// <summary>
        /// Replaces the shared factory; passing null makes the next read create a new default.
        /// </summary>
        internal static void SetFactory(IErrorHandlerFactory factory)
        {
            s_factory = factory;
        }
    }
}
