/*
 * Opens one ebook file to get its metadata and a thumbnail. Load checks activation, opens a reader
 * for the path and builds an engine from that reader, and BookInfo and GetThumbnail then query the
 * engine. The Reader and Engine setters dispose whatever they replace, so setting either to null
 * frees it; Dispose does this and then releases all render caches.
 */
using GarbeLia.Core.Ebook;
using GarbeLia.Core.Ebook.Book;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.Font;
using GarbeLia.Core.Ebook.Reader;
using GarbeLia.Core.Viewer.Models;
using System;
using System.IO;
using System.Linq;

namespace GarbeLia.Core.Viewer
{
    public class BookMeta : IDisposable
    {
        private IReader _reader;
        private IEngine _engine;
        private FontCollection _font;

        public BookMeta(string filePath)
        {
            this.FilePath = filePath;
        }

        private string FilePath { get; set; }
        public string ActivationId { get; set; }

        public BookDetail BookInfo
        {
            get { return this.Engine.BookInfoManager.GetBookInfo(); }
        }

        private IReader Reader
        {
            get
            {
                return _reader;
            }
            set
            {
                // Only a different instance disposes the old reader, so assigning the same reader
                // again keeps it alive.
                if (_reader != null && _reader != value)
                {
                    _reader.Dispose();
                }

                _reader = value;
            }
        }

        private IEngine Engine
        {
            get
            {
                return _engine;
            }
            set
            {
                if (_engine != null && _engine != value)
                {
                    _engine.Dispose();
                }

                _engine = value;
                if (_engine != null)
                {
					// Each new engine is set up for a 180 by 180 thumbnail using the first
					// available font collection.
					_engine.Init(this.THUMBNAIL_WIDTH, this.THUMBNAIL_HEIGHT, Font);
                }
            }
        }

		private double THUMBNAIL_WIDTH = 180.0;
		private double THUMBNAIL_HEIGHT = 180.0;
		
		private FontCollection Font
        {
            // The font is fetched once and cached; if the font list is empty this is null, so the
            // list is queried again on the next access.
            get { return _font ?? (_font = FontListProvider.Factory.Get().GetFonts().FirstOrDefault()); }
        }

        public void Load()
        {
            if (!ActivationManager.Activate(this.ActivationId))
            {
                throw new EbookException("Activation Error.");
            }

            // The engine is cleared before the reader it was built from, which disposes any
            // previously loaded book.
            this.Engine = null;
            this.Reader = null;

			try
			{
				this.Reader = ReaderFactoryProvider.Factory.Create(this.FilePath);

				this.Engine = EngineFactory.Create(this.Reader);
			}
			catch (EbookException)
			{
				// On a read or format failure the reader is disposed before rethrowing, and Engine
				// stays null.
				this.Reader = null;
				throw;
			}
			catch (IOException)
			{
				this.Reader = null;
				throw;
			}
		}

        public Stream GetThumbnail()
        {
            // Requires a successful Load; before that, Engine is null.
            return this.Engine.GetThumbnail();
        }

		public void Dispose()
		{
			this.Engine = null;
			this.Reader = null;
			RenderContext.ReleaseAllCaches();
		}
    }
}
