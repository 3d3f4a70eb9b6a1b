/*
 * Exception type for content read failures, with only the standard message and inner-exception
 * constructors.
 */
using System;

internal sealed class ContentReadException : Exception
{
    public ContentReadException()
    {
    }

    public ContentReadException(string message) : base(message)
    {
    }

    public ContentReadException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
