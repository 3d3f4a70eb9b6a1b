/*
 * Declares the operations callers use over an inter-process link: connecting, starting and
 * stopping sync, sending commands, notices and requests, and pushing registered cloud book lists.
 */
using System.Collections.Generic;

namespace GarbeLia.Two.Business
{
	public interface IIpcRepository
	{
		void SendCommand(string str, bool isConvertEnd);

		void ClearPending();

		void StartSync();

		void StopSync();

		void RefreshBooks();

		void UploadChanges();

		void SendNotice(string message);

		void SendRequest(string contentID, string bookName, int result);

		void PushRegisteredBooks(List<GarbeLia.Two.SyncObject.IpcRemoteSyncObject.RegistCloudBookEventArgs> args);

		void Disconnect();

		void SetFlags(bool first, bool second);

		void Connect();
	}
}
