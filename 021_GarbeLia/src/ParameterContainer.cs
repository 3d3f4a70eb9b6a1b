internal sealed partial class ParameterContainer
{
    public ParameterContainer()
    {
    }

    /// <summary>
    /// Private holders of plain string fields with no behavior; being nested and private, only code
    /// inside ParameterContainer can use them.
    /// </summary>
    private sealed class RequestArgs
    {
        public string Key;
        public string Value;
    }

    private sealed class ResponseArgs
    {
        public string Name;
        public string Data;
    }

    private sealed class TokenArgs
    {
        public string Token;
        public string Secret;
    }

    private sealed class TripleArgs
    {
        public string Host;
        public string Port;
        public string Path;
    }

    private sealed class ExtendedArgs
    {
        public string Id;
        public string Title;
        public string Author;
    }

    /// <summary>
    /// A class around one int, so a count can be shared by reference between methods.
    /// </summary>
    private sealed class CountHolder
    {
        public int Count;
    }
}
