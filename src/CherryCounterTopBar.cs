/*
 * Shows a "+N" callout on the top bar whenever a CherryTopBarBump message arrives with an int. The
 * label is set at once, and the bump prefab is spawned after calloutDelay, or immediately when the
 * delay is zero or negative.
 */
using TMPro;
using UnityEngine;


public class CherryCounterTopBar : MonoBehaviour
{
    public GameObject CherryBumpPrefab;
    public GameObject ImpactPrefab;

    public TextMeshProUGUI TopBarBumpText;
    
    public Transform CherryIconTransform;

    public static CherryCounterTopBar m;

    public float calloutDelay = 0.5f;
    public Vector3 BumpCallloutOffset = new Vector3(0, 0, 0);
    
    
    public static string CherryTopBarBump = "CherryTopBarBump";

    private void OnEnable()
    {
        m = this;
        // The listener is added on enable and removed on disable, so a disabled bar ignores bumps.
        SharedCore.Messenger.AddListener<int>(CherryTopBarBump, OnCherryTopBarBump);
    }

    private void OnDisable()
    {
        SharedCore.Messenger.RemoveListener<int>(CherryTopBarBump, OnCherryTopBarBump);
    }

    private void OnCherryTopBarBump(int number=1)
    {
        if (TopBarBumpText != null)
        {
            TopBarBumpText.text = "+" + number;
        }
        if (calloutDelay <= 0.0f)
        {
            DoBump();
        } else
        {
            // Invoke finds the method by its name, so renaming DoBump would silently stop delayed
            // bumps.
            Invoke("DoBump", calloutDelay);
        }
    }
    private void DoBump()
    {
        if (CherryBumpPrefab != null)
        {
            var copyBumpPrefab = Instantiate(CherryBumpPrefab,
                CherryBumpPrefab.transform.position + BumpCallloutOffset,
                CherryBumpPrefab.transform.rotation);
            if (copyBumpPrefab != null)
            {
                // With worldPositionStays false, the copied position becomes a local offset under
                // this bar. Each copy is destroyed after 5 seconds.
                copyBumpPrefab.transform.SetParent(transform, false);
                copyBumpPrefab.SetActive(true);
                Destroy(copyBumpPrefab, 5);
            }
         }
    }
}
