/*
 * Declares an empty component with no fields or behaviour.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class ClaudeStyleTester : MonoBehaviour
{
    
    
}
