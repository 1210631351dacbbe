/*
 * Shows the remaining count for each colour target. It works only when the level's target is one
 * of the ModeMask's visible targets; otherwise it hides all colour items when enabled.
 */
using UnityEngine;
using UnityEngine.UI;

using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class ColorTargetBar : MonoBehaviour
{
    public Transform[] items;
    public Text[] counters;

    private ModeMask modeMask;
    private int z;
    private bool active = true;

    void Awake()
    {
        modeMask = GetComponent<ModeMask>();
    }

    void OnEnable()
    {
        // Without a ModeMask, active keeps its current value (initially true), so the counters
        // still update.
        if( modeMask == false )
            return;

        active = false;

        foreach( FieldTarget target in modeMask.visibleMask )
        {
            if( LevelProfile.Main.target == target )
            {
                active = true;
                return;
            }
        }

        // Reached only when no visible target matched, so the bar stays inactive and its items are
        // hidden.
        for( int i = 0; i < ProjectParameters.ColorCount; i++ )
        {
            items[i].gameObject.SetActive( false );
        }
    }

    void Update()
    {
        if( active == false )
            return;

        for( int i = 0; i < ProjectParameters.ColorCount; i++ )
        {
            z = SessionAssistant.main.countOfEachTargetCount[i];

            counters[i].text = z.ToString();

            // Items with a zero count are hidden each frame and reappear if the count rises again.
            items[i].gameObject.SetActive( z > 0 );
        }
    }
}
