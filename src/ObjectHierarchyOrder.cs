/*
 * Holds an inspector-set BACK or FRONT hierarchy ordering and has no behaviour of its own.
 */
using UnityEngine;

public class ObjectHierarchyOrder : MonoBehaviour
{
    public enum EOrdering
    {
        BACK,
        FRONT
    }

    public EOrdering HierarchyOrder;
}
