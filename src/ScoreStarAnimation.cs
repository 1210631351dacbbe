/*
 * Drives one star icon: each time it is enabled it resets to the off animation, then checks at
 * most every half second whether the star is earned. That check compares either the live session
 * score with this star's threshold from the level profile, or the saved star count for the
 * main-map or active event level. Once earned, polling stops and the on animation plays, or the
 * earned animation after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class ScoreStarAnimation : MonoBehaviour
{
    public bool fromCurrentScore = true;
    [Header("Star animation names")]
    public string AnimationStarEarned = "LevelStar-Earned";
    public string AnimationStarOn = "LevelStar-On";
    public string AnimationStarOff = "LevelStar-Off";

    Animation _animation;
    /// <summary>
    /// Reset to 0 in OnEnable, so the first check waits only until unscaled time reaches half a
    /// second.
    /// </summary>
    float lastUpdate = 0f;
    bool filled = false;
    public StarType starType;
    public bool playEarnedAnim = false;
    public float playEarnedAnimDelay = 0f;

    void Awake() {
        _animation = GetComponent<Animation>();
    }

    void OnEnable() {
        lastUpdate = 0f;
        filled = false;
        _animation.Play(AnimationStarOff);
    }

    void Update()
    {
        if (filled) {
            return;
        }
        // Unscaled time keeps the check running while the game is paused through the time scale.
        if (lastUpdate + 0.5f > Time.unscaledTime) {
            return;
        }
        lastUpdate = Time.unscaledTime;

        if (fromCurrentScore) {
            float starScore = 0f;
            switch (starType)
            {
                case StarType.First:
                    starScore = LevelProfile.Main.firstStarScore;
                    break;
                case StarType.Second:
                    starScore = LevelProfile.Main.secondStarScore;
                    break;
                case StarType.Third:
                    starScore = LevelProfile.Main.thirdStarScore;
                    break;
                default:
                    break;
            }
            // A star type that matches no case leaves the threshold at 0, so any score of 0 or
            // more fills it.
            filled = starScore <= SessionAssistant.main.score;
        } else {
            if (Level.CurrentProgressionType == ProgressionType.MainMap) {
                // The enum value is compared with a count: a count of 2 fills stars whose value is
                // 0 or 1.
                filled = UserData.GetStarCount(LevelProfile.Main.level) > (int)starType;
            } else {
                var eventBase = Level.ActiveEventForProgression(Level.CurrentProgressionType);
                // With no active event, filled stays false and the check repeats on the next
                // interval.
                if (eventBase != null) {
                    filled = UserData.GetStarsForEventLevel(eventBase.Id, LevelProfile.Main.level) > (int)starType;
                }
            }
        }

        if (filled) {
            if (playEarnedAnim) {
                // Started once, because filled ends all further checks until the object is enabled
                // again.
                StartCoroutine(PlayEarnedAnimRoutine());
            } else {
                _animation.Play(AnimationStarOn);
            }
        }
    }

    IEnumerator PlayEarnedAnimRoutine() {
        yield return new WaitForSeconds(playEarnedAnimDelay);
        _animation.Play(AnimationStarEarned);
    }
}
