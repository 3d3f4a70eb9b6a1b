namespace GarbeLia.Core.App.Store
{
	/// <summary>
	/// ユーザ認証登録端末
	/// </summary>
	public interface IMachine
	{
		/// <summary>
		/// ユーザ認証の登録端末情報のID
		/// </summary>
		string Id { get; }
		
		/// <summary>
		/// ユーザ認証に登録された端末の情報
		/// </summary>
		string Name { get; }
	}
}
