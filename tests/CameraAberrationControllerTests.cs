/*
 * Drives the controller through the stubs: posts go through the shared notification center, time
 * passes via Scene.Play, and asserts read the three effect fields back. The center is one static
 * instance with no way to remove an observer, so objects built by earlier tests stay registered.
 */
using System;
using System.IO;
using UnityStandardAssets.ImageEffects;
using Xunit;

// Each test builds the example's 1920x1080 camera object, whose correction is 2.0736 (scene values:
// ground 1, initial 10, noEnergy 20, maxNoiseIntesity 0.5), and plays frames with Scene.Play.
public class CameraAberrationControllerTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets a fresh camera object on which
    /// Build has already played one frame.
    /// </summary>
    private readonly CameraAberrationController controller = Scene.Build(1920, 1080);

    private float Aberration => controller.GetComponent<VignetteAndChromaticAberration>().chromaticAberration;
    private float BloomIntensity => controller.GetComponent<Bloom>().bloomIntensity;
    private float Grain => controller.GetComponent<NoiseAndGrain>().intensityMultiplier;

    private static void Post(string name, object data = null) => NotificationCenter.DefaultCenter().PostNotification(null, name, data);

    [Fact]
    public void StartScalesGroundAberrationAndFadesBloom()
    {
        Assert.Equal(2.0736f, Aberration);
        Assert.Equal(0f, Grain);
        Assert.Equal(5f, BloomIntensity);
        // 181 frames at 1/60 s are about 3.02 s.
        Scene.Play(181);
        Assert.Equal(0.05f, BloomIntensity, 0.03f);
    }

    [Fact]
    public void StopTimeRisesToInitialThenAlongTheCurveToNoEnergy()
    {
        Post("OnStopTime");
        Scene.Play(60);
        // 60 frames are the 1 s timeToInitialAberration, and 20.736 is 10 × 2.0736.
        Assert.Equal(20.736f, Aberration, 0.05f);
        Scene.Play(300);
        // 300 more frames are the 5 s timeToNoEnergyChromaticAberration; 41.472 is 20 × 2.0736.
        Assert.Equal(41.472f, Aberration, 0.1f);
    }

    [Fact]
    public void ResumeTimeEndsExactlyOnGround()
    {
        Post("OnResumeTime");
        // 31 frames, about 0.517 s, are just past the 0.5 s timeToNoChromaticAberration, and the
        // value must equal ground exactly.
        Scene.Play(31);
        Assert.Equal(2.0736f, Aberration);
        Post("OnStopTime");
        Scene.Play(120);
        Post("OnResumeTime");
        Scene.Play(31);
        Assert.Equal(2.0736f, Aberration);
    }

    [Fact]
    public void PrismAreaSetsBloomAndGrainUntilThePrismIsTouched()
    {
        Post("OnPrismaAreaEntered", 0.4f);
        Assert.Equal(0.4f, BloomIntensity);
        // 0.2 is the posted 0.4 × maxNoiseIntesity 0.5.
        Assert.Equal(0.2f, Grain);
        Post("OnPrismTouched");
        Post("OnPrismaAreaEntered", 0.9f);
        Scene.Play(61);
        // Had the second entry applied, grain would be 0.9 × 0.5 = 0.45.
        Assert.Equal(0.2f, Grain);
    }

    [Fact]
    public void PrismTouchedFadesBloomToSixThenPostsFinishedMap()
    {
        StringWriter output = new StringWriter();
        // Captures MapLoader's console line, which marks the OnFinishedMap post.
        Console.SetOut(output);
        Scene.Play(181);
        Post("OnPrismTouched");
        Scene.Play(58);
        Assert.DoesNotContain("OnFinishedMap", output.ToString());
        // 58 frames (about 0.97 s) are not enough, 61 (about 1.02 s) are.
        Scene.Play(3);
        Assert.Contains("OnFinishedMap", output.ToString());
        Assert.Equal(6f, BloomIntensity, 0.15f);
    }

    [Fact]
    public void PostingANameNobodyObservesDoesNothing() => Post("OnNobodyObserves");
}
