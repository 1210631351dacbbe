/*
 * Plays a region node's hit animation by firing ProgressHitTrigger on its Animator, which is taken
 * from this object when none is assigned. Without an Animator it logs an error and does nothing.
 */
using UnityEngine;

public class RegionNodeAnimator : MonoBehaviour
{
    [Sirenix.OdinInspector.Required("Please assign region node animator")]
    public Animator m_Animator;

    [Header("Animations")]
    public string ProgressHitTrigger = "ProgressHit";

    public void Awake()
    {
        if (m_Animator == null)
        {
            m_Animator = GetComponent<Animator>();
        }
    }

    public void OnNodeHit()
    {
        if (m_Animator == null)
        {
            Debug.LogError("m_Animator == null");
            return;
        }

        m_Animator.SetTrigger(ProgressHitTrigger);
    }
}
