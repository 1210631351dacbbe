using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Board tuning shared by the game (one object in the scene, reached through main).
/// </summary>
public class ProjectParameters : MonoBehaviour
{
    public static ProjectParameters main;

    /// <summary>
    /// The number of piece colours (Chip.chipTypes).
    /// </summary>
    public static int ColorCount
    {
        get { return Chip.chipTypes.Length; }
    }

    /// <summary>
    /// Distance between the centres of two neighbouring slots.
    /// </summary>
    public float slot_offset = 0.7f;
    public float swap_duration = 0.2f;
    public float chip_max_velocity = 10f;
    public List<ComboFeedback.Feedback> feedbacks = new List<ComboFeedback.Feedback>();

    void Awake()
    {
        main = this;
    }
}
