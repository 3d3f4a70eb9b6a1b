/*
 * EbookException subtype with only the message and inner-exception constructors of its base.
 */
using System;
using GarbeLia.Core.Ebook;

internal sealed class EbookOperationException : EbookException
{
    public EbookOperationException(string message) : base(message)
    {
    }

    public EbookOperationException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
