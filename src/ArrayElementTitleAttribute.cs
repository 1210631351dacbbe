using UnityEngine;

/// <summary>
/// Names each element of an array in the inspector by the value of one of its fields.
/// </summary>
public class ArrayElementTitleAttribute : PropertyAttribute
{
    public string Varname;

    public ArrayElementTitleAttribute(string elementTitleVar)
    {
        Varname = elementTitleVar;
    }
}
