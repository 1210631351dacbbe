/*
 * Inspector data: a map icon sprite and a label flag defaulting to true.
 */
using UnityEngine;

public class SaleMapIconReference : MonoBehaviour
{
  public Sprite MapIconSprite;
  public bool UseMapIconLabel = true;
}
