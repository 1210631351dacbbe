/*
 * Shows a modal message. The text first goes to the status line, and then the shared message
 * dialogue gets a heading chosen by message type and the text as its body before UIAssistant opens
 * it. CloseDialog closes that same dialogue object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Match3Editor
{
    public class MessageAssistant : MonoSingleton<MessageAssistant>
    {
        #region Properties
        #endregion

        #region Fields
        #endregion

        public MessageAssistant()
        {

        }

        #region Unity Functions
        #endregion


        #region MessageAssistant Methods

        /// <summary>
        /// Opens message dialogue
        /// </summary>
        /// <param name="msg">Message content</param>
        public void ShowDialog(string msg, MessageT msgType = MessageT.Error)
        {
            // Error is the type used when none is passed. The status line receives the message
            // even before the dialogue is set up.
            MonoSingleton<StatusAssistant>.Instance.SetStatus(msg, msgType);

            GameObject messageDialog = MonoSingleton<EditorAssistant>.Instance.messageDialogue;

            //Head
            switch (msgType)
            {
                case MessageT.Error:
                    messageDialog.transform.Find("Head").GetComponent<Text>().text = "Error";
                    break;

                case MessageT.Warning:
                    messageDialog.transform.Find("Head").GetComponent<Text>().text = "Warning";
                    break;

                case MessageT.Info:
                    messageDialog.transform.Find("Head").GetComponent<Text>().text = "Info";
                    break;

                // Any other type keeps whatever heading the dialogue showed last time.
                default:
                    break;
            }

            //Body
            messageDialog.transform.Find("Body").GetComponent<Text>().text = msg;

            //Open dialogue
            MonoSingleton<UIAssistant>.Instance.OpenDialogue(messageDialog);
        }
        /// <summary>
        /// Closes the shared message dialogue through UIAssistant, the same path used to open it.
        /// </summary>
        public void CloseDialog()
        {
            GameObject messageDialog = MonoSingleton<EditorAssistant>.Instance.messageDialogue;
            MonoSingleton<UIAssistant>.Instance.CloseDialogue(messageDialog);
        }
        #endregion
    }
}
