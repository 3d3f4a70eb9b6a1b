/*
 * Text function that does nothing: it has no commands, names none, and ignores execution and page
 * updates.
 */
using System.Collections.Generic;

namespace GarbeLia.Core.Ebook.Engine
{
	public class NullTextFunction : ITextFunction
	{
		public string GetName(string command)
		{
			return null;
		}

		public void Exec(string command, string text, long totalCharactersInBook,
			IEnumerable<int> currentPages, IEnumerable<int> nextPages, IEnumerable<int> prevPages)
		{
		}

		public bool HasCommand(string command)
		{
			return false;
		}

		public void OnPageUpdated()
		{
		}
	}
}
