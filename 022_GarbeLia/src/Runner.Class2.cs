sealed partial class AppConfig
{
	#region Fields

	static string _appVersion;
	static string _uiVersion;
	static string _uiArchitecture;
	static string _uiServicePack;
	static string _osCaption;
	static string _osServicePack;
	static string _aboutServerUri;

	static bool _isInitialized;

	static string _session = null;
	static string _serverUri = null;
	static string _openGLVersion = null;
	static bool _is3DSupported = false;
	static double _magnify = 6.0;

	static string _commandLine = ResourceStrings.CommandSwitch3D;

	/// <summary>
	/// Public and writable, so any code can turn diagnostics on; it starts off.
	/// </summary>
	public static bool ShowDiagnostics = false;

	/// <summary>
	/// Each LicenseState pairs a flag with a level; all five request Standard.
	/// </summary>
	static LicenseState exitMagnify = new LicenseState(false, LicenseLevel.Standard);
	static LicenseState enforce = new LicenseState(true, LicenseLevel.Standard);

	static LicenseState _defaultScreenshotSize = new LicenseState(true, LicenseLevel.Standard);
	static LicenseState _paperScreenshotSize = new LicenseState(false, LicenseLevel.Standard);
	static LicenseState _docScreenshotSize = new LicenseState(true, LicenseLevel.Standard);

	#endregion

	#region Properties

	public static string AppName
	{
		get { return "ViewerRegister"; }
	}

	public sealed partial class LicenseState
	{
		#region Fields

		bool _matchWindowWidth;
		LicenseLevel _type;

		#endregion

		#region Construct

		/// <summary>
		/// Both arguments are stored through Set overloads rather than written to the fields
		/// directly.
		/// </summary>
		public LicenseState(bool matchWindowWidth, LicenseLevel type)
		{
			Set(matchWindowWidth);
			// Outside Win32 the requested level is dropped, so LicenseLevel.Standard becomes
			// LicenseLevel.None.
			Set(AppConfig.IsWin32() ? type : LicenseLevel.None);
		}

		#endregion
	} 
	#endregion
}
