/*
 * Holds a preference key name and a maximum wait for tagging.
 */
using UnityEngine;

public class OneSignalInit : MonoBehaviour 
{
	protected const string PQIDKey = "fingerprint_primary_id";

	public float MaxWaitTimeToSetTag = 20f;
}
