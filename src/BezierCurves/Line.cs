/*
 * Holds the two endpoints of a line segment as editable component fields.
 */
using UnityEngine;

namespace BezierCurves
{
    public class Line : MonoBehaviour
    {
        public Vector3 p0;
        public Vector3 p1;
    }
}
