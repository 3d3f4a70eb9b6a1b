/// <summary>
/// Builds an ICredentialProvider from a user name and a plain string password.
/// </summary>
internal interface ICredentialFactory
{
    ICredentialProvider CreateCredential(string userName, string password);
}
