using System.Security;

namespace Info.GarbeLia.Service
{
}
