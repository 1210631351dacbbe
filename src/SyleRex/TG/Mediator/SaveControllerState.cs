/*
 * Persisted save-controller state: last-saved, local and local-ignore JSON trees plus the base
 * class version.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Mediator.Controller;

namespace SyleRex.TG.Mediator
{
	public class SaveControllerState : BaseControllerState
	{
		/// <summary>
		/// Serialized under the JSON name Remote.
		/// </summary>
		[JsonProperty("Remote")]
		public JObject LastSaved;
		public JObject Local;
		public JObject LocalIgnore;

		[JsonConstructor]
		public SaveControllerState() { }

		public SaveControllerState(SaveControllerState state)
		{
			// Copies references, so both states share the same JObject trees.
			LastSaved = state.LastSaved;
			Local = state.Local;
			LocalIgnore = state.LocalIgnore;
			Version = state.Version;
		}
	}
}
