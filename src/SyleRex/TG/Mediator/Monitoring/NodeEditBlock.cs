/*
 * Editor widget for one config value. Initialize stores the save and cancel callbacks and the
 * value's config type. It then shows a toggle for ConfigBool, or otherwise a text field that is
 * limited to decimal input for ConfigNumber. GetValue reads back whichever control is shown as a
 * string. OnSave and OnCancel forward to the stored callbacks and do nothing when none was given.
 */
using System;
using SyleRex.TG.Bundles.Config;
using UnityEngine;
using UnityEngine.UI;

namespace SyleRex.TG.Mediator.Monitoring
{
    
    public class NodeEditBlock : MonoBehaviour
    {
        [SerializeField] private InputField inputField;
        [SerializeField] private Toggle checkBox;

        private Action onSave;
        private Action onCancel;
        private Type valueType;
        private readonly Type configNumberType = typeof(ConfigNumber);
        private readonly Type configBoolType = typeof(ConfigBool);
        /// <summary>
        /// Starts true and is cleared by Initialize; nothing else in this class sets it.
        /// </summary>
        public bool isDirty = true;

        public void Initialize(string value, Type type, Action onSave, Action onCancel)
        {
            this.onSave = onSave;
            this.onCancel = onCancel;
            this.valueType = type;
            if (type == configBoolType)
            {
                checkBox.gameObject.SetActive(true);
                inputField.gameObject.SetActive(false);
                bool checkBoxValue;
                // A string other than "True" or "False" (case-insensitive) fails to parse and
                // leaves the toggle off.
                bool.TryParse(value, out checkBoxValue);
                checkBox.isOn = checkBoxValue;
            }
            else
            {
                inputField.gameObject.SetActive(true);
                checkBox.gameObject.SetActive(false);
                inputField.text = value;
                if (type == configNumberType)
                {
                    inputField.contentType = InputField.ContentType.DecimalNumber;
                }
            }
            isDirty = false;
        }

        public string GetValue()
        {
            string newValue;
            if (valueType == configBoolType)
            {
                // bool.ToString yields "True" or "False", which the TryParse in Initialize accepts
                // again.
                newValue = checkBox.isOn.ToString();
            }
            else
            {
               newValue = inputField.text;
            }

            return newValue;
        }

        public void OnSave()
        {
            if (onSave != null)
            {
                onSave();
            }
        }

        public void OnCancel()
        {
            if (onCancel != null)
            {
                onCancel();
            }
        }
    }

}
