/*
 * Assigns term names to a LocalizedString and logs it, then reads it back through an implicit
 * conversion to a plain string.
 */
using UnityEngine;

namespace I2.Loc
{
	public class Example_LocalizedString : MonoBehaviour
	{
		public LocalizedString				_MyLocalizedString;
		public string						_NormalString;
		[TermsPopup]
		public string						_StringWithTermPopup;

		void Start ()
		{
			// Setting
			_MyLocalizedString = "Term1";
			Debug.Log( _MyLocalizedString );

			_MyLocalizedString = "Term2";  

			// Retrieves the translation for your current language
			string text = _MyLocalizedString;
			Debug.Log( text );
		}
	}
}
