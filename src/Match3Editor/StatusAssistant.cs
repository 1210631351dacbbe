/*
 * Shows a timestamped status line and keeps a validation console in step with the active level.
 * Refresh restarts a coroutine that calls level.Check every checkPeriod seconds, fills the console
 * with one text line per returned message, and shows either the valid or the invalid indicator.
 * When no level is active the coroutine stops itself and empties the console, and only another
 * Refresh starts it again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Collections;

namespace Match3Editor
{
    public class StatusAssistant : MonoSingleton<StatusAssistant>
    {
        /// <summary>
        /// Seconds between validation passes.
        /// </summary>
        public float checkPeriod = 3.0f;

        public GameObject consoleDialog;
        public GameObject consoleContent;
        public GameObject validIndicator;
        public GameObject invalidIndicator;

        public Text levelNameText;

        /// <summary>
        /// The running Tick enumerator, kept so Refresh can stop it; null once Tick has stopped
        /// itself.
        /// </summary>
        private IEnumerator coroutine;
        private Text _status;

        public void Init()
        {
            // The first Text under this object becomes the status line, so Init must run before
            // SetStatus.
            _status = gameObject.GetComponentInChildren<Text>();
            SetStatus("Ready..");          
        }

        /// <summary>
        /// Builds text like "[&lt;long time&gt;] Warning msg" and writes it to the Unity console at
        /// the matching log level.
        /// </summary>
        public void SetStatus(string msg, MessageT msgType = MessageT.Info)
        {            
            _status.text = string.Empty;

            _status.text = "[" + DateTime.Now.ToLongTimeString() + "] " + msgType.ToString() +" "+ msg;

            switch (msgType)
            {
                case MessageT.Error:
                    Debug.LogError(_status.text);
                    break;
                case MessageT.Warning:
                    Debug.LogWarning(_status.text);
                    break;
                case MessageT.Info:
                    Debug.Log(_status.text);
                    break;
            }  
            
        }

        public void Refresh()
        {
            // Stopping the old enumerator keeps a single checker running; StartCoroutine runs the
            // first check at once, up to its first wait.
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }

            coroutine = Tick();
            StartCoroutine(coroutine);

			// Reads the active level's name directly, so this expects a level to be active.
			levelNameText.text = MonoSingleton<LevelAssistant>.Instance.GetActiveLevel().name;
        }

        private IEnumerator Tick()
        {
            List<string> messages = null;
            while (true)
            {
                Level level = MonoSingleton<LevelAssistant>.Instance.GetActiveLevel();
                if (level != null)
                {
                    messages = level.Check();
                    FillConsole(messages);
                    UpdateIndicator(messages);
                }
                else
                {
                    // Stopping its own coroutine takes effect at the next yield, so this pass
                    // still clears the console.
                    if (coroutine != null)
                    {
                        StopCoroutine(coroutine);
                        coroutine = null;
                    }
                    ClearConsole();
                }

                yield return new WaitForSeconds(checkPeriod);
            }
        }

        public void OpenConsole()
        {
            MonoSingleton<UIAssistant>.Instance.OpenDialogue(consoleDialog);
        }

        public void CloseConsole()
        {
            MonoSingleton<UIAssistant>.Instance.CloseDialogue(consoleDialog);
        }

        private void ClearConsole()
        {
            foreach (Transform t in consoleContent.transform)
            {
                Destroy(t.gameObject);
            }
        }

        /// <summary>
        /// Rebuilt from scratch on every pass; a null list leaves the console empty.
        /// </summary>
        private void FillConsole(List<string> messages)
        {
            foreach (Transform t in consoleContent.transform)
            {
                Destroy(t.gameObject);
            }

            if (messages != null)
            {
                foreach (string message in messages)
                {
                    GameObject line = Instantiate(MonoSingleton<EditorAssistant>.Instance.text);
                    line.transform.SetParent(consoleContent.transform, false);
                    line.transform.GetComponent<Text>().text = message;
                }
            }
        }

        private void UpdateIndicator(List<string> messages)
        {
            validIndicator.SetActive(false);
            invalidIndicator.SetActive(false);

            // Invalid only when Check returned at least one message; null or empty counts as
            // valid.
            if (messages != null && messages.Count > 0)
            {
                invalidIndicator.SetActive(true);
            }
            else
            {
                validIndicator.SetActive(true);
            }
        }
    }
}
