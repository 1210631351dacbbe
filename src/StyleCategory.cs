/*
 * Pairs a style category's name with an integer sort priority.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

public struct StyleCategory
{
    public string Name;
    public int SortPriority;
}
