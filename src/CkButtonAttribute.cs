using System;

/// <summary>
/// Marks a field that the inspector draws as a button calling the named method. It does nothing
/// at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class CkButtonAttribute : Attribute
{
    public readonly string MethodName;

    public CkButtonAttribute(string methodName)
    {
        MethodName = methodName;
    }
}
