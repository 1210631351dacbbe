/*
 * A toggle group for the bottom bar that adds nothing to ButtonToogleGroup and keeps all of its
 * behaviour.
 */
using SyleRex;
using SharedCore;
using UnityEngine;
using UnityEngine.Events;

public class BottomBarToogleGroup : ButtonToogleGroup
{
}
