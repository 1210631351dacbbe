// Stand-in for DigitalRuby ThunderAndLightning: the lightning bolt script keeps the bolts it is asked for until their time is up (nothing is drawn).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    public class LightningBoltParameters
    {
        public Vector3 Start, End;
        public int Generations;
        public float LifeTime, Delay, ChaosFactor, TrunkWidth, GlowIntensity, GlowWidthMultiplier, Forkedness, FadePercent, GrowthMultiplier;
        public System.Random Random;
    }

    public class LightningBoltScript : MonoBehaviour
    {
        /// <summary>The script that came alive last.</summary>
        public static LightningBoltScript m;

        public Camera Camera;

        /// <summary>The bolts waiting or shown, with the time each one ends.</summary>
        [NonSerialized] public List<KeyValuePair<LightningBoltParameters, float>> Bolts = new List<KeyValuePair<LightningBoltParameters, float>>();

        protected virtual void Awake() { m = this; }

        protected virtual void Update() { Bolts.RemoveAll(bolt => bolt.Value <= Time.time); }

        public virtual void CreateLightningBolt(LightningBoltParameters parameters)
        {
            Bolts.Add(new KeyValuePair<LightningBoltParameters, float>(parameters, Time.time + parameters.Delay + parameters.LifeTime));
        }
    }
}
