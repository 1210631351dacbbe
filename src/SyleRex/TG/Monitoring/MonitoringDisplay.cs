/*
 * Debug panel that shows SDK state in one of five modes, chosen with buttons. Every refresh comes
 * from a mode change, the update button or enabling the object. Each refresh destroys everything
 * in the spawned list and rebuilds the content from MonitoringWatcher data, as plain text elements
 * or as event and experiment entry prefabs. Long text is cut by SplitLargeText into chunks, and
 * each chunk gets its own Text element. Until BackendController reports init complete, only a hint
 * line is shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using SyleRex.TG.Bundles;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Bundles.Experiments;
using SyleRex.TG.Bundles.GameEvents;
using SyleRex.TG.General.Context;
using SyleRex.TG.Mediator;
using SyleRex.TG.Mediator.Config;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Monitoring
{
	public class MonitoringDisplay : MonoBehaviour
	{
		#region FIELDS

		[SerializeField]
		private Text textPrefab;
		[SerializeField]
		private Button updateBtn;
		[SerializeField]
		private Button closeBtn;
		[SerializeField]
		private RectTransform content;
		[SerializeField]
		private Button configButton;
		[SerializeField]
		private Button eventsButton;
		[SerializeField]
		private Button experimentsButton;
		[SerializeField]
		private Button contextButton;
		[SerializeField]
		private Button benchmarksButton;
		[SerializeField]
		private MonitoringEventEntry eventEntryPrefab;
		[SerializeField]
		private MonitoringExperimentEntry experimentEntryPrefab;
		/// <summary>
		/// Serialized, so the mode shown on the first enable can be chosen in the inspector.
		/// </summary>
		[SerializeField]
		private MonitoringMode currentMode;
		/// <summary>
		/// Every object instantiated under content is recorded here, so the next UpdateData can
		/// destroy it before rebuilding.
		/// </summary>
		private List<GameObject> spawned;
		private MonitoringWatcher watcher = new MonitoringWatcher();

		#endregion

		#region CONSTRUCT
		private enum MonitoringMode
		{
			CONFIG,
			EVENTS,
			EXPERIMENTS,
			CONTEXT_INFO,
			BENCHMARKS
		}

		private void SetCurrentMode(MonitoringMode mode)
		{
			currentMode = mode;
			UpdateData();
		}

		private void Awake()
		{
			updateBtn.onClick.AddListener(UpdateData);
			closeBtn.onClick.AddListener(()=>{ gameObject.SetActive(false);});
			configButton.onClick.AddListener(() =>
			{
				SetCurrentMode(MonitoringMode.CONFIG);
			});
			eventsButton.onClick.AddListener(() =>
			{
				SetCurrentMode(MonitoringMode.EVENTS);
			});
			experimentsButton.onClick.AddListener(() =>
			{
				SetCurrentMode(MonitoringMode.EXPERIMENTS);
			});
			contextButton.onClick.AddListener(() =>
			{
				SetCurrentMode(MonitoringMode.CONTEXT_INFO);
			});
			benchmarksButton.onClick.AddListener(() =>
			{
				SetCurrentMode(MonitoringMode.BENCHMARKS);
			});
			// Created in Awake, which Unity runs before the first OnEnable, so UpdateData always
			// finds the list.
			spawned = new List<GameObject>();
		}

		private void OnEnable()
		{
			UpdateData();
		}
		#endregion

		#region HELPERS
		/// <summary>
		/// Builds one rich-text block. Each non-Node value gets its bold key and base value, then a
		/// green line for an overriding mutation and a purple line for an experiment, each naming
		/// its source id. Node entries are containers and are skipped. It is public and static
		/// because event entries reuse it.
		/// </summary>
		public static string GenerateCompositeConfigStrings(Dictionary<string, TGMonitoring.CompositeConfigValue> values)
		{
			string output = string.Empty;
			foreach (var value in values)
			{
				if (value.Value.Base.Data.Type == ConfigDataType.Node)
				{
					continue;
				}
				string key = value.Key;
				var mutationInfo = value.Value.Mutation;
				var experimentInfo = value.Value.Experiment;
				output = StringTool.Concat(output, "<b>", key, ":</b>\t", value.Value.Base.Data.ToString(), "\n");
				if (mutationInfo != null)
				{
					output = StringTool.Format("{0}<color=#008000ff><b>  From mutation \"{1}\": </b>{2}</color>\n", output, mutationInfo.SourceId, mutationInfo.Data.ToString());
				}

				if (experimentInfo != null)
				{
					output = StringTool.Format("{0}<color=#800080ff><b>  From experiment \"{1}\": </b>{2}</color>\n", output, experimentInfo.SourceId, experimentInfo.Data.ToString());
				}
			}
			return output;
		}

		private void InstantiateTextElement(string text)
		{
			var spInstance = Instantiate(textPrefab, content);
			spInstance.text = text;
			spInstance.gameObject.SetActive(true);
			spawned.Add(spInstance.gameObject);
		}

		/// <summary>
		/// Cuts text into chunks near splitRange characters and, where possible, ends each chunk
		/// just after the last newline inside it. Example with splitRange 16000 and 40000
		/// characters: the backward search covers indices 0 to 15999, so a newline at 15000 gives a
		/// 15001-character chunk. Without a newline the chunk takes 16001 characters, clamped so
		/// that a remainder of exactly 16000 is taken whole. Text shorter than splitRange is kept
		/// in one piece, and an empty string gives an empty list.
		/// </summary>
		public static List<string> SplitLargeText(string data, int splitRange = 16000)
		{
			List<string> splittedItems = new List<string>();
			while (data.Length > 0)
			{
				if (data.Length < splitRange)
				{
					splittedItems.Add(data);
					break;
				}

				int index = data.LastIndexOf("\n", splitRange - 1, splitRange, StringComparison.OrdinalIgnoreCase);
				int last = 0;
				if (index == -1)
				{
					last = splitRange;
				}
				else
				{
					last = index;
				}
				int range = Mathf.Clamp(last + 1, 0, Mathf.Max(data.Length, splitRange));
				splittedItems.Add(data.Substring(0, range));
				data = data.Remove(0, range);
			}

			return splittedItems;
		}

		/// <summary>
		/// Groups dotted keys by the part before the first dot, so "device.os" and "device.model"
		/// become one bold "device" header with two indented entries. Each key needs at least one
		/// dot, or keys[1] throws. Anything after a second dot is dropped, and two keys with the
		/// same first two parts make Add throw.
		/// </summary>
		private string ParseContexts(Dictionary<string, string> context)
		{
			Dictionary<string, Dictionary<string, string>> processedContext = new Dictionary<string, Dictionary<string, string>>();
			foreach (var cont in context)
			{
				string[] keys = cont.Key.Split('.');
				if (!processedContext.ContainsKey(keys[0]))
				{
					processedContext.Add(keys[0], new Dictionary<string, string>());
				}
				processedContext[keys[0]].Add(keys[1], cont.Value);
			}

			string output = string.Empty;
			foreach (var context1 in processedContext)
			{
				output += StringTool.Concat("<b>", context1.Key, "</b>\n");
				foreach (var context2 in context1.Value)
				{
					output += StringTool.Concat("\t<b>", context2.Key, "</b>    [", context2.Value, "]\n");
				}
			}

			return output;
		}

		/// <summary>
		/// One line per mutation. Only the first segment whose condition currently holds is named
		/// and turns the line green; a mutation with no such segment stays plain.
		/// </summary>
		private string GenerateMutationsList(List<ConfigMutation> mutations)
		{
			string output = string.Empty;
			string template = "<color=#008000ff>{0}<b>, Segment = {1}</b></color>";

			foreach (var mut in mutations)
			{
				string line = StringTool.Concat("<b>[", mut.Id, "] - ", mut.Name, " </b>");
				foreach (var segment in mut.Segments)
				{
					if (segment.CheckCondition())
					{
						line = StringTool.Format(template, line, segment.Name);
						break;
					}
				}

				output = StringTool.Concat(output, line, "\n");
			}

			return output;
		}

		private void PopulateConfig()
		{
			ConfigInfo info = watcher.GetConfig();
			string toOutput = StringTool.Format("<color=#800080ff>Last Modified: {0}  {1}</color>\n<color=#008000ff>Config Version: {2}</color>\n\nMutation list:\n{3}\nConfig values:\n{4}",info.UpdatedTime.ToShortDateString(), info.UpdatedTime.ToShortTimeString(), info.CurrentVersion.ToString(), GenerateMutationsList(info.Mutations), GenerateCompositeConfigStrings(info.Values));
			// Config output can be large, so it is split and each chunk gets its own Text element.
			var split = SplitLargeText(toOutput);
			foreach (var item in split)
			{
				InstantiateTextElement(item);
			}
		}

		private void PopulateEvents()
		{
			var events = watcher.GetEvents();
			InstantiateTextElement(StringTool.Format("<color=#800080ff>Available Events: {0}</color>\n",events.Count));
			foreach (var ev in events)
			{
				var spInstance = Instantiate(eventEntryPrefab, content);
				spInstance.SetEventValues(ev);
				spInstance.gameObject.SetActive(true);
				spawned.Add(spInstance.gameObject);
			}
		}

		private void PopulateExperiments()
		{
			var experiments = watcher.GetExperiments();
			InstantiateTextElement(StringTool.Format("<color=#800080ff>Available Experiments: {0}</color>\n", experiments.Count));
			foreach (var exp in experiments)
			{
				var go = Instantiate(experimentEntryPrefab, content);
				go.SetExperimentValues(exp);
				go.gameObject.SetActive(true);
				spawned.Add(go.gameObject);
			}
		}

		private void PopulateContext()
		{
			ContextInfo context = watcher.GetContext();
			string outputString = StringTool.Format("<color=#008000ff>Context Version: {0}</color>\n\nSystem Context:\n{1}\nUser Context:\n{2}",context.Version.ToString(), ParseContexts(context.SystemContexts), ParseContexts(context.UserContexts));
			InstantiateTextElement(outputString);
		}

		private void PopulateBenchmarks()
		{
			string outputString = string.Empty;
			outputString = "Not available in production";
			InstantiateTextElement(outputString);
		}

		private void UpdateData()
		{
			// Previous content is removed first, so the output of different modes never stacks.
			foreach (var sp in spawned)
			{
				Destroy(sp);
			}
			spawned.Clear();
			// Until the backend finishes init, only this hint is shown and the current mode is
			// ignored.
			if (!BackendController.InitComplete)
			{
				InstantiateTextElement("Please initSDK before getting values");
			}
			else
			{
				switch (currentMode)
				{
					case MonitoringMode.CONFIG:
						PopulateConfig();
						break;
					case MonitoringMode.CONTEXT_INFO:
						PopulateContext();
						break;
					case MonitoringMode.EVENTS:
						PopulateEvents();
						break;
					case MonitoringMode.EXPERIMENTS:
						PopulateExperiments();
						break;
					case MonitoringMode.BENCHMARKS:
						PopulateBenchmarks();
						break;
					default:
						// A mode value outside the enum throws.
						throw new ArgumentOutOfRangeException();
				}
			}

			// Recomputes the layout now, so content sizes match the new children within this
			// frame.
			LayoutRebuilder.ForceRebuildLayoutImmediate(content);
		}
		#endregion
	}
}
