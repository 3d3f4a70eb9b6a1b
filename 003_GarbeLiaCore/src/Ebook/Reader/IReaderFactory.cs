/*
 * Public factory contract whose Create turns a path string into an IReader.
 */
using System.Windows;

namespace GarbeLia.Core.Ebook.Reader
{
	public interface IReaderFactory
	{
		IReader Create( string path );
	}
}
