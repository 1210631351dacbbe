/*
 * Interpolation modes with explicit values: Linear is 0 and Spherical is 1.
 */
using UnityEngine;

public enum InterpolationType
{
    Linear = 0,
    Spherical = 1,
}
