/*
 * Contract exposing a sequence of ClassNode items through one getter.
 */
using System.Collections.Generic;

namespace Tests
{
    namespace Nodes
    {
        public interface IAllClassesEnumerable
        {
            IEnumerable<ClassNode> AllClasses
            {
                get;
            }
        }
    }
}
