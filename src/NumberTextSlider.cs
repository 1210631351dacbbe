/*
 * Displays a number interpolated between NumberMin and numberMax by slider01, also in edit mode,
 * redrawing only when slider01 changes.
 */
using TMPro;
using UnityEngine;

[ExecuteInEditMode]
public class NumberTextSlider : MonoBehaviour
{
	public TextMeshProUGUI text;

	public float slider01 = 0.5f;

	public float NumberMin = 100;
	public float numberMax = 1000;
	float oldSlider = 0.5f;
	// Start is called before the first frame update
	void Start()
	{
		UpdateText();
		
	}

	// Update is called once per frame
	void Update()
	{
		if (slider01 != oldSlider)
		{
			slider01 = Mathf.Clamp01(slider01);

			UpdateText();
		}


	}

	void UpdateText()
	{
		if (text == null)
		{
			Debug.LogError("NumberTextSlider text field is NULL, asign TextMeshProUGUI text to it pretty please.");
			return;
		}

		// E.g. slider01 0.5 with 100 and 1000 gives 550; the int cast truncates, so 0.333 gives
		// 399.
		var res = Mathf.Lerp(NumberMin, numberMax, slider01);
		var roundedRes = (int)res;

		text.text = roundedRes.ToString();
		text.SetAllDirty();

		oldSlider = slider01;
	}

}
