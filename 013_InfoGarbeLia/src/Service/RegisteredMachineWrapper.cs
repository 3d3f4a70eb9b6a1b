/*
 * Pairs a registered machine's ID with its name.
 */
using Info.GarbeLia.Database;

namespace Info.GarbeLia.Service
{
    public class RegisteredMachineWrapper : CCommonWrapper
    {
        public string machineId;
        public string machineName;
    }
}
