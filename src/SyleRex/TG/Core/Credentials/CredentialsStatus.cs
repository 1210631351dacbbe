/*
 * Credential states: none, complete, or with an outdated token.
 */
namespace SyleRex.TG.Core.Credentials
{
    public enum CredentialsStatus
    {
        NoCredentials,
        HasAllCredentials,
        TokenOutdated
    }
}
