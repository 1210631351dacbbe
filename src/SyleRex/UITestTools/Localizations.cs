using UnityEngine;

namespace SyleRex.UITestTools
{
	/*
		los idiomas que contamos son: danés, alemán, inglés, español, francés, 
		italiano, noruego, holandés, portugués, sueco, turco y japonés
	*/
	public enum Localizations
	{
		/// <summary>
		/// Declaration order sets the values: Danish is 0, Japanese 11; reordering shifts stored
		/// numbers.
		/// </summary>
		Danish,
		German,
		English,
		Spanish,
		French,
		Italian,
		Norwegian,
		Dutch,
		Portuguese,
		Swedish,
		Turkish,
		Japanese
	}
}
