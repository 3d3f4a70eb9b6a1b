/*
 * Exception that carries an optional context string beside its message; Context is not part of
 * Message and has to be set after construction.
 */
using System;

internal sealed class ContextualException : Exception
{
    private string context;

    public ContextualException()
    {
    }

    public ContextualException(string message) : base(message)
    {
    }

    public ContextualException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public string Context
    {
        get { return context; }
        set { context = value; }
    }
}
