namespace Info.GarbeLia.Database
{
	/// <summary>
	/// Brings the database files of a folder (the members' ones and the template) to the current schema.
	/// </summary>
	public class DBUpdaterWrapper : CCommonWrapper
	{
		public bool DBUpdateAll(string dbFolder) => Module1.UpdateAll(dbFolder, false);

		/// <summary>As DBUpdateAll, and marks every record as not yet sent to the server.</summary>
		public bool resetServerupdateFlag(string dbFolder) => Module1.UpdateAll(dbFolder, true);
	}
}
