/*
 * Controller state holding an AnalyticsEvent list named Queue, created empty with each state
 * object.
 */
using System.Collections.Generic;

using SyleRex.TG.Mediator.Controller;

namespace SyleRex.TG.Mediator.Analytics
{
	public class AnalyticsState : BaseControllerState
	{
		public List<AnalyticsEvent> Queue = new List<AnalyticsEvent>();
	}
}
