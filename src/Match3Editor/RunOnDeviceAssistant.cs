/*
 * Controls the run-on-device button and sends the active level to play. Refresh enables the button
 * only for CharmKing levels, and Run uses that state as its gate. Run also refuses levels whose
 * Check reports problems, then exports the level through EditorConnection and closes the
 * integrated editor. An HTTP callback treats each request body as a device name and records it.
 * The pending levelData is returned once to the device that matches selectedDeviceName, and then
 * cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

using UnityEngine;
using UnityEngine.UI;
using System.Net.Sockets;
using Match3.Legacy;

namespace Match3Editor
{
    public class RunOnDeviceAssistant : MonoSingleton<RunOnDeviceAssistant>
    {
        HttpListener listener;
        /// <summary>
        /// Device names collected from request bodies, each added only once.
        /// </summary>
        readonly List<string> connectedDevices = new List<string>();
        readonly List<string> availableDevices = new List<string>();
        Dropdown deviceSelectDropdown;
        Button runButton;

        readonly string NONE_TEXT = "None";
        string selectedDeviceName = string.Empty;
        string levelName = string.Empty;
        string levelData = string.Empty;

        private void OnEnable()
        {
            // Searches inactive children too, so the dropdown is found even while hidden, then
            // hides it.
            deviceSelectDropdown = GetComponentInChildren<Dropdown>(true);
            deviceSelectDropdown.gameObject.SetActive(false);
            runButton = GetComponentInChildren<Button>();
        }

        private void OnDisable()
        {
            // Closes the listener, stops coroutines and forgets available devices whenever the
            // component is disabled.
            if (listener != null)
            {
                listener.Close();
            }

            StopAllCoroutines();
            availableDevices.Clear();
        }

        public void Refresh(Level level)
        {
            runButton.interactable = level != null && level.type == GameType.CharmKing;
        }

        public void Run()
        {
            Debug.Log("RunOnDeviceAssistant::Run");
            var level = MonoSingleton<LevelAssistant>.Instance.GetActiveLevel();
            if (level == null)
                return;

            // Run is also reached through the Ctrl+R shortcut, so the button's state is rechecked
            // here instead of relying on the button being disabled.
            if (!runButton.interactable)
                return;

            // Check returns a list of problems, and any entry blocks the run.
            if (level.Check().Count > 0)
            {
                MonoSingleton<MessageAssistant>.Instance.ShowDialog("Level is not playable. Please fix the errors first.",
                    MessageT.Error);
                return;
            }
            MonoSingleton<EditorConnection>.Instance.LoadEditorLevel(FileIO.Export(level));
            MonoSingleton<EditorConnection>.Instance.CloseIntegratedEditor();
        }

        private void ListenerCallback(IAsyncResult result)
        {
            HttpListener listener = (HttpListener)result.AsyncState;
            // Re-arms the listener for the next request before handling this one, so requests keep
            // being accepted.
            listener.BeginGetContext(new AsyncCallback(ListenerCallback), listener);

            HttpListenerContext context = listener.EndGetContext(result);
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;

            string receivedMessage = string.Empty;
            using (var reader = new StreamReader(request.InputStream, request.ContentEncoding))
            {
                receivedMessage = reader.ReadToEnd();
                if (!connectedDevices.Contains(receivedMessage))
                {
                    connectedDevices.Add(receivedMessage);
                }
            }

            string responseString = string.Empty;
            // Level data is served once. After a match the pending fields are cleared, so later
            // requests from the same device get an empty body.
            if (!string.IsNullOrEmpty(levelData) && receivedMessage == selectedDeviceName)
            {
                responseString = levelData;
                selectedDeviceName = string.Empty;
                levelData = string.Empty;
                levelName = string.Empty;
            }

            // The body is UTF-8 encoded, and its length is set before writing.
            byte[] buffer = Encoding.UTF8.GetBytes(responseString);
            response.ContentLength64 = buffer.Length;

            System.IO.Stream output = response.OutputStream;
            output.Write(buffer, 0, buffer.Length);
            output.Close();
        }

        /// <summary>
        /// Resets the device dropdown to a single disabled "Play Level" entry shown as selected.
        /// </summary>
        private IEnumerator UpdateDeviceList()
        {
            deviceSelectDropdown.ClearOptions();
            deviceSelectDropdown.options.Add(new Dropdown.OptionData("Play Level"));
            deviceSelectDropdown.interactable = false;
            deviceSelectDropdown.value = 0;
            deviceSelectDropdown.RefreshShownValue();
            yield break;
        }
    }
}
