/*
 * Supplies the error handler; it takes no id.
 */
namespace GarbeLia.Core.Viewer.Models
{
    public interface IErrorHandlerFactory
    {
        IErrorHandler Get();
    }
}
