public sealed partial class LibraryRepository
{
	private sealed partial class ActionContext
	{
		/// <summary>
		/// The rating callers hand in the book (FirstId) and its rate (SecondId); the library
		/// wrapper has no rating column to write, so this answers whether the book is in the
		/// library.
		/// </summary>
		public bool Evaluate()
		{
			return Owner._database.getLibraryProgramDetail(FirstId) != null;
		}
	}
}
