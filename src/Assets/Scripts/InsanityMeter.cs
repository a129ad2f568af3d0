/*
 * Keeps an insanity level clamped to a static range and shows it in two ways. Setting Insanity
 * writes a matching alpha onto the material of every object tagged InsanityObject. Each frame,
 * Update pulses the bad background sprite, and both the pulse rate and its opacity grow with
 * insanity. Get returns the shared instance and finds it by object name if Awake has not run yet.
 */
using UnityEngine;

public class InsanityMeter : MonoBehaviour
{
    public static InsanityMeter instance;

    public GameObject goodBackground;
    public GameObject badBackground;
    public GameObject[] Eyes;

    /// <summary>
    /// Written only through Insanity, so each change is clamped and pushed to the world objects.
    /// </summary>
    private float insanity;
    public float Insanity
    {
        get { return insanity; }
        set
        {
            insanity = value;
            if (insanity > maxInsanity) { insanity = maxInsanity; }
            else if (insanity < minInsanity) { insanity = minInsanity; }

            UpdateWorld();
        }
    }

    GameObject[] worldObjects;

    public static float minInsanity = 0;
    public static float maxInsanity = 100;

    void Update()
    {

        // Normalises to 0..1, then curves it: 0 stays 0, and 1 becomes 2*2*0.25-0.25 = 0.75.
        var insF = (insanity - minInsanity) / (maxInsanity - minInsanity);
        insF = (1 + insF) * (1 + insF) * 0.25f - 0.25f;

        // Frequency of the pulse: 0 at no insanity, and 0.75*15*0.75 ≈ 8.4 at full insanity.
        float freq = insF * 15 * (1.5f - insF);

        float startP = Mathf.Lerp(1, 0.7f, insF);
        float mul2 = Mathf.Lerp(0.9f, 1.1f, insF);
        float alpha = Mathf.Lerp(0.1f, 0.7f, insF);

        Delta += Time.deltaTime * freq;
        // V = 1-(1-|sin|)² is 0 at sine zeros and 1 at its peaks. At no insanity startP is 1, so V
        // never passes it and the background stays hidden.
        var V = Mathf.Sin(Delta);
        V = 1 - Mathf.Abs(V);
        V *= V;
        V = 1 - V;

        if (V > startP)
        {
            badBackground.SetActive(true);
            var sR = badBackground.GetComponent<SpriteRenderer>();
            var sC = sR.color;
            // Fades in over the part of the pulse above startP. At full insanity startP is 0.775,
            // mul2 is 1.05 and alpha is 0.55.
            sC.a = alpha * Mathf.Min(1, (V - startP) / (1 - startP) * mul2);
            sR.color = sC;
        }
        else
        {
            badBackground.SetActive(false);
        }
    }

    void Awake()
    {
        // Must come before the Insanity assignment, because the setter calls UpdateWorld, which
        // loops over worldObjects.
        worldObjects = GameObject.FindGameObjectsWithTag("InsanityObject");
        Insanity = minInsanity;

        instance = this;
    }

    void UpdateWorld()
    {
        // With the default range 0..100, an insanity of 50 gives alpha 0.5.
        var color = insanity / (maxInsanity - minInsanity);
        foreach (var obj in worldObjects)
        {
            var c1 = obj.renderer.material.color;
            c1.a = color;
            obj.renderer.material.color = c1;
        }
    }

    /// <summary>
    /// Delta is the phase that the sine pulse advances.
    /// </summary>
    float Delta, LaggedA;

    public static InsanityMeter Get()
    {
        if (!instance)
        {
            instance = GameObject.Find("Insanity Meter").GetComponent<InsanityMeter>();
        }
        return instance;
    }
}
