using System;
using System.Collections.Generic;
using System.Linq;
using SyleRex.UITestTools;

namespace Tests
{
    namespace Nodes
    {
        /// <summary>
        /// A suite class in the runner's tree, with its [UnityTest] methods.
        /// </summary>
        public class ClassNode : IAllMethodsEnumerable
        {
            public readonly Type Type;

            public ClassNode(Type type)
            {
                Type = type;
                AllMethods = type.GetMethods().Where(method => method.IsDefined(typeof(UnityTestAttribute), true)).Select(method => new MethodNode(method)).ToList();
            }

            public IEnumerable<MethodNode> AllMethods { get; }
        }
    }
}
