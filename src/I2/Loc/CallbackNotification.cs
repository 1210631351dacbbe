/*
 * Replaces {PLAYER_COLOR} in the main translation with the translation of the Color/Red term, and
 * returns early when there is no translation.
 */
using UnityEngine;

namespace I2.Loc
{
	public class CallbackNotification : MonoBehaviour
	{
		public void OnModifyLocalization()
		{
			if (string.IsNullOrEmpty(Localize.MainTranslation))
				return;
		
			string redColor = LocalizationManager.GetTermTranslation("Color/Red");

			Localize.MainTranslation = Localize.MainTranslation.Replace("{PLAYER_COLOR}", redColor);
		}

	}
}
