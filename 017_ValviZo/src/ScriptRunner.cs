using System;
using GarbeLia.Core.Ebook.Engine;

/// <summary>
/// Holds the text function (search, dictionary, copy) of the open book, which the viewer's
/// commands run.
/// </summary>
internal static class ScriptRunner
{
    private static ITextFunction textFunction = new NullTextFunction();

    public static void SetTextFunction(ITextFunction function)
    {
        textFunction = function ?? new NullTextFunction();
    }

    public static ITextFunction GetTextFunction()
    {
        return textFunction;
    }
}

/// <summary>
/// Thrown by a text function that cannot run; its message is shown to the user.
/// </summary>
internal sealed class ScriptExecException : Exception
{
    public ScriptExecException(string message) : base(message)
    {
    }
}
