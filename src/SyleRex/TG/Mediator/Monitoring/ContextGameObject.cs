/*
 * Edits one named trait value: an input field for numbers, text and dates, or a toggle for
 * booleans. SetValue binds the row to a name and variable and fills the control; when the user
 * ends editing or flips the toggle, OnApplyClicked parses the input and writes it through a
 * TraitsController shared by every row, set with SetTraitsController.
 */
using SyleRex.TG.General;
using SyleRex.TG.General.Traits;
using UnityEngine;
using UnityEngine.UI;

namespace SyleRex.TG.Mediator.Monitoring
{
	public class ContextGameObject : PoolObject
	{
		[SerializeField] private InputField valueInputField;
		[SerializeField] private Toggle toggle;

		/// <summary>
		/// Static, so one controller serves all rows; until it is set, edits are ignored.
		/// </summary>
		private static TraitsController traits;

		private AbstractVariable value;
		private string contextName;
		
		private void Awake()
		{
			valueInputField.onEndEdit.AddListener(str => OnApplyClicked());
			toggle.onValueChanged.AddListener(val => OnApplyClicked());
		}

		private void OnApplyClicked()
		{
			// Also covers an unbound row, so control events before SetValue do nothing.
			if (value == null || traits == null)
				return;
			switch (value.Type)
			{
				case VariableType.Int:
					long int64Val;
					if (long.TryParse(valueInputField.text, out int64Val))
						traits.SetIntTrait(contextName, int64Val, UpdateTraitType.OverrideIfExistsEvenIfLocked);
					else
						RefreshValue();

					break;
				case VariableType.Double:
					double float64Val;
					if (double.TryParse(valueInputField.text, out float64Val))
						traits.SetDoubleTrait(contextName, float64Val, UpdateTraitType.OverrideIfExistsEvenIfLocked);
					else
						RefreshValue();
					break;
				case VariableType.String:
					traits.SetStringTrait(contextName, valueInputField.text, UpdateTraitType.OverrideIfExistsEvenIfLocked);
					break;
				case VariableType.Boolean:
					traits.SetBoolTrait(contextName, toggle.isOn, UpdateTraitType.OverrideIfExistsEvenIfLocked);
					break;
				case VariableType.DateTime:
					System.DateTime time;
					if (System.DateTime.TryParse(valueInputField.text, out time))
						traits.SetDateTimeTrait(contextName, time, UpdateTraitType.OverrideIfExistsEvenIfLocked);
					else
						RefreshValue();
					break;
				default:
					throw new System.ArgumentOutOfRangeException();
			}
		}

		public static void SetTraitsController(TraitsController controller)
		{
			traits = controller;
		}

		public void SetValue(string name, AbstractVariable value)
		{
			contextName = name;
			this.value = value;
			// value must be set before RefreshValue, which reads it; the boolean check then shows
			// exactly one of the two controls.
			RefreshValue();
			var isBool = value.Type == VariableType.Boolean;
			valueInputField.gameObject.SetActive(!isBool);
			toggle.gameObject.SetActive(isBool);
		}

		private void RefreshValue()
		{
			if (value == null)
				return;

			switch (value.Type)
			{
				case VariableType.Int:
					Int64Variable valueAsInt = (Int64Variable) value;
					valueInputField.text = valueAsInt.Value.ToString();
					valueInputField.contentType = InputField.ContentType.IntegerNumber;

					break;
				case VariableType.Double:
					Float64Variable valueAsFloat = (Float64Variable) value;
					valueInputField.text = valueAsFloat.Value.ToString();
					valueInputField.contentType = InputField.ContentType.DecimalNumber;
					break;
				case VariableType.String:
					StringVariable valueAsString = (StringVariable) value;
					valueInputField.text = valueAsString.Value;
					valueInputField.contentType = InputField.ContentType.Standard;

					break;
				case VariableType.Boolean:
					BoolVariable valueAsBool = (BoolVariable) value;
					// A null boolean shows as unchecked. Changing isOn raises onValueChanged, so
					// OnApplyClicked writes the shown state to the traits.
					toggle.isOn = valueAsBool.Value ?? false;
					break;
				case VariableType.DateTime:
					DateTimeVariable valueAsDate = (DateTimeVariable) value;
					// A missing date shows as empty text, which DateTime.TryParse rejects, so an
					// unchanged empty field is restored rather than written.
					valueInputField.text = valueAsDate.Value.HasValue ? valueAsDate.Value.ToString() : string.Empty;
					valueInputField.contentType = InputField.ContentType.Standard;

					break;
				default:
					throw new System.ArgumentOutOfRangeException();
			}
		}
	}
}
