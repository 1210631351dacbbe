/*
 * Fetches configuration nodes by path and turns stored data into objects through Newtonsoft.Json.
 */
using Newtonsoft.Json;


namespace SyleRex.TG
{
	public interface INodeStorage
	{
		TGConfigNode GetNode(string path);
		T ToObject<T>(JsonSerializer settings = null);
	}
}
