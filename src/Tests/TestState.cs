/*
 * Test outcomes, where Undefined is the default value because it is zero.
 */
using UnityEngine;

namespace Tests
{
	public enum TestState
	{
		Undefined,
		Passed,
		Ignored,
		Failed
	}
}
