/// <summary>
/// The actions that CommandLauncher posts to the UI queue. The first commit holds their captured
/// arguments but not what the actions do, so each one runs empty.
/// </summary>
internal sealed partial class CommandLauncher {
	private sealed partial class FirstPairCapture {
		public void Run() { }
	}

	private sealed partial class SecondPairCapture {
		public void Run() { }
	}

	private sealed partial class ThirdPairCapture {
		public void Run() { }
	}

	private sealed partial class SecondTripleCapture {
		public void Run() { }
	}

	private sealed partial class FirstTripleCapture {
		public void Run() { }
	}

	private sealed partial class IntCapture {
		public void Run() { }
	}
}
