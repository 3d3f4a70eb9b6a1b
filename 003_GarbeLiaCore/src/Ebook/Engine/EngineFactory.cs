/*
 * Picks the engine for a book by scanning the reader's entries in order. It returns the first
 * engine whose format is enabled and whose extension ends the entry's file name, and records the
 * chosen type on the reader. Within one entry the checks run HyC, XMDF, .book, PDF, then EPUB, and
 * an earlier entry wins over a later one. A .txt path is checked only after no entry matched.
 * Every other case, including a null capability, throws NotSupportedFormatException.
 */
using GarbeLia.Core.Ebook.Reader;
using GarbeLia.Core.Viewer.Models;

namespace GarbeLia.Core.Ebook.Engine
{
    class EngineFactory
    {
        public static IEngine Create(IReader reader)
        {
            if (EbookFormatCapabilityProvider.Capability != null)
            {
                foreach (IReaderEntry readerEntry in reader.Entries)
                {
                    if (EbookFormatCapabilityProvider.Capability.HyC)
                    {
                        // Extensions are compared in lower case, so "BOOK.CTD" matches just as
                        // "book.ctd" does.
                        if (readerEntry.FileName.ToLower().EndsWith(".ctd"))
                        {
                            reader.EngineType = EngineType.HyC;
                            return new HyC.HyCEngine(reader);
                        }
                    }

                    if (EbookFormatCapabilityProvider.Capability.Xmdf)
                    {
                        if (readerEntry.FileName.ToLower().EndsWith(".zbf"))
                        {
                            reader.EngineType = EngineType.Xmdf;
                            return new XMDF.XMDFEngine(reader);
                        }
                    }

                    if (EbookFormatCapabilityProvider.Capability.DotBook)
                    {
                        if (readerEntry.FileName.ToLower().EndsWith(".book"))
                        {
                            reader.EngineType = EngineType.DotBook;
                            return new DotBook.DotBookEngine(reader);
                        }
                    }

                    if (EbookFormatCapabilityProvider.Capability.Pdf)
                    {
                        if (readerEntry.FileName.ToLower().EndsWith(".pdf"))
                        {
                            reader.EngineType = EngineType.Pdf;
                            return new PDF.PDFEngine(reader);
                        }
                    }

                    // EPUB and OMF both map to .opf and the EPUB engine, and either way the
                    // reader's type is set to Epub.
                    if (EbookFormatCapabilityProvider.Capability.Epub || EbookFormatCapabilityProvider.Capability.Omf)
                    {
                        if (readerEntry.FileName.ToLower().EndsWith(".opf"))
                        {
                            reader.EngineType = EngineType.Epub;
                            return new EPUB.EPUBEngine(reader);
                        }
                    }
                }

                if (EbookFormatCapabilityProvider.Capability.Text)
                {
                    // The text check uses the whole file path rather than entry names, and it
                    // leaves reader.EngineType unchanged.
                    if (reader.FilePath.ToLower().EndsWith(".txt"))
                    {
                        return new Text.TextEngine(reader);
                    }
                }
            }

            throw new NotSupportedFormatException(Viewer.Properties.Resources.ErrorUnknownEbookFormat);
        }
    }

}
