/*
 * Sends a secret reset mail through a password service wrapper, marking the repository busy for
 * the call and returning the service's result.
 */
using GarbeLia.Two.Business;
using Info.GarbeLia.Sync;

internal sealed class PasswordRepository : BusyScope, IPasswordRepository
{
  private PasswordServiceWrapper passwordService = null;

  public PasswordRepository()
  {
    if ((passwordService == null))
    {
      passwordService = new PasswordServiceWrapper();
    }
  }

  public bool SendSecretResetMail()
  {
    BeginBusy();

    // The result is held so that EndBusy runs before it is returned unchanged.
    var ret = passwordService.sendSecretResetMail();

    EndBusy();

    return ret;
  }
}
