/*
 * Three seconds after Start, and every three seconds after that, moves to the next language in the
 * list and wraps after the last one. An unknown current language restarts the cycle at index zero.
 */
using UnityEngine;
using System.Collections.Generic;

namespace I2.Loc
{
	public class ToggleLanguage : MonoBehaviour {

		void Start () { Invoke("test",3);}

		void test()
		{
			List<string> Languages = LocalizationManager.GetAllLanguages();
			int index = Languages.IndexOf( LocalizationManager.CurrentLanguage );
			if (index<0)
				index = 0;
			else
				index = (index+1) % Languages.Count;

			LocalizationManager.CurrentLanguage = Languages[index];

			Invoke("test",3);
		}
	}
}
