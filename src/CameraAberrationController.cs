/*
 * Drives the camera's chromatic aberration, noise and bloom effects from notifications. Start
 * scales the aberration targets by screen area, registers four observers and fades bloom down.
 * OnStopTime ramps aberration up and OnResumeTime brings it back to the ground value; each stops
 * both aberration coroutines first, so only one writes the effect at a time. Prism-area
 * notifications set bloom and noise directly until a prism touch sets mapEnded, fades bloom up and
 * then posts OnFinishedMap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[RequireComponent(typeof(Camera))]
public class CameraAberrationController : MonoBehaviour
{
    [SerializeField]
    private float timeToInitialAberration;
    [SerializeField]
    private float timeToNoEnergyChromaticAberration;
    [SerializeField]
    private float timeToNoChromaticAberration;
    [SerializeField]
    private float groundChromaticAberration;
    [SerializeField]
    private float initialChromaticAberration;
    [SerializeField]
    private float noEnergyChromaticAberration;
    [SerializeField]
    private AnimationCurve energyConsumingAberrationCurve;
    [SerializeField]
    private float maxNoiseIntesity;

    private Camera mainCamera;
    private VignetteAndChromaticAberration aberrationEffect;
    private NoiseAndGrain noiseAndGrainEffect;
    private Bloom bloomEffect;
    private Coroutine startAberrationCoroutine;
    private Coroutine endAberrationCoroutine;
    private float screenSizeCorrection;
    private bool mapEnded;

    private void Start()
    {
        mapEnded = false;
        mainCamera = GetComponent<Camera>();

        // aumenta/disminuye el efecto de aberración, ruido y bloom según el área de la pantalla
        this.screenSizeCorrection = (mainCamera.pixelHeight * mainCamera.pixelWidth) / 1000000f;
        Debug.Log("Size relation: " + (mainCamera.pixelHeight * mainCamera.pixelWidth) + " corretion: " + this.screenSizeCorrection);
        Debug.Log("Aberration sequence1: " + this.groundChromaticAberration + ", " + this.initialChromaticAberration + ", " + this.noEnergyChromaticAberration);
        // Scaled only once here, so the serialized values act as per-megapixel amounts; at
        // 1920x1080 the 2,073,600 pixels give a correction of 2.0736, turning a ground value of
        // 0.5 into about 1.04.
        this.groundChromaticAberration *= this.screenSizeCorrection;
        this.initialChromaticAberration *= this.screenSizeCorrection;
        this.noEnergyChromaticAberration *= this.screenSizeCorrection;
        Debug.Log("Aberration sequence2: " + this.groundChromaticAberration + ", " + this.initialChromaticAberration + ", " + this.noEnergyChromaticAberration);

        // Each string matches the name of a handler method below.
        NotificationCenter.DefaultCenter().AddObserver(this, "OnResumeTime");
        NotificationCenter.DefaultCenter().AddObserver(this, "OnStopTime");
        NotificationCenter.DefaultCenter().AddObserver(this, "OnPrismaAreaEntered");
        NotificationCenter.DefaultCenter().AddObserver(this, "OnPrismTouched");

        this.aberrationEffect = this.GetComponent<VignetteAndChromaticAberration>();
        this.aberrationEffect.chromaticAberration = groundChromaticAberration;
        this.noiseAndGrainEffect = this.GetComponent<NoiseAndGrain>();
        this.bloomEffect = this.GetComponent<Bloom>();

        this.noiseAndGrainEffect.intensityMultiplier = 0f;
        this.bloomEffect.bloomIntensity = 3f;
        // The coroutine runs to its first yield at once, so bloom jumps to 5 and then lerps to
        // 0.05 over about 3 seconds; changeMap is false, so nothing is posted.
        StartCoroutine(this.BloomFader(5.0f, 0.05f, 3f, false));
    }

    /// <summary>
    /// Ignored once mapEnded is set, so the final bloom fade is not overwritten. The payload is
    /// cast to float and also scales noise, e.g. 0.5 with maxNoiseIntesity 2 gives noise 1.
    /// </summary>
    private void OnPrismaAreaEntered(Notification _notification)
    {
        if (!this.mapEnded)
        {
            float bloomEffectIntensity = (float)_notification.data;
            bloomEffect.bloomIntensity = bloomEffectIntensity;
            this.noiseAndGrainEffect.intensityMultiplier = bloomEffectIntensity * maxNoiseIntesity;
        }
    }

    private void OnStopTime()
    {
        if (startAberrationCoroutine != null)
        {
            StopCoroutine(startAberrationCoroutine);
        }
        if (endAberrationCoroutine != null)
        {
            StopCoroutine(endAberrationCoroutine);
        }
        startAberrationCoroutine = StartCoroutine(StartAberration());

    }

    /// <summary>
    /// Starts from whatever value is current, which may be partway back to ground. The first loop
    /// lerps to initialChromaticAberration over timeToInitialAberration seconds, adding each
    /// frame's share of that time to i. The second loop maps i through the curve: a ratio of 0
    /// gives the initial value, 1 gives noEnergyChromaticAberration.
    /// </summary>
    private IEnumerator StartAberration()
    {
        float originalAberration = this.aberrationEffect.chromaticAberration;
        // set aberration effect on
        for (float i = 0; i < 1; i += Time.deltaTime / timeToInitialAberration)
        {
            float newAberrationValue = Mathf.Lerp(originalAberration, initialChromaticAberration, i);
            this.aberrationEffect.chromaticAberration = newAberrationValue;
            yield return new WaitForEndOfFrame();
        }

        for(float i = 0; i < 1; i+=Time.deltaTime / timeToNoEnergyChromaticAberration)
        {
            float ratio = this.energyConsumingAberrationCurve.Evaluate(i);
            float newAberrationValue = initialChromaticAberration + (noEnergyChromaticAberration - initialChromaticAberration) * ratio;
            this.aberrationEffect.chromaticAberration = newAberrationValue;
            yield return new WaitForEndOfFrame();
        }
        yield return null;
    }

    private void OnResumeTime()
    {
        if (startAberrationCoroutine != null)
        {
            StopCoroutine(startAberrationCoroutine);
        }
        if(endAberrationCoroutine != null)
        {
            StopCoroutine(endAberrationCoroutine);
        }
        endAberrationCoroutine = StartCoroutine(EndChromaticAberration());
    }

    /// <summary>
    /// Lerps from the current value, even one left partway by a stopped StartAberration, to the
    /// ground value over timeToNoChromaticAberration seconds.
    /// </summary>
    private IEnumerator EndChromaticAberration()
    {
        float originalAberration = this.aberrationEffect.chromaticAberration;
        // set aberration effect off
        for (float i = 0; i < 1; i += Time.deltaTime / timeToNoChromaticAberration)
        {
            float newAberrationValue = Mathf.Lerp(originalAberration, groundChromaticAberration, i);
            this.aberrationEffect.chromaticAberration = newAberrationValue;
            yield return new WaitForEndOfFrame();
        }
        // The loop exits before i reaches 1, so the exact ground value is set here.
        this.aberrationEffect.chromaticAberration = groundChromaticAberration;
    }

    private void OnPrismTouched()
    {
        this.mapEnded = true;
        // Fades from the present bloom to 6 over one second, after which BloomFader posts
        // OnFinishedMap.
        StartCoroutine(this.BloomFader(this.bloomEffect.bloomIntensity, 6.0f, 1f, true));
    }

    /// <summary>
    /// Lerps bloom linearly over changeDelay seconds, one step per frame; only when changeMap is
    /// true does it post OnFinishedMap, after the fade.
    /// </summary>
    private IEnumerator BloomFader(float initialIntensity, float targetIntensity, float changeDelay, bool changeMap)
    {
        for (float i = 0; i < 1; i += Time.deltaTime / changeDelay)
        {
            float bloomIntensity = Mathf.Lerp(initialIntensity, targetIntensity, i);
            this.bloomEffect.bloomIntensity = bloomIntensity;
            yield return new WaitForEndOfFrame();
        }
        if (changeMap)
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "OnFinishedMap");
        }
        yield return null;
    }

}
