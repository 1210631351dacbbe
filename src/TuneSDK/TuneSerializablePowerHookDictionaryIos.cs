/*
 * Keys and power-hook experiment details held in two serializable arrays.
 */
using System;

namespace TuneSDK
{
	[Serializable]
	public class TuneSerializablePowerHookDictionaryIos
	{
		public string[] keys;
		public TunePowerHookExperimentDetailsIos[] values;
	}
}
