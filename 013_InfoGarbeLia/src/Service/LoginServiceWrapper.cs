using Info.GarbeLia.Database;

namespace Info.GarbeLia.Service
{
	/// <summary>
	/// Login service. The session (assertion id, member id and type) is one per process, kept by the
	/// native core, so its getters are static; passwords come in encrypted by the caller.
	/// </summary>
	public class LoginServiceWrapper : CServiceWrapper
	{
		public static string getAssertionId() => Module1.Session.AssertionId;

		public static string getMemberId() => Module1.Session.MemberId;

		public static int getMemberType() => Module1.Session.MemberType;

		public static void clearAssertionId()
		{
			Module1.Session.AssertionId = null;
		}

		public bool login(string memberId, string password, bool keepLogin) => Module1.CallServer<bool>(this);

		public bool autoLogin(string memberId, string password, int memberType) => Module1.CallServer<bool>(this);

		public bool logout(string memberId) => Module1.CallServer<bool>(this);

		/// <summary>
		/// A failed check answers STATUS_LOGIN_NETERROR, which the callers tell apart from a plain
		/// STATUS_NOT_LOGIN.
		/// </summary>
		public CLI_LOGIN_STATUS checkLogin(bool refresh, string password) => Module1.CallServer<bool>(this) ? CLI_LOGIN_STATUS.STATUS_LOGIN : CLI_LOGIN_STATUS.STATUS_LOGIN_NETERROR;

		public RegisteredMachineWrapper[] getRegisteredMachines(string memberId, string password) => Module1.CallServer<RegisteredMachineWrapper[]>(this);

		public bool unregistMachine(string memberId, string machineId, string password) => Module1.CallServer<bool>(this);

		public AppControlsWrapper getAppControl() => Module1.CallServer<AppControlsWrapper>(this);

		/// <summary>
		/// Answers the error code of the call, 0 when the login succeeds.
		/// </summary>
		public int loginWithAssertionCode(string assertionCode)
		{
			Module1.CallServer<bool>(this);
			return (int)lastError;
		}

		public bool loginGarbeLia(string memberId, string password) => Module1.CallServer<bool>(this);

		public bool getDummyAccount(string nickName) => Module1.CallServer<bool>(this);

		/// <summary>
		/// The encrypted member id and password of the last successful loginGarbeLia, empty before one.
		/// </summary>
		public string getGarbeLiaMemberId() => Module1.Session.GarbeLiaMemberId;

		public string getGarbeLiaPassword() => Module1.Session.GarbeLiaPassword;
	}
}
