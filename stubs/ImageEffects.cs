// Stand-in for the engine's standard-asset image effects: each holds the one value that the
// controller sets, and draws nothing.
namespace UnityStandardAssets.ImageEffects;

public class VignetteAndChromaticAberration : UnityEngine.MonoBehaviour
{
    public float chromaticAberration;
}

public class NoiseAndGrain : UnityEngine.MonoBehaviour
{
    public float intensityMultiplier;
}

public class Bloom : UnityEngine.MonoBehaviour
{
    public float bloomIntensity;
}
