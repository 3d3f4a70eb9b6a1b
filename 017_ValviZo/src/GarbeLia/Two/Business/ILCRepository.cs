using System.Security;

namespace GarbeLia.Two.Business
{
    /// <summary>
    /// Authentication contract; the password is passed as a SecureString.
    /// </summary>
    public interface ILCRepository
    {
        /// <summary>
        /// 認証処理
        /// </summary>
        /// <param name="uid">UID</param>
        /// <param name="appkey">AppKey</param>
        /// <param name="password">パスワード</param>
        void Authenticate(string uid, string appkey, SecureString password);
    }
}
