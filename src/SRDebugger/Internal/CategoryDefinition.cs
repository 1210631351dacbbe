/*
 * Holds a category name with its sort priority, plus an equality comparer that treats definitions
 * as equal when their names match.
 */
using System.Collections.Generic;

namespace SRDebugger.Internal
{
    public class CategoryDefinition
    {
        public CategoryDefinition(string name, int sortPriority)
        {
            Name = name;
            SortPriority = sortPriority;
        }

        public string Name { get; private set; }

        public int SortPriority { get; private set; }

        public class CategoryDefinitionComparer : EqualityComparer<CategoryDefinition>
        {
            /// <summary>
            /// SortPriority is ignored, so two same-named definitions with different priorities
            /// count as one key.
            /// </summary>
            public override bool Equals(CategoryDefinition x, CategoryDefinition y)
            {
                return x.Name.Equals(y.Name);
            }

            public override int GetHashCode(CategoryDefinition obj)
            {
                return obj.Name.GetHashCode();
            }
        }
    }
}
