/*
 * Exception type that adds no members and exposes the three standard Exception constructor forms.
 */
using System;

internal sealed class AppException : Exception
{
    public AppException()
    {
    }

    public AppException(string message) : base(message)
    {
    }

    public AppException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
