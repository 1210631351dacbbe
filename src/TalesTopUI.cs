/*
 * A MonoBehaviour whose Start and Update methods are both empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class TalesTopUI : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
