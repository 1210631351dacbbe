/*
 * Contract exposing a sequence of MethodNode items through one getter.
 */
using System.Collections.Generic;

namespace Tests
{
	namespace Nodes
	{
		public interface IAllMethodsEnumerable
		{
			IEnumerable<MethodNode> AllMethods
			{
				get;
			}
		}
	}
}
