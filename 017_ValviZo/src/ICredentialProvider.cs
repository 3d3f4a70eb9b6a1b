/*
 * Supplies a password as a SecureString to code that consumes credentials.
 */
using System.Security;

internal interface ICredentialProvider
{
    SecureString GetPassword();
}
