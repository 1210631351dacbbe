using System.Reflection;
using SyleRex.UITestTools;

namespace Tests
{
    namespace Nodes
    {
        /// <summary>
        /// A test method in the runner's tree and the state of its last run; one marked [Ignore]
        /// starts as Ignored.
        /// </summary>
        public class MethodNode
        {
            public readonly MethodInfo Method;
            public TestState State;

            public MethodNode(MethodInfo method)
            {
                Method = method;
                State = method.IsDefined(typeof(IgnoreAttribute), true) ? TestState.Ignored : TestState.Undefined;
            }
        }
    }
}
