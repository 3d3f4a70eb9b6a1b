/*
 * Groups private data holders that have public fields and no behavior. They cover name/value pairs
 * for grant, regrant and ensure requests, a host/port/path server record, an error record with
 * code, message and detail, and a bare integer error code.
 */
#pragma warning disable 1591
internal sealed partial class ParameterSets {
    private sealed class GrantRequest {
        public string Name;
        public string Value;
    }

    private sealed class RegrantRequest {
        public string Name;
        public string Value;
    }

    private sealed class EnsureRequest {
        public string Name;
        public string Value;
    }

    private sealed class ServerInfo {
        public string Host;
        public string Port;
        public string Path;
    }

    private sealed class ErrorInfo {
        public string Code;
        public string Message;
        public string Detail;
    }

    private sealed class ErrorCode {
        public int Code;
    }
}
#pragma warning restore 1591
