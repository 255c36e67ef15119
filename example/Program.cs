// Does the engine's part and no more: builds the camera object as the game's scene would, then
// plays the arguments in order and prints the three effects after each.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

bool sized = args.Length > 0 && args[0].Contains('x');
string[] size = (sized ? args[0] : "1920x1080").Split('x');
CameraAberrationController controller = Scene.Build(int.Parse(size[0]), int.Parse(size[1]));
foreach (string argument in args.Skip(sized ? 1 : 0))
{
    string[] notification = argument.Split('=');
    if (int.TryParse(argument, out int frames))
    {
        Scene.Play(frames);
    }
    else
    {
        object data = notification.Length > 1 ? float.Parse(notification[1], CultureInfo.InvariantCulture) : null;
        NotificationCenter.DefaultCenter().PostNotification(null, notification[0], data);
    }
    Console.WriteLine($"{argument}: chromaticAberration {controller.GetComponent<VignetteAndChromaticAberration>().chromaticAberration:0.###}, " +
        $"bloomIntensity {controller.GetComponent<Bloom>().bloomIntensity:0.###}, intensityMultiplier {controller.GetComponent<NoiseAndGrain>().intensityMultiplier:0.###}");
}

public static class Scene
{
    // The controller's [SerializeField] values in the scene, given by reflection as the engine's loader does.
    private static readonly (string, object)[] values =
    {
        ("timeToInitialAberration", 1f), ("timeToNoEnergyChromaticAberration", 5f), ("timeToNoChromaticAberration", 0.5f),
        ("groundChromaticAberration", 1f), ("initialChromaticAberration", 10f), ("noEnergyChromaticAberration", 20f),
        ("energyConsumingAberrationCurve", AnimationCurve.Linear(0, 0, 1, 1)), ("maxNoiseIntesity", 0.5f),
    };

    // Builds the camera object and the game's map loader, then plays the scene's first frame, which starts them.
    public static CameraAberrationController Build(int width, int height)
    {
        GameObject cameraObject = new GameObject();
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.pixelWidth = width;
        camera.pixelHeight = height;
        cameraObject.AddComponent<VignetteAndChromaticAberration>();
        cameraObject.AddComponent<NoiseAndGrain>();
        cameraObject.AddComponent<Bloom>();
        CameraAberrationController controller = cameraObject.AddComponent<CameraAberrationController>();
        foreach ((string name, object value) in values)
        {
            typeof(CameraAberrationController).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, value);
        }
        new GameObject().AddComponent<MapLoader>();
        Play(1);
        return controller;
    }

    // Plays that many engine frames of 1/60 s.
    public static void Play(int frames)
    {
        for (int frame = 0; frame < frames; frame++)
        {
            MonoBehaviour.Frame(1 / 60f);
        }
    }
}

// Stands in for the game's map loader: says when the controller asks for the next map.
public class MapLoader : MonoBehaviour
{
    private void Start()
    {
        NotificationCenter.DefaultCenter().AddObserver(this, "OnFinishedMap");
    }

    private void OnFinishedMap()
    {
        Console.WriteLine("OnFinishedMap: the map loader loads the next map");
    }
}
