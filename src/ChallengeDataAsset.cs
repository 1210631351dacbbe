using UnityEngine;
/// <summary>
/// Scriptable object with challenge tile prefabs and the confirmation sprite.
/// </summary>
public class ChallengeDataAsset : ScriptableObject
{
	/// <summary>
	/// Public fields are serialized and set on the asset in the Unity inspector.
	/// </summary>
	public GameObject ChallengeTilePrefab;
	public GameObject ClosedChallengeTilePrefab;
	public Sprite AreYouSureSprite;
}
