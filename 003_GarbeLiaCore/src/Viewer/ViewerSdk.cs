/*
 * Static entry point for hosting code. Init installs the factories that the viewer later resolves
 * through provider classes, such as the reader and font factories used when a book is loaded.
 * Release notifies every ReleaseEvent subscriber so that open viewers can dispose their view
 * models. GetEpubRendererVersion reports the version of the EPUB renderer.
 */
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.BookInfo;
using GarbeLia.Core.Ebook.Engine.Font;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Core.Ebook.Reader;
using GarbeLia.Core.Viewer.Core.Ebook.Engine.EPUB;
using GarbeLia.Core.Viewer.Models;
using System;

namespace GarbeLia.Core.Viewer
{
	public class ViewerSdk
    {
        /// <summary>
        /// ビューワSDKが解放されるときに発生するイベント
        /// </summary>
        public static EventHandler ReleaseEvent;

        #region Public Methods

        /// <summary>
        /// Replaces all nine provider factories; call it before opening any book, because loading
        /// resolves readers and fonts through them.
        /// </summary>
        public static void Init(
            IFontListFactory fontListFactory,
            IFontManagerFactory fontManagerFactory,
            IReaderFactory readerFactory,
            IBookInfoStorageFactory bookInfoStorageFactory,
            IBookmarkStorageFactory bookmarkStorageFactory,
            IAnnotationStorageFactory annotationStorageFactory,
            ISettingStorageFactory settingStorageFactory,
            ITextFunctionFactory textFunctionFactory,
            IErrorHandlerFactory errorHandlerFactory)
        {
            FontListProvider.Factory = fontListFactory;
            FontManagerProvider.Factory = fontManagerFactory;
            ReaderFactoryProvider.Factory = readerFactory;
            BookInfoStorageProvider.Factory = bookInfoStorageFactory;
            BookmarkStorageProvider.Factory = bookmarkStorageFactory;
            AnnotationStorageProvider.Factory = annotationStorageFactory;
            SettingStorageProvider.Factory = settingStorageFactory;
            TextFunctionProvider.Factory = textFunctionFactory;
            ErrorHandlerProvider.Factory = errorHandlerFactory;
        }

        /// <summary>
        /// Sets only the font list, font manager and reader factories and leaves the other six
        /// providers unchanged.
        /// </summary>
        public static void Init(IFontListFactory fontListFactory, IFontManagerFactory fontManagerFactory, IReaderFactory readerFactory)
        {
            FontListProvider.Factory = fontListFactory;
            FontManagerProvider.Factory = fontManagerFactory;
            ReaderFactoryProvider.Factory = readerFactory;
        }

        public static void Release()
        {
            // With no subscribers there is nothing to notify; otherwise the event is raised with a
            // null sender.
            if (ReleaseEvent != null)
            {
                ReleaseEvent(null, EventArgs.Empty);
            }
        }

        public static string GetEpubRendererVersion()
        {
            // A library instance is opened only to read the version and is closed before the
            // method returns.
            var lib = new EPUBLibrary();
            string version = lib.RendererVersion;
            lib.Close();
            return version;
        }

        #endregion
    }
}
