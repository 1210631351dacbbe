/*
 * Plays one storm sequence on a spawned object and then destroys that object. Enabling registers
 * message handlers, creates a hidden cloud from ClaudeStateController's prefab and records the
 * scene's ambient colours. The caller then supplies the thunder and bolt slots and a camera before
 * starting RunStormEffectSequence. That coroutine shows the cloud and waits until the
 * "ClaudeImpact" message clears waitClaudeImpact. It then spawns thunder effects and enchants
 * thunder slots, zaps and crushes bolt slots, broadcasts SuperStormDoneMessage, plays the outro
 * and destroys itself. While enabled, the "SuperStormFlash" and "ZapClaudeNow" messages flash the
 * ambient light and draw a bolt between two fixed points.
 */
using DigitalRuby.ThunderAndLightning;
using SharedCore;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SuperStorm : MonoBehaviour
{
    [Space]
    public GameObject PrefabSourceVfx;
    public GameObject PrefabImpactVfx;
    public GameObject PrefabThunderVfx;
    /// <summary>
    /// Bolt origins for ZapTargetObject; the array needs at least one entry, since index 0 is read
    /// unconditionally.
    /// </summary>
    public Transform[] LightningNodes;
    public Transform ClaudeNode;
    [Space]
    public Camera GameCam;
    public Camera LocalClaudeCam;
    public LightningBoltScript lightningBolt;
    /// <summary>
    /// Scales chipThunderInterval for each thunder step; it is sampled at index divided by count,
    /// so x runs from 0 up to just below 1.
    /// </summary>
    public UnityEngine.AnimationCurve intervalThunderMultiply;
    /// <summary>
    /// Scales chipZapInterval for each bolt step, sampled the same way as the thunder curve.
    /// </summary>
    public UnityEngine.AnimationCurve intervalLightningMultiply;

    private Animation anim;
    private Animator claudeAnim;
    private GameObject claude;
    /// <summary>
    /// Set when the cloud starts its animation and cleared by DoClaudeImpact;
    /// RunStormEffectSequence stays in its wait loop until the "ClaudeImpact" message arrives.
    /// </summary>
    private bool waitClaudeImpact = false;
    private CameraShake shakey;
    /// <summary>
    /// Points at the storm that was enabled most recently; SuperStormAssistant reads crushWaitTime
    /// through it.
    /// </summary>
    public static SuperStorm Instance;
    /// <summary>
    /// False until DoInit finishes; callers wait on it before starting the sequence.
    /// </summary>
    public bool IsInit = false;
    /// <summary>
    /// Filled by SetThunderAndLightningTargets; while either list is null, its phase still runs one
    /// step with no target.
    /// </summary>
    private List<Slot> boltTargets;
    private List<Slot> thunderTargets;

    [Space]
    public string introAnimName = "SuperStorm_Intro";
    public string outroAnimName = "SuperStorm_Outro";
    /// <summary>
    /// Read by SuperStormAssistant after the done message and before it finishes the storm step.
    /// </summary>
    public float crushWaitTime = 0.5f;
    public float crushInterval = 0.15f;
    
    /// <summary>
    /// How long each of the four light states in a flash pass is held.
    /// </summary>
    public float FlashAmbientTime = 0.04f;
    
    private bool waitThunder = true;
    /// <summary>
    /// Captured in DoInit and restored after each flash state; these hold gray until DoInit runs.
    /// </summary>
    private Color SavedSceneAmbientSky = Color.gray;
    private Color SavedSceneAmbientHorizon = Color.gray;
    private Color SavedSceneAmbientFloor = Color.gray;

    [Space]
    public float ClaudeImpactPostDelay = 0.5f;
    public float chipThunderInterval = 0.15f;
    public float chipZapDelay = 0.4f;
    public float chipZapInterval = 0.22f;
    public float postZapDelayToOutro = 0.5f;

    /// <summary>
    /// Fixed endpoints that DoClaudeZap passes straight to the bolt script.
    /// </summary>
    public Vector3 l_startPos = new Vector3(3, 3, 5);
    public Vector3 l_endPos = new Vector3(-1, -5, 5);

    /// <summary>
    /// Bolts drawn per zap; CallLightning2Dcamera splits duration across them.
    /// </summary>
    public int boltCount = 4;
    public float duration = 0.3289675f;
    public float delay = 0.0f;
    public float growthMultiplier = 0.0f;
    public int generations = 5;
    public float chaosFactor = 0.168254f;
    public float trunkWidth = 0.2385647f;
    public float glowIntensity = 0.2587301f;
    public float glowWidthMultiplier = 4.0f;
    public float forkedness = 0.8968254f;
    public float fadePercent = 0.15f;

    public static string SuperStormDoneMessage = "SuperStormDoneMessage";

    private void OnEnable()
    {
        // Each enable overwrites Instance, so the newest storm wins.
        Instance = this;

        Messenger.AddListener("SuperStormFlash", DoLightFlash);
        Messenger.AddListener("ZapClaudeNow", DoClaudeZap);
        Messenger.AddListener("ClaudeImpact", DoClaudeImpact);

        // IsInit is cleared before DoInit so a waiting caller never proceeds on state from an
        // earlier enable.
        IsInit = false;
        DoInit();
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("SuperStormFlash", DoLightFlash);
        Messenger.RemoveListener("ZapClaudeNow", DoClaudeZap);
        Messenger.RemoveListener("ClaudeImpact", DoClaudeImpact);
    }

    private void DoInit()
    {
        if (anim == null)
        {
            anim = GetComponentInChildren<Animation>();
        }

        // Destroys a cloud left from an earlier enable, so re-enabling never stacks two clouds
        // under ClaudeNode.
        if (claude != null)
        {
            Destroy(claude);
            claude = null;
        }

        if (MonoService<ClaudeStateController>.Instance != null)
        {
            GameObject prefab = MonoService<ClaudeStateController>.Instance.GetCloudPrefab();
            if (prefab != null)
            {
                // The cloud is parented to ClaudeNode and kept inactive until the sequence shows
                // it.
                claude = Instantiate(prefab, ClaudeNode);

                if (claude != null)
                {
                    claudeAnim = claude.GetComponentInChildren<Animator>();
                    claude.SetActive(false);
                }
            }
        }

        // The colours are saved before any flash can run, so FlashAmbients always restores the
        // scene's own lighting.
        SavedSceneAmbientSky = RenderSettings.ambientSkyColor;
        SavedSceneAmbientHorizon = RenderSettings.ambientEquatorColor;
        SavedSceneAmbientFloor = RenderSettings.ambientGroundColor;

        waitThunder = true;
        IsInit = true;
    }

    /// <summary>
    /// Binds the bolt script and the camera shake to the given camera, searching under it only for
    /// whichever is not already assigned; debugLaunch also starts the sequence at once, without a
    /// caller setting targets.
    /// </summary>
    public void SetGameCam(Camera camra, bool debugLaunch = false)
    {
        if (camra != null)
        {
            GameCam = camra;
        }

        if (lightningBolt == null)
        {
            lightningBolt = camra.GetComponentInChildren<LightningBoltScript>();
        }

        if (lightningBolt != null)
        {
            // The bolt script draws against the camera passed in, even when GameCam kept its
            // earlier value.
            lightningBolt.Camera = camra;
        }

        if (shakey == null)
        {
            shakey = camra.GetComponentInChildren<CameraShake>();
        }

        if (debugLaunch)
        {
            StartCoroutine(RunStormEffectSequence());
        }
    }

    public void SetThunderAndLightningTargets(List<Slot> thunderTargets, List<Slot> boltTargets)
    {
        this.thunderTargets = thunderTargets;
        this.boltTargets = boltTargets;
    }
    
    public void DoClaudeImpact()
    {
        Debug.LogFormat("<color=cyan> DoClaudeImpact </color>");
        waitClaudeImpact = false;
        if (shakey != null)
        {
            shakey.StartShakeCamera(-1);
        }
    }

    Transform GetFakePos()
    {
        var tr = ClaudeNode;

        tr.position = ClaudeNode.position;

        Vector3 temp = tr.position;
        temp.x += Random.Range(-2f, 2f);
        temp.y += Random.Range(-2f, 2f);

        tr.position = temp;
        return tr;
    }

    /// <summary>
    /// Returns the bolt slot at ix, or null when the list is unset or ix is past its end; the
    /// sequence skips the zap for a null slot.
    /// </summary>
    Slot GetChipPos(int ix = 0)
    {
        Slot slot = null;

        if (boltTargets == null)
        {
            return slot;
        }

        if (ix < boltTargets.Count)
        {
            return boltTargets[ix];
        }

        return slot;
    }

    /// <summary>
    /// Returns the thunder slot at ix, or null when the list is unset or ix is past its end; a null
    /// slot skips both the effect and the enchant.
    /// </summary>
    Slot GetThunderPos(int ix = 0)
    {
        Slot slot = null;

        if (thunderTargets == null)
        {
            return slot;
        }

        if (ix < thunderTargets.Count)
        {
            return thunderTargets[ix];
        }

        return slot;
    }
    
    /// <summary>
    /// Run it after SetThunderAndLightningTargets and SetGameCam; it ends by destroying this
    /// GameObject, so it runs once per storm.
    /// </summary>
    public IEnumerator RunStormEffectSequence()
    {
        while (!IsInit)
        {
            yield return null;
        }

        // Without a cloud, nothing sets waitClaudeImpact here, so the wait below ends at once
        // unless the flag was already set.
        if (claude != null)
        {
            claude.SetActive(true);
            claudeAnim.Play("Super Storm");
            waitClaudeImpact = true;
        }

        while (waitClaudeImpact)
        {
            yield return null;
        }

        if (claude != null)
        {
            claude.SetActive(false);
        }

        int numThunderFX = thunderTargets != null ? thunderTargets.Count : 0;
        int numChipsToZap = boltTargets != null ? boltTargets.Count : 0;

        // Both counts are raised to at least one, so each phase runs one step; with no targets
        // that step finds a null slot and only waits.
        if (numThunderFX < 1)
        {
            numThunderFX = 1;
        }

        if (numChipsToZap < 1)
        {
            numChipsToZap = 1;
        }

        yield return new WaitForSeconds(ClaudeImpactPostDelay);

        int index = 0;
        while (index < numThunderFX)
        {
            Slot ThunderSlot = GetThunderPos(index);

            if (PrefabThunderVfx != null && ThunderSlot != null)
            {
                GameObject ThunderVfx = Instantiate(PrefabThunderVfx, ThunderSlot.transform);
            }

            float wait = chipThunderInterval;
            if (intervalThunderMultiply != null)
            {
                // Example: with 4 thunder targets the steps sample the curve at 0, 0.25, 0.5 and
                // 0.75, and a curve value of 2 turns a 0.15 s wait into 0.3 s.
                float xaxis = (float)index / (float)numThunderFX;
                xaxis = Mathf.Clamp01(xaxis);
                wait *= intervalThunderMultiply.Evaluate(xaxis);
            }

            yield return new WaitForSeconds(wait);
            if (ThunderSlot != null)
            {
                // The enchant coroutine runs on this storm alongside the remaining steps, and it
                // stops if this object is destroyed first.
                StartCoroutine(MonoService<SuperStormAssistant>.Instance.EnchantRoutine(ThunderSlot));
            }

            index++;
        }

        yield return new WaitForSeconds(chipZapDelay);

        index = 0;
        while (index < numChipsToZap)
        {
            Slot ChipSlot = GetChipPos(index);

            if (ChipSlot != null)
            {
                // A nodeIndex of -1 picks a random source node for each chip.
                ZapTargetObject(ChipSlot.transform, -1, false);
                MonoService<SuperStormAssistant>.Instance.SizzleObject(ChipSlot.transform, 1.5f);
            }

            float wait = chipZapInterval;
            if (intervalLightningMultiply != null)
            {
                float xaxis = (float)index / (float)numChipsToZap;
                xaxis = Mathf.Clamp01(xaxis);
                wait *= intervalLightningMultiply.Evaluate(xaxis);
            }

            yield return new WaitForSeconds(wait);
            index++;

            // The crush comes after the wait, so each chip's zap and sizzle play for one interval
            // first.
            IGBArrowLogic.ArrowCrush(ChipSlot);
        }
        
        // ActivateSuperStorm waits on this message, so the board flow resumes while the outro is
        // still playing.
        Messenger.Broadcast(SuperStormDoneMessage);

        yield return new WaitForSeconds(postZapDelayToOutro);

        if (anim != null)
        {
            anim.Play(outroAnimName);
        }

        // Gives the outro half a second before the cloud and this object are destroyed.
        yield return new WaitForSeconds(0.5f);

        if (claude != null)
        {
            Destroy(claude);
        }

        Destroy(gameObject);
        yield return null;
    }
    
    private void Update()
    {
    }
    
    public void DoLightFlash()
    {
        StartCoroutine(FlashAmbients(2));
    }

    /// <summary>
    /// Each pass shows two bright states, each followed by a restore of the saved colours, and
    /// every state is held for FlashAmbientTime. At 0.04 s a pass takes about 0.16 s plus one
    /// frame, so DoLightFlash's two passes last roughly a third of a second.
    /// </summary>
    private IEnumerator FlashAmbients(int passes = 1)
    {
        while (passes > 0)
        {
            RenderSettings.ambientSkyColor = Color.white;
            RenderSettings.ambientEquatorColor = Color.white;
            RenderSettings.ambientGroundColor = Color.gray;

            yield return new WaitForSeconds(FlashAmbientTime);

            RenderSettings.ambientSkyColor = SavedSceneAmbientSky;
            RenderSettings.ambientEquatorColor = SavedSceneAmbientHorizon;
            RenderSettings.ambientGroundColor = SavedSceneAmbientFloor;

            yield return new WaitForSeconds(FlashAmbientTime);

            RenderSettings.ambientSkyColor = Color.gray;
            RenderSettings.ambientEquatorColor = Color.white;
            RenderSettings.ambientGroundColor = Color.white;

            yield return new WaitForSeconds(FlashAmbientTime);

            RenderSettings.ambientSkyColor = SavedSceneAmbientSky;
            RenderSettings.ambientEquatorColor = SavedSceneAmbientHorizon;
            RenderSettings.ambientGroundColor = SavedSceneAmbientFloor;

            yield return null;

            passes--;
        }
    }

    #region Zap 2D

    public void DoClaudeZap()
    {
        Debug.LogFormat("<color=cyan> DoClaudeZap </color>");
        CallLightning2Dcamera(l_startPos, l_endPos);
    }

    /// <summary>
    /// Uses nodeIndex when it falls inside LightningNodes and otherwise a random node. It spawns
    /// source and impact effects parented to the node and the target, then draws bolts between
    /// their positions.
    /// </summary>
    public void ZapTargetObject(Transform targetTran, int nodeIndex = -1, bool closest = false)
    {
        Transform srcNode = LightningNodes[0];

        if (nodeIndex >= 0 && nodeIndex < LightningNodes.Length)
        {
            srcNode = LightningNodes[nodeIndex];
        }
        else
        {
            int rand = UnityEngine.Random.Range(0, LightningNodes.Length);
            srcNode = LightningNodes[rand];
        }

        Vector3 src = srcNode.position;
        Vector3 end = targetTran.position;

        Debug.LogFormat("<color=cyan> ZapTargetObject from-></color> " + src + " to->" + end);

        if (PrefabSourceVfx != null)
        {
            GameObject SourceVfx = Instantiate(PrefabSourceVfx, srcNode);
        }

        if (PrefabImpactVfx != null)
        {
            GameObject ImpactVfx = Instantiate(PrefabImpactVfx, targetTran);
        }

        CallLightning2Dcamera(src, end);
    }

    /// <summary>
    /// Prefers a LightningBoltScript on this object and falls back to the lightningBolt field.
    /// </summary>
    public void CallLightning2Dcamera(Vector3 start, Vector3 end)
    {
        int boltsLeft = boltCount;

        LightningBoltScript script = base.gameObject.GetComponent<LightningBoltScript>();

        if (script == null)
        {
            script = lightningBolt;
        }

        System.Random rand = new System.Random();

        // Example: a duration of 0.329 over 4 bolts gives slices of about 0.082 s; with 40 bolts
        // each slice would be floored at 1/30 s.
        float dur = Mathf.Max(1.0f / 30.0f, duration / boltsLeft);
        float lightningDelay = delay;

        while (boltsLeft-- > 0)
        {
            LightningBoltParameters p = new LightningBoltParameters();
            p.Start = start;
            p.End = end;
            p.Generations = generations;
            // Lifetimes vary between 0.8 and 1.2 times the slice, except the pass where boltsLeft
            // reaches 1 after decrement, which keeps the exact slice.
            p.LifeTime = (boltsLeft == 1 ? dur : dur * (((float)rand.NextDouble() * 0.4f) + 0.8f));
            p.Delay = lightningDelay;
            p.ChaosFactor = chaosFactor;
            p.TrunkWidth = trunkWidth;
            p.GlowIntensity = glowIntensity;
            p.GlowWidthMultiplier = glowWidthMultiplier;
            p.Forkedness = forkedness;
            // One System.Random drives every bolt's shape and all the timing rolls in this call.
            p.Random = rand;
            p.FadePercent = fadePercent;
            p.GrowthMultiplier = growthMultiplier;

            script.CreateLightningBolt(p);

            // Each later bolt starts 0.4 to 1.2 slices after the previous one, so the bolts
            // stagger or overlap instead of firing together.
            lightningDelay += (dur * (((float)rand.NextDouble() * 0.8f) + 0.4f));
        }
    }

    #endregion
}
