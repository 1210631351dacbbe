/*
 * Shows a random text-and-sound feedback when the matches counted since the last swap reach three
 * or more. One endless coroutine keeps baselines of the session's swap and match counters. It
 * waits for each new swap, resets the baselines, lets the board settle, then compares the match
 * count.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

using Berry.Utils;


public class ComboFeedback : MonoBehaviour
{
    public static ComboFeedback main;

    [System.Serializable]
    public class Feedback
    {
        public string text = string.Empty;
        public string audioClipName = string.Empty;
    }

    Text text;
    Animation anim;

    void Awake()
    {
        // main points at the most recently awakened instance.
        main = this;

        anim = GetComponent<Animation>();

        text = transform.GetComponentInChildren<Text>();
        text.gameObject.SetActive( false );
    }

    void OnEnable()
    {
        StartCoroutine( PlayRoutine() );
    }

    IEnumerator PlayRoutine()
    {
        var last_swap = SessionAssistant.main.swapEvent;
        var last_match_count = SessionAssistant.main.matchCount;

        while( true )
        {
            // Example: a baseline of 10 and a current count of 14 gives 4, which is at least 3, so
            // feedback plays.
            if( SessionAssistant.main.matchCount - last_match_count >= 3 )
            {
                Feedback feedback = ProjectParameters.main.feedbacks.GetRandom();

                text.gameObject.SetActive( true );
                text.text = feedback.text;

                anim.Play();
				AudioAssistant.Shot( feedback.audioClipName );

				// The text stays visible until the animation finishes.
				while( anim.isPlaying )
                {
                    yield return 0;
                }
            }

            text.gameObject.SetActive( false );

            // Blocks until a new swap happens; the baselines are then taken, so only matches from
            // that swap onward are counted.
            while( SessionAssistant.main.swapEvent <= last_swap )
            {
                yield return 0;
            }

            last_match_count = SessionAssistant.main.matchCount;
            last_swap = SessionAssistant.main.swapEvent;

            yield return 0;
            // Waits through Utils.WaitFor with CanIWait and 0.5 before the next comparison at the
            // top of the loop.
            yield return StartCoroutine( Utils.WaitFor( SessionAssistant.main.CanIWait, 0.5f ) ); // Berry.Utils.Utils for static Utils WaitFor
        }
    }
}
