/*
 * Drives lightning. When a countdown expires, it picks a random flash object and runs a short
 * coroutine that may spike the light, then shows the object for a few frames. Three in four timer
 * resets are short, 0.04 to 0.19 seconds, giving bursts of flicker. The rest wait between the min
 * and max settings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StormMode : MonoBehaviour
{

    public GameObject[] flashObjects;
    public Light MyLight;

    public float lightning_min_wait = 5.0f;
    public float lightning_max_wait = 15; 

    float LightIntensity;

    float flashTimer;

    // Use this for initialization
    void Start()
    {
        if (MyLight != null)
        {
            // The intensity read at Start is the value restored after each spike.
            LightIntensity = MyLight.intensity;
        }
    }

    private void OnEnable()
    {
        // The first flash fires about 0.1 seconds after each enable.
        flashTimer = 0.1f;
    }

    // Update is called once per frame
    void Update()
    {
        flashTimer -= Time.deltaTime;

        if (flashTimer <= 0)
        {
            if (Random.value < 0.75f)
            {
                flashTimer = 0.04f + Random.value * 0.15f;
            }
            else
            {
                flashTimer = Random.Range(lightning_min_wait, lightning_max_wait);
            }

            if (flashObjects.Length > 0)
            {
                int ix = Random.Range(0, flashObjects.Length);

                // Coroutines can overlap, so two runs may toggle the same object at once.
                StartCoroutine(FlashLightning(ix));
            }
        }
    }

    IEnumerator FlashLightning(int ix)
    {

        // Half the flashes set intensity to 2 for one frame.
        if (MyLight != null && Random.value < 0.5f)
        {
            MyLight.intensity = 2;
        }

        yield return null;

        if (MyLight != null)
        {
            MyLight.intensity = LightIntensity;
        }

        // The object stays active for two or four frames.
        flashObjects[ix].SetActive(true);

        yield return null;
        yield return null;

        if (Random.value < 0.5f)
        {
            yield return null;
            yield return null;
        }

        flashObjects[ix].SetActive(false);

        yield return null;
        // flashing might happen again sooner 

    }
}
