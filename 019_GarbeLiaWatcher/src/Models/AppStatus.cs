using System;
using Microsoft.Win32;

namespace GarbeLia.Watcher.Models
{
    internal enum IbeProcessType
    {
        Unknown,

        X86,

        X64,
    }

    /// <summary>
    /// The readers that this PC offers for each kind of book, and this program's edition.
    /// </summary>
    internal static class AppStatus
    {
        public static string AppName { get { return "Garbelia"; } }

        /// <summary>
        /// The e-book reader, IBEViewer.exe, ships beside this program and runs as the system's
        /// kind of process.
        /// </summary>
        public static Reader Is64Bit { get { return new Reader(Environment.Is64BitOperatingSystem ? IbeProcessType.X64 : IbeProcessType.X86); } }

        public static Reader ReaderStubAltr { get { return Reader.Registered(AppFileEx.Epub); } }

        public static Reader XpsReaderStub { get { return Reader.Registered(AppFileEx.Xps); } }

        public static Reader PdfStub { get { return Reader.Registered(AppFileEx.Pdf); } }

        /// <summary>
        /// Only the free edition is built: its reader comes in the variant with ads.
        /// </summary>
        public static bool IsFreeEdition() { return true; }

        public static bool IsIbeFreeVersion() { return true; }

        /// <summary>
        /// The folder under the temp folder where the e-book reader leaves its temporary files.
        /// </summary>
        public static string GetDirectoryName() { return "IBEViewer"; }

        internal sealed class Reader
        {
            public Reader(IbeProcessType processType)
            {
                this.ProcessType = processType;
            }

            public IbeProcessType ProcessType { get; private set; }

            /// <summary>
            /// Known when Windows has a program registered for the extension; the shell opens
            /// the book with it.
            /// </summary>
            public static Reader Registered(string extension)
            {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(extension))
                {
                    bool registered = key != null && !string.IsNullOrEmpty(key.GetValue(string.Empty) as string);
                    return registered ? AppStatus.Is64Bit : new Reader(IbeProcessType.Unknown);
                }
            }
        }
    }
}
