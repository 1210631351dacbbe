using DigitalRuby.ThunderAndLightning;
using UnityEngine;

/// <summary>
/// Repeating lightning zaps across a box around this object, removed after a set duration.
/// </summary>
public class SizzleRect : MonoBehaviour
{
    public bool zapTopToBottom;
    public float totalDuration = 21f; // how to lnog the whole thing lasts or zero for endless
    public float boxWid = 10;
    public float boxHi = 5;

    public bool zapSideToSide = true;
    public float zapInterval = 0.25f; // how long to wait for next zap.

    public Vector3 boxOffset=Vector3.zero;

    public bool useRuntimeRectTran;
    public bool startImmediately;   // use this on gameObject that you do not want to hide, just SetActive(false), and have it zap right away when instantiated

    private float age;
    private float zapTimer;

    public RectTransform myRectTran;   // this is set at runtime where window resizing is allowed!

    // optional, if not null, we are 2D and need to calculate the right world points
    public Camera camera2D;
    private bool active;

    [Space]
    public LightningBoltScript lightningBolt;

    public Vector3 start = new Vector3(3.0f, 3.0f, 5.0f);
    public Vector3 end = new Vector3(-1.0f, -5.0f, 5.0f);
    [Space]
    public int boltCount = 4;
    public float duration = 0.25f;
    public int generations = 3;
    public float chaosFactor = 0.2f;
    public float trunkWidth = 0.1f;
    public float glowIntensity = 0.2587301f;
    public float glowWidthMultiplier = 2.0f;
    public float forkedness = 0.6f;
    public float fadePercent = 0.15f;
    public float delay;
    public float growthMultiplier;

    public void CallLightning2Dsizzle()
    {
        int count = boltCount;

        var lightningBoltScript = gameObject.GetComponent<LightningBoltScript>();

        if (lightningBoltScript == null)
            lightningBoltScript = lightningBolt;

        if (lightningBoltScript == null)
            lightningBoltScript = LightningBoltScript.m;

        if (lightningBoltScript == null)
        {
            Log.Error("sizzle CallLightning2Dsizzle, cant find LightningBoltScript");
            return;
        }

        // Splits the burst duration over the bolts, never under one frame at 30 fps: 0.25 s over 4
        // bolts gives 0.0625 s each.
        float t = Mathf.Max((1 / 30f), duration / count);
        float d = delay;
        // One shared random source feeds both the bolt parameters and the stagger between bolts.
        System.Random r = new System.Random();
        while (count-- > 0)
        {
            var p = new LightningBoltParameters() {
                Start = start,
                End = end,
                Generations = generations,
                LifeTime = count==1?t:t * ((float)r.NextDouble() * 0.4f + 0.8f),               // keep the last zap synced with duration ending
                Delay = d,
                ChaosFactor = chaosFactor,
                TrunkWidth = trunkWidth,
                GlowIntensity = glowIntensity,
                GlowWidthMultiplier = glowWidthMultiplier,
                Forkedness = forkedness,
                Random = r,
                FadePercent = fadePercent,
                GrowthMultiplier = growthMultiplier
            };
            lightningBoltScript.CreateLightningBolt(p);
            // Each later bolt starts 0.4 to 1.2 times the slot length after the previous one.
            d += t * ((float)r.NextDouble() * 0.8f + 0.4f);
        }
    }

    private void Start()
    {
        age = 0;

        if (startImmediately)
        {
            // Clears the flag so Update does not call Setup a second time.
            Setup(totalDuration);
            startImmediately = false;
        }

        if (lightningBolt == null)
        {
            lightningBolt = LightningBoltScript.m;
        }

        if (lightningBolt != null && camera2D == null)
            camera2D = lightningBolt.GetComponentInParent<Camera>(); // null if not 2D to work

    }

    public void Setup(float dur=1)
    {
        totalDuration = dur;

        if (useRuntimeRectTran)  // if we are resizing the rectTran area which might be the case for AR games, shielding hand.
        {
            if (myRectTran == null)
                myRectTran = GetComponentInChildren<RectTransform>(); // that is ok

            if (myRectTran == null)
                useRuntimeRectTran = false; // no rect tran? boo
            else
            {
                // The box takes the rect size, so it follows the rect whenever Setup runs again.
                boxWid = myRectTran.rect.width;
                boxHi = myRectTran.rect.height;
            }
        }

        age = 0;
        active = true;
        startImmediately = false;

        // The first zap comes one interval after setup, not at once.
        zapTimer = zapInterval; // mark the clock as having started
    }


    // Update is called once per frame
    void Update ()
    {
		
        if (startImmediately && !active)
        {
            Setup(1); // we are a single line sizzle effect (each sparkOffObjectWithID needs its own rect tran, or can be chanined to one)
            return;
        }

        if (active) // if we are live, update our age and our zapping effect, and check our lifetime
        {
			age += Time.deltaTime;

            zapTimer -= Time.deltaTime;

            if (zapTimer <= 0)
            {
                zapTimer = zapInterval;
                DoZapNow();
            }

            // check if we are done
            if (totalDuration > 0 && age > totalDuration)
            {
                Destroy(this.gameObject);
            }


        }
    }

    /// <summary>
    /// Side-to-side wins when both directions are set; with neither, start and end fall on the same
    /// point.
    /// </summary>
    void DoZapNow(bool trackPoints=false)
    {
        Vector3 s = transform.position + boxOffset;

        start = s;
        end = s;

        if (zapSideToSide)
        {
            start.x -= boxWid*.5f;
            end.x += boxWid*.5f;
            start.y += Random.Range(-1.0f, 1.0f) * boxHi*.5f;
            end.y += Random.Range(-1.0f, 1.0f) * boxHi*.5f;
        } else if (zapTopToBottom)
        {
            start.y -= boxHi*.5f;
            end.y += boxHi*.5f;
            start.x += Random.Range(-1.0f, 1.0f) * boxWid*.5f;
            end.x += Random.Range(-1.0f, 1.0f) * boxWid*.5f;
        }


        if (camera2D != null)
        {
            // Positions are treated as screen points and projected at depth 10, then placed at z 5
            // for the bolt.
            start.z = end.z = 10;               // must be 10 away
            start = camera2D.ScreenToWorldPoint(start);
            end = camera2D.ScreenToWorldPoint(end);
            start.z = end.z = 5;                // and lightning is written as if it is in 3D with z between the spans
        }

        // Random swap so bolts do not always grow from the same side.
        if (Random.value > 0.5f)                // flip start and end
        {
            Vector3 v = end;
            end = start;
            start = v;
        }

        CallLightning2Dsizzle();
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(transform.position + boxOffset, new Vector3(boxWid, boxHi, 0));
    }
}
