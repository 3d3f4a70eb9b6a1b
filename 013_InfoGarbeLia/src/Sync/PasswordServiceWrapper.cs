using Info.GarbeLia.Database;

namespace Info.GarbeLia.Sync
{
	/// <summary>
	/// Password service: asks the server to mail the reset of the secret bookshelf password.
	/// </summary>
	public class PasswordServiceWrapper : CServiceWrapper
	{
		public bool sendSecretResetMail() => Module1.CallServer<bool>(this);
	}
}
