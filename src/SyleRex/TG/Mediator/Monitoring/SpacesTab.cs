/*
 * Monitoring tab for choosing which space id the Sandbox environment uses. The constructor fills a
 * dropdown with the names from settings.Bundles.AllSpaces, preselects the current space and wires
 * the buttons. Picking a dropdown entry copies that space's Guid into the input field. Accept
 * parses the field and passes the id to SetValidSpace. SetValidSpace rejects the id already in
 * use, stores any other id through EnvironmentSpace, then locks the controls and shows
 * reloadItems.
 */
namespace SyleRex.TG.Mediator.Monitoring
{
    using System;
    using System.Collections.Generic;
    using General;
    using Net.Sylerex.Octopus.Common;
    using UnityEngine;
    using UnityEngine.UI;
    using Environment = Net.Sylerex.Octopus.Common.Environment;

    public class SpacesTab : MonitoringTab
    {
        private readonly Button acceptButton;
        private readonly GameObject reloadItems;
        private readonly Text currentSpaceText;
        private readonly Text errorText;
        private readonly InputField inputField;
        private readonly Dropdown dropDown;
        private EnvironmentSpace spaceEnv = new EnvironmentSpace();

        private const string CANT_PARSE_ERROR = "Can't parse space id as Guid.";
        
        public SpacesTab(Settings settings, RectTransform root, GameObjectsPool pool, Dropdown dropDown, 
            InputField inputField, Text errorText, Text currentSpaceText, GameObject reloadItems, 
            Button exitButton, Button acceptButton) : base(root, pool)
        {
            // Hidden until a space change has been stored.
            reloadItems.SetActive(false);
            this.dropDown = dropDown;
            this.inputField = inputField;
            this.errorText = errorText;
            this.currentSpaceText = currentSpaceText;
            this.reloadItems = reloadItems;
            this.acceptButton = acceptButton;
            
            var currentSpace = spaceEnv.GetSpace(Environment.Sandbox);
            var spaces = settings.Bundles.AllSpaces;

            // Guid.Empty stands for no space: the field is left blank and the label reads "No
            // Space".
            inputField.text = currentSpace == Guid.Empty ? string.Empty : currentSpace.ToString();
            currentSpaceText.text = currentSpace == Guid.Empty ? "No Space" : currentSpace.ToString();
            acceptButton.onClick.AddListener(Accept);
            errorText.text = string.Empty;
            
            var options = new List<Dropdown.OptionData>();
            foreach (var space in spaces)
            {
                options.Add(new Dropdown.OptionData(space.Name));
            }

            // Options are appended in AllSpaces order, so a dropdown index is also an index into
            // spaces.
            dropDown.AddOptions(options);
            // If the current space is not in the list, the dropdown keeps its default selection.
            var sirenixIndex = spaces.FindIndex(s => s.Id == currentSpace);
            if (sirenixIndex != -1)
            {
                dropDown.value = sirenixIndex;
            }
            
            // Registered after the initial selection is set, so that assignment does not overwrite
            // the input field text.
            dropDown.onValueChanged.AddListener((val) => { inputField.text = spaces[val].Id.ToString(); });
            exitButton.onClick.AddListener(() => { Application.Quit(); });
        }

        private void Accept()
        {
            var textId = inputField.text;
            if (string.IsNullOrEmpty(textId))
            {
                // An empty field means clearing the space, which is stored as Guid.Empty.
                SetValidSpace(Guid.Empty);
                return;
            }

            Guid id;
            try
            {
                // Any parse failure only shows CANT_PARSE_ERROR and leaves the current space and
                // its label unchanged.
                id = new Guid(textId);
            }
            catch (Exception )
            {
                errorText.text = CANT_PARSE_ERROR;
                return;
            }
            SetValidSpace(id);
        }

        private void SetValidSpace(Guid id)
        {
            // Re-entering the current id, including clearing when no space is set, only shows a
            // message.
            if (spaceEnv.GetSpace(Environment.Sandbox) == id)
            {
                errorText.text = "You trying to set same space as before.";
                return;
            }
            
            spaceEnv.SetSpace(id);
            currentSpaceText.text = id == Guid.Empty ? "No Space" : id.ToString();
            errorText.text = string.Empty;
            // Once a change is stored, the tab locks its input and shows reloadItems.
            acceptButton.interactable = false;
            dropDown.interactable = false;
            inputField.interactable = false;
            reloadItems.SetActive(true);
        }

        public override void Open()
        {
            root.gameObject.SetActive(true);
        }
    }
}
