using System;

enum LicenseLevel
{
	None,
	Standard
}

sealed partial class AppConfig
{
	#region Public Methods

	/// <summary>
	/// The IPC channel name of the registry server, one per Windows user.
	/// </summary>
	public static string GetPort()
	{
		return AppName + "-" + Environment.UserName;
	}

	/// <summary>
	/// The mutex that the running registry server holds.
	/// </summary>
	public static string GetMutexName()
	{
		return AppName + "-mutex-" + Environment.UserName;
	}

	public static bool IsWin32()
	{
		return Environment.OSVersion.Platform == PlatformID.Win32NT;
	}

	#endregion

	public sealed partial class LicenseState
	{
		void Set(bool matchWindowWidth)
		{
			_matchWindowWidth = matchWindowWidth;
		}

		void Set(LicenseLevel type)
		{
			_type = type;
		}
	}
}
