/*
 * A component with no members of its own, attachable to game objects.
 */
using UnityEngine;

namespace SyleRex.TG.Mediator.Monitoring
{
    public class DebugMonitoringOpenWindow : MonoBehaviour
    {
    }
}
