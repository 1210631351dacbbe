using UnityEngine;


namespace I2.Loc
{
	// Simple script to be linked with UI buttons and change the language

	public class tk2dChangeLanguage : MonoBehaviour
	{
		public void SetLanguage_English ()  { SetLanguage ("English"); }
		public void SetLanguage_French ()   { SetLanguage ("French"); }
		public void SetLanguage_Spanish ()  { SetLanguage ("Spanish"); }

		public void SetLanguage (string LangName)
		{
			// Names not in the language list are ignored, and the current language stays
			// unchanged.
			if (LocalizationManager.HasLanguage(LangName))
				LocalizationManager.CurrentLanguage = LangName;
		}
	}
}
