/*
 * Each time the component is enabled, plays the intro clip on a legacy Animation, waits until
 * nothing is playing, then plays the idle clip.
 */
using System.Collections;
using UnityEngine;

namespace SharedCore
{
    public class PlayLegacyAnimationThenIdle : MonoBehaviour
    {
        [SerializeField]
        private Animation _animations;
        [SerializeField]
        private string _introAnimName;
        [SerializeField]
        private string _idleAnimName;

        private bool _idleOnly;

        private void OnEnable()
        {
            StartCoroutine(PlaySequence());
        }
        private void OnDisable()
        {
            // activeSelf stays true when only the component or a parent is switched off, so the
            // next enable skips the intro once.
            if (this.gameObject.activeSelf)
            {
                _idleOnly = true;
            }
        }

        IEnumerator PlaySequence()
        {
            if (!_idleOnly)
            {
                _animations.Play(_introAnimName);
                yield return new WaitWhile(() => _animations.isPlaying);
            }
            _animations.Play(_idleAnimName);
            _idleOnly = false;
        }
    }

}
