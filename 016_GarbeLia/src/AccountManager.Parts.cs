using System.Collections.Generic;
using Info.GarbeLia.Service;

/// <summary>
/// The accessors and background steps of AccountManager's nested classes that its code calls.
/// </summary>
public sealed partial class AccountManager
{
    private sealed partial class LoginContext
    {
        /// <summary>Starts the cloud sync for the stored account, as a fresh login does.</summary>
        public void qc()
        {
            GarbeLia.Two.ViewModel.ViewModelLocator.GetCloudSyncService().__nad0fd13af57432a15ef282d2(accountName, false);
        }
    }

    private sealed partial class BookListContext
    {
        /// <summary>The machines registered to the signed-in account.</summary>
        public List<MachineInfo> qe()
        {
            List<MachineInfo> machines = new List<MachineInfo>();
            RegisteredMachineWrapper[] registered = GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService().GetRegisteredMachines(GetInstance().GetAccountId(), GetInstance().GetPassword());
            foreach (RegisteredMachineWrapper machine in registered ?? new RegisteredMachineWrapper[0])
            {
                machines.Add(new MachineInfo(machine.machineId, machine.machineName));
            }
            return machines;
        }
    }

    private sealed partial class RunContext
    {
        /// <summary>Hands the request id to the cloud sync, as RefreshRequestId does.</summary>
        public void qg()
        {
            GarbeLia.Two.ViewModel.ViewModelLocator.GetCloudSyncService().__nad0fd13af57432a15ef282d2(requestValue);
        }
    }

    public sealed partial class AccountChangedEventArgs
    {
        private void qk(bool value) { qh = value; }
        private void ql(bool value) { qi = value; }
        private void qm(bool value) { qj = value; }
    }

    /// <summary>
    /// User key (qs), session token (qt), account id (qu), device id (qv) and user hash (qw), as
    /// GetAccountInfo fills them; the user repository names the account id LoginId and the user
    /// key MemberId.
    /// </summary>
    public sealed partial class AccountInfo
    {
        private bool isJoin;

        public string qs() { return qn; }
        public void qs(string value) { qn = value; }
        public string qt() { return qo; }
        public void qt(string value) { qo = value; }
        public string qu() { return qp; }
        public void qu(string value) { qp = value; }
        public void qv(string value) { qq = value; }
        public void qw(string value) { qr = value; }

        public string LoginId { get { return qp; } set { qp = value; } }
        public string MemberId { get { return qn; } set { qn = value; } }
        public bool IsJoin { get { return isJoin; } set { isJoin = value; } }

        public string GetAuthToken() { return qo; }
    }
}
