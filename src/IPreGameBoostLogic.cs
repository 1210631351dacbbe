/*
 * Internal contract that returns pre-game boost logic as an IEnumerator to step through.
 */
using System.Collections;

internal interface IPreGameBoostLogic
{
    IEnumerator BoosterRountine();
}
