/*
 * Logon strategy as a parameterless function that returns a string.
 */
namespace SyleRex.TG.Mediator.LogonStrategy
{
    public delegate string BaseLogonStrategy();
}
