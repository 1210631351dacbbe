/*
 * Copies Target's text into Label every frame while both references are assigned, keeping the
 * labels matching.
 */
using TMPro;
using UnityEngine;

namespace SharedCore
{
    public class UpdateLabelFromTargetLabel : MonoBehaviour
    {
        public TextMeshProUGUI Label;
        public TextMeshProUGUI Target;

        public void Update()
        {
            if (Label && Target)
            {
                Label.text = Target.text;
            }
        }
    }
}
