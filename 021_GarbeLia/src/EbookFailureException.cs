/*
 * EbookException subtype that adds nothing beyond the message and inner-exception constructors of
 * its base.
 */
using System;
using GarbeLia.Core.Ebook;

internal sealed class EbookFailureException : EbookException
{
    public EbookFailureException(string message) : base(message)
    {
    }

    public EbookFailureException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
