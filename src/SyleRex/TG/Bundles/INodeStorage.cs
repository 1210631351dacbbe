/*
 * Config node lookup by path, plus a Try variant with an out result.
 */
using SyleRex.TG.Bundles.Config;

namespace SyleRex.TG.Bundles
{
    public interface INodeStorage
    {
        ConfigNode GetNode(string path);

        bool TryGetNode(string path, out ConfigNode result);
    }
}
