/*
 * Animator state behaviour with no members and no overridden callbacks.
 */
using UnityEngine;

public class IgnoreSequenceSelector : StateMachineBehaviour
{
}
