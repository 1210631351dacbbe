/*
 * Logs a message when Initialize is called on the bundle.
 */
using UnityEngine;

public class TestScriptableObject : IBundleInitialize
{

    public override void Initialize()
    {
        Log.Message("[IBundleInitialize] bundle initialized.");
    }
}
