/*
 * Declares per-account license operations, keyed by id and user name, with passwords held as
 * SecureString.
 */
using System.Security;

namespace GarbeLia.Two.Business
{
	public interface ILCRepository
	{
		void Authenticate(string id, string userName, SecureString password);

		SecureString LoadPassword(string id, string userName);

		void RemoveLicense(string id, string userName);
	}
}
