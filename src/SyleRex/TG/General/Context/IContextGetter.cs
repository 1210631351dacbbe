/*
 * Looks up a context value by its string path.
 */
namespace SyleRex.TG.General.Context
{
	public interface IContextGetter
	{
		ContextValue GetContext(string path);
	}
}
