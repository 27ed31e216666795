/*
 * Gives each scene test a fresh scene through Host.Reset and a set of static builders for the
 * objects the level's scripts read. Make, Manager and the base of Player pass through to
 * GunfightLevel. The other helpers attach colliders, chasers, a follow camera and a joystick,
 * wired the way the tests expect. Each helper returns the component a test drives, and callers
 * reach the GameObject through it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

// The tests share the engine stand-in's one scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on a new, empty scene and builds what it needs as the level's scene would hold it.
public abstract class SceneTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this reset runs before every test and objects
    /// built by one test cannot reach the next.
    /// </summary>
    protected SceneTest() => Host.Reset();

    protected static GameObject Make(string name, Vector3 position = default, Transform parent = null, bool active = true, string tag = "Untagged") =>
        GunfightLevel.Make(name, position, parent, active, tag);

    protected static Vector3 At(float x, float z) => new Vector3(x, 0, z);
    protected static ScriptManager Manager(int totalKillCount = 1) => GunfightLevel.Manager(totalKillCount);
    protected static Text Label(GameObject panel) => Make("Text", parent: panel.transform).AddComponent<Text>();

    protected static GameObject Player()
    {
        GameObject player = GunfightLevel.Player();
        player.AddComponent<PlayerSneaking>();
        return player;
    }

    /// <summary>
    /// The box is added before T and marked as a trigger. Size 3 gives a cube reaching 1.5 from the
    /// centre on each local axis.
    /// </summary>
    protected static T Trigger<T>(GameObject o, float size = 1) where T : Component, new()
    {
        BoxCollider box = o.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(size, size, size);
        return o.AddComponent<T>();
    }

    protected static CatchPlayer Chaser(GameObject o, ScriptManager manager, GameObject player)
    {
        o.AddComponent<NavMeshAgent>();
        o.AddComponent<Animator>();
        o.AddComponent<AudioSource>();
        CatchPlayer chaser = o.AddComponent<CatchPlayer>();
        chaser.GM = manager.transform;
        chaser.Target = player.transform;
        chaser.heyClip = new AudioClip();
        return chaser;
    }

    protected static SmoothFollow FollowCamera()
    {
        GameObject camera = Make("MainCamera", tag: "MainCamera");
        // The vehicle camera starts disabled, and the car tests assert that it swaps with
        // SmoothFollow as the player gets in and out.
        camera.AddComponent<EVP.VehicleCameraController>().enabled = false;
        return camera.AddComponent<SmoothFollow>();
    }

    protected static TouchController Joystick()
    {
        TouchController touch = Make("Joystick").AddComponent<TouchController>();
        // Three zones are built because the tests read touchZones[2].
        touch.touchZones = Enumerable.Range(0, 3).Select(i => new TouchZone()).ToArray();
        return touch;
    }

    /// <summary>
    /// Compares by distance, so with within 0 only an exact position passes.
    /// </summary>
    protected static void Near(Vector3 expected, Vector3 actual, float within = 0.05f) =>
        Assert.True(Vector3.Distance(expected, actual) <= within, "expected " + expected + ", was " + actual);
}
