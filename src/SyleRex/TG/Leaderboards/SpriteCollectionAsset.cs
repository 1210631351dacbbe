using UnityEngine;

namespace SyleRex.TG.Leaderboards
{
    /// <summary>
    /// A list of sprites kept as an asset (the placeholder avatars of a leaderboard).
    /// </summary>
    public class SpriteCollectionAsset : ScriptableObject
    {
        public Sprite[] Sprites = new Sprite[0];
    }
}
