/*
 * Produces the next time as a float, and has a separate Initialize step.
 */
using UnityEngine;

public interface ITimeGenerator
{
    float GenerateNextTime();
    void Initialize();
}
