/*
 * Declares an image contract: Create takes a width and height, and the Append overloads read from
 * a file or a Stream, optionally with a rectangle or a decode size.
 */
using System.IO;

namespace GarbeLia.Core.Ebook.Engine.HyC.HBC
{
	interface IHBCImage
	{
		void Create(int width, int height);
		void AppendFromFile(string filename);
		void AppendFromFile(string filename, int x, int y, int width, int height);
		void AppendFromStream(Stream stream);
		void AppendFromStream(Stream stream, int decodePixelWidth, int decodePixelHeight);
		void AppendFromStream(Stream stream, int x, int y, int width, int height);
	}
}
