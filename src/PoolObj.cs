/*
 * Unity component whose Start and Update hooks do nothing when called.
 */
using UnityEngine;

public class PoolObj : MonoBehaviour {
	void Start () {
		
	}
	
	void Update () {
		
	}
}
