/*
 * Import tracking: progress objects raise progress, completion and error events, and IImporting
 * lets a book carry one.
 */
using System;

namespace GarbeLia.Core.App.Store.Import
{
    public interface IImportProgress
    {
        event EventHandler ProgressChanged;
        event EventHandler Completed;
        event EventHandler ErrorOccurred;

        string ItemId { get; }

        string FilePath { get; }

        int ProgressPercentage { get; }

        string ImportError { get; }
    }

    public interface IImporting
    {
        IImportProgress ImportProgress { get; set; }
    }

}
