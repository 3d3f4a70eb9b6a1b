/*
 * Public factory that returns an IErrorHandler selected by a string id.
 */
using System.Windows;

namespace GarbeLia.Core.Viewer.Models
{
	public interface IErrorHandlerFactory
	{
		IErrorHandler Get( string id );
	}
}
