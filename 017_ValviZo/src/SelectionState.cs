/// <summary>
/// 選択状態を保持する.
/// </summary>
public sealed class SelectionState
{
	private string _currentKey;
	private int _currentIndex;

	public SelectionState()
	{
		// The index starts at -1 rather than 0, and the key stays null until SetCurrentKey is
		// called.
		SetCurrentIndex(-1);
	}

	public string GetCurrentKey()
	{
		return _currentKey;
	}

	public void SetCurrentKey(string key)
	{
		_currentKey = key;
	}

	public int GetCurrentIndex()
	{
		return _currentIndex;
	}

	public void SetCurrentIndex(int index)
	{
		_currentIndex = index;
	}
}
