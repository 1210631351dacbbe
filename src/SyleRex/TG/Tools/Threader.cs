/*
 * Runs an action on a new thread and passes GlobalCoroutiner.StartGlobalCoroutine a yield
 * instruction that keeps waiting until the action returns.
 */
using System.Threading;
using UnityEngine;

namespace SyleRex.TG.Tools
{
	public static class Threader
	{
		public static void ProcessTask(System.Action action)
		{
			GlobalCoroutiner.StartGlobalCoroutine(new ThreadCoroutine(action));
		}
		
		class ThreadCoroutine : CustomYieldInstruction
		{
			bool actionIsProcessing = true;

			public ThreadCoroutine(System.Action task)
			{
				var thread = new Thread(() =>
				{
					task();
					actionIsProcessing = false;
				});

				thread.Start();
			}

			/// <summary>
			/// Turns false once the worker thread clears the flag after the task.
			/// </summary>
			public override bool keepWaiting => actionIsProcessing;
		}
	}
}
