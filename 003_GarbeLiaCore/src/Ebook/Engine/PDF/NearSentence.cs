/*
 * Declares a delegate that takes two PDFSentence values and returns an int.
 */
using System.Windows;

namespace GarbeLia.Core.Ebook.Engine.PDF
{
	internal delegate int NearSentence( PDFSentence x, PDFSentence y );
}
