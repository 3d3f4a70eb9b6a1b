namespace Info.GarbeLia.Database
{
	/// <summary>
	/// Member service: registers a dummy member and hands back its id and password.
	/// </summary>
	public class MemberServiceWrapper : CServiceWrapper
	{
		public bool registerDummyMember(ref string memberId, ref string password) => Module1.CallServer<bool>(this);
	}
}
