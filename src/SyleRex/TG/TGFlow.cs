/*
 * Presents one runtime flow to callers. It reads id, name, tags, state and current node from the
 * runtime data, forwards the runtime's start, termination, variable-change and node-transition
 * events, and sends activation requests to the flows controller. Variables are wrapped once into
 * API variables whose setters write back through the controller, using the flow id and the
 * variable name. That cache is kept until termination: it is passed to OnTerminated listeners and
 * then cleared. CurrentNode and Variables need the flow to be Active; otherwise they log an error
 * and return null or an empty dictionary.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Net.Sylerex.Octopus.Apps;
using SyleRex.TG.Bundles.Flow;
using SyleRex.TG.Core;
using SyleRex.TG.General;
using SyleRex.TG.Mediator.Flow;
using SyleRex.TG.Tools;
using AbstractVariable = SyleRex.TG.General.AbstractVariable;

namespace SyleRex.TG
{
	public class TGFlow
	{
		readonly FlowsController flowsController;
		readonly RuntimeFlow runtimeData;

		/// <summary>
		/// Maps each variable name to its wrapper. It is filled on the first Variables read while
		/// the flow is Active, or at termination if no read happened first.
		/// </summary>
		readonly Dictionary<string, TGAbstractVariable> cachedVariables = new Dictionary<string, TGAbstractVariable>();
		/// <summary>
		/// While this is true, every read returns the same wrapper objects and no new names are
		/// added, until termination resets it.
		/// </summary>
		bool variablesCached = false;

		public event Action OnBeforeStart;
		public event Action<TerminationArgs> OnTerminated;
		public event Action<string> OnVariableChanged;
		public event Action<TGFlowNode> OnNodeTransitedTo;

		public long Id { get { return runtimeData.SerializedData.Id; } }
		public string Name { get { return runtimeData.Model.Name; } }
		public IEnumerable<string> Tags { get { return runtimeData.Model.Tags; } }
		public FlowStateEnum State { get { return runtimeData.SerializedData.StateEnum; } }

		public TGFlowNode? CurrentNode
		{
			get
			{
				if (runtimeData.SerializedData.StateEnum != FlowStateEnum.Active)
				{
					FlowDebug.LogError("Can't get current node from flow \"{0}\" when it is not active.", Name);
					return null;
				}
				// Builds a new TGFlowNode value on each read, from the model of the state
				// machine's current execution node.
				return new TGFlowNode(runtimeData.GetStateMachineCondition().ExecutionNode.Model);
			}
		}

		public Dictionary<string, TGAbstractVariable> Variables
		{
			get
			{
				if (runtimeData.SerializedData.StateEnum != FlowStateEnum.Active)
				{
					FlowDebug.LogError("Can't get variables from flow \"{0}\" when it is not active.", Name);
					// Returns a new empty dictionary rather than the cache, so nothing the caller
					// does to it reaches the cache.
					return new Dictionary<string, TGAbstractVariable>();
				}
				var runtimeVariables = runtimeData.GetStateMachineCondition().GetAllVariables();
				CacheVariablesIfNecessary(runtimeVariables);
				// The same dictionary instance is returned on every read until termination clears
				// it.
				return cachedVariables;
			}
		}

		public TGFlow(FlowsController flowsController, RuntimeFlow runtimeData)
		{
			this.flowsController = flowsController;
			this.runtimeData = runtimeData;
			this.runtimeData.OnBeforeStart += () =>
			{
				if (OnBeforeStart != null) OnBeforeStart();
			};
			this.runtimeData.OnTerminated += (arg, state) =>
			{
				// Caches variables from the final state if they were never read. This way
				// listeners still receive variables when Variables was never called during the
				// run.
				CacheVariablesIfNecessary(state.Variables);
								
				// The args hold a reference to cachedVariables, which is cleared as soon as the
				// handlers return. A listener that needs the variables later must copy the
				// dictionary.
				var terminationArgs = new TerminationArgs(arg.Reason, cachedVariables);
				if (OnTerminated != null)
					OnTerminated(terminationArgs);

				// Resetting the flag and clearing the cache lets a later activation wrap the new
				// run's variables.
				variablesCached = false;
				cachedVariables.Clear();
			};
			this.runtimeData.OnVariableChanged += name =>
			{
				if (OnVariableChanged != null)
					OnVariableChanged(name);
			};
			this.runtimeData.OnNodeTransitedTo += node =>{
				if(OnNodeTransitedTo!=null)
					OnNodeTransitedTo(new TGFlowNode(node));
			};
		}

		void CacheVariablesIfNecessary(Dictionary<string, AbstractVariable> source)
		{
			if (variablesCached)
				return;

			foreach (var kv in source)
			{
				var variableName = kv.Key;
				// The name is held in a local so each setter closure captures its own name.
				// Assigning a value calls SetFlowVariable with this flow's Id; it does not change
				// the wrapped variable directly.
				var tgVariable = ApiAbstractVariableFactory.TransformToApiVariable(kv.Value, value => { flowsController.SetFlowVariable(Id, variableName, value); });
				// Add cannot meet a duplicate here: the source keys are unique, and the cache is
				// always empty whenever the flag is false.
				cachedVariables.Add(variableName, tgVariable);
			}
			variablesCached = true;
		}

		/// <summary>
		/// Activate the flow using its Active State rules.
		/// </summary>
		/// <param name="ignoreTargetFormula">If set to true, ignore the additional targeting formula.</param>
		public FlowActivationResult Activate(bool ignoreTargetFormula)
		{
			// An active flow is refused with AlreadyActive and the controller is not called.
			// Otherwise the controller decides the result, keyed by the model id, not the
			// serialized Id.
			if (runtimeData.SerializedData.StateEnum == FlowStateEnum.Active)
			{
				FlowDebug.LogError("Can't activate flow \"{0}\" when it is already activated.", Name);
				return FlowActivationResult.AlreadyActive;
			}
			return flowsController.Activate(runtimeData.Model.Id, ignoreTargetFormula);
		}


		/// <summary>
		/// Deactivate the flow, if it is active.
		/// </summary>
		public void Deactivate()
		{
			if (runtimeData.SerializedData.StateEnum != FlowStateEnum.Active)
			{
				FlowDebug.LogError("Can't deactivate flow \"{0}\" when it is not active.", Name);
				return;
			}
			flowsController.Deactivate(runtimeData.Model.Id);
		}

		/// <summary>
		/// Deactivate the flow and activate it again.
		/// </summary>
		/// <param name="ignoreTargetFormula">If set to true, ignore the additional targeting formula.</param>
		public FlowActivationResult Reactivate(bool ignoreTargetFormula)
		{
			// Deactivate is called only when the flow is active, which avoids its error log.
			// Activate then reads the state again, so if deactivation has not taken effect by
			// then, the result is AlreadyActive.
			if (runtimeData.SerializedData.StateEnum == FlowStateEnum.Active)
				Deactivate();

			return Activate(ignoreTargetFormula);
		}
	}

	/// <summary>
	/// Holds a copy of a node's id and name. It does not follow later changes to the node.
	/// </summary>
	public struct TGFlowNode
	{
		public readonly ushort Id;
		public readonly string Name;

		public TGFlowNode(FlowNodeBase node)
		{
			Id = node.Id;
			Name = node.Name;
		}
	}
}
