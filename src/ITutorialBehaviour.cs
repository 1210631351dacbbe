/*
 * A tutorial behaviour whose Run returns an IEnumerator to be iterated.
 */
using System.Collections;

public interface ITutorialBehaviour
{
    IEnumerator Run();
}
