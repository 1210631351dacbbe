/*
 * Component with no fields whose Start does nothing.
 */
using UnityEngine;

public class RTnode : MonoBehaviour
{
    void Start()
    {
    }
}
