/*
 * Shared small types: a callback for particle collision events, a two-way quality-setting choice,
 * and integer and float minimum-maximum pairs marked serializable so Unity can store and edit
 * them.
 */
using System;
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    public interface ICollisionHandler
    {
        void HandleCollision(GameObject obj, ParticleCollisionEvent[] collision, int collisionCount);
    }
    
    public enum LightningBoltQualitySetting
    {
        UseScript,
        LimitToQualitySetting
    }
    
    [Serializable]
    public struct RangeOfIntegers
    {
        public int Minimum;
        public int Maximum;
    }

    [Serializable]
    public struct RangeOfFloats
    {
        public float Minimum;
        public float Maximum;
    }
}
