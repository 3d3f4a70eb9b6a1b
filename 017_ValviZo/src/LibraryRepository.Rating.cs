public sealed partial class LibraryRepository
{
	private sealed partial class ActionContext
	{
		/// <summary>
		/// The rating callers hand in the book (FirstId), its rate (SecondId), a review comment
		/// (Text) and whether to send it again (Flags); the rate is stored with the book in the
		/// library.
		/// </summary>
		public bool Evaluate()
		{
			return Owner._database.updateEvaluation(FirstId, SecondId, Text, Flags);
		}
	}
}
