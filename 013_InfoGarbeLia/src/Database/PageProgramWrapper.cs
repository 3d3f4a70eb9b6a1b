namespace Info.GarbeLia.Database
{
	/// <summary>
	/// One page of programs as a store search returns it.
	/// </summary>
	public class PageProgramWrapper : CCommonWrapper
	{
		public ProgramWrapper[] programArray;
	}
}
