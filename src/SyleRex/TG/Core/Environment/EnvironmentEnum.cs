/*
 * Three environment kinds, Sandbox, Live and Custom, numbered zero to two.
 */
namespace SyleRex.TG.Core.Environment
{
    public enum EnvironmentEnum
    {
        Sandbox,
        Live,
        Custom
    }
}
