/*
 * Marks a method with a target method name, a button label that falls back to that name when null,
 * and a width that defaults to zero.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class ButtonAttribute : PropertyAttribute
{
    public readonly string targetMethodName;
    public readonly string buttonName;
    public readonly float buttonWidth;

    public ButtonAttribute(string methodName, string buttonName = null, float width = 0)
    {
        targetMethodName = methodName;
        this.buttonName = buttonName ?? methodName;
        buttonWidth = width;
    }
}
