using UnityEngine;

/// <summary>
/// Marks a string field that holds an I2 localization term rather than text.
/// </summary>
public class LocalizationKeyAttribute : PropertyAttribute
{
}
