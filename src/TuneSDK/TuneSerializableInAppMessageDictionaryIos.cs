/*
 * Keys and in-app message experiment details held in two serializable arrays.
 */
using System;

namespace TuneSDK
{
	[Serializable]
	public class TuneSerializableInAppMessageDictionaryIos
	{
		public string[] keys;
		public TuneInAppMessageExperimentDetailsIos[] values;
	}
}
