/*
 * Builds the gunfight scene in code: a game manager with its UI panels, a tagged player, a
 * following camera, an inactive enemy template, and a spawner given that template with two spawn
 * points and two shooting points. Every object in it comes from Make. The constructor wires the
 * pieces together, so the template already refers to the manager's object, the camera and the
 * player before any copy of it exists.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

// The gunfight level as its scene would hold it, built on the engine stand-in: blank objects stand for its art.
public class GunfightLevel
{
    public ScriptManager manager;
    public ButtonControls buttons;
    public GameObject player, mainCamera, enemyPrefab;
    public GenerateObjects spawner;

    /// <summary>
    /// Parent is set before position, so position is in world space: Make("Origin", (0, 1.5, 0),
    /// player.transform) puts Origin at world (0, 1.5, 0), which is 1.5 above the player's feet
    /// only while the player stands at the origin.
    /// </summary>
    public static GameObject Make(string name, Vector3 position = default, Transform parent = null, bool active = true, string tag = "Untagged")
    {
        GameObject o = new GameObject(name) { tag = tag };
        o.transform.parent = parent;
        o.transform.position = position;
        o.SetActive(active);
        return o;
    }

    // The game manager with its panels: the game UI and the end panels hidden.
    public static ScriptManager Manager(int totalKillCount = 1)
    {
        // PlayerHealth finds the manager through GameObject.Find("GameManager"), so this name is
        // required.
        GameObject gm = Make("GameManager");
        gm.AddComponent<AudioSource>();
        ScriptManager manager = gm.AddComponent<ScriptManager>();
        manager.totalKillCount = totalKillCount;
        manager.gameUI = Make("GameUI", active: false);
        // Placed under the game UI, so hiding the game UI at the level's end hides the joystick
        // too.
        manager.Joystick = Make("Joystick", parent: manager.gameUI.transform);
        manager.levelCompletePanel = Make("LevelComplete", active: false);
        manager.levelFailedPanel = Make("LevelFailed", active: false);
        manager.failedText = Make("FailedText", parent: manager.levelFailedPanel.transform).AddComponent<Text>();
        return manager;
    }

    public static GameObject Player()
    {
        GameObject player = Make("Player", tag: "Player");
        BoxCollider body = player.AddComponent<BoxCollider>();
        body.center = new Vector3(0, 1, 0);
        body.size = new Vector3(1, 2, 1);
        player.AddComponent<Animator>();
        player.AddComponent<HeroCtrl>();
        player.AddComponent<PlayerHealth>();
        Make("Origin", new Vector3(0, 1.5f, 0), player.transform);
        return player;
    }

    public GunfightLevel()
    {
        manager = Manager(2);
        GameObject gm = manager.gameObject;
        buttons = gm.AddComponent<ButtonControls>();
        buttons.GM = gm;
        buttons.gameUIContainer = manager.gameUI;
        buttons.pauseContainer = Make("Pause", active: false);
        buttons.loadingImage = Make("Loading", active: false);
        buttons.objectiveContainer = Make("Objective");
        manager.player = player = Player();

        mainCamera = Make("MainCamera", tag: "MainCamera");
        SmoothFollow follow = mainCamera.AddComponent<SmoothFollow>();
        follow.target = player.transform;
        // Each LateUpdate puts the camera 2 above and 3 behind the player along its facing: a
        // player at the origin facing +z gives a camera at (0, 2, -3).
        follow.distance = 3;
        follow.height = 2;
        CameraCollision cameraCollision = mainCamera.AddComponent<CameraCollision>();
        cameraCollision.changedHeight = 3;
        cameraCollision.changedDistance = 1;

        // Inactive, so Host never runs the template's scripts, and copies made by Instantiate
        // start inactive as well.
        enemyPrefab = Make("Enemy", active: false);
        EnemyShooting shooting = enemyPrefab.AddComponent<EnemyShooting>();
        shooting.GameManager = gm;
        shooting.mainCam = mainCamera;
        // These are children of the template, so each copy's rayOrigin, muzzlePoint and healthBar
        // point at that copy's own children; the root-level objects set below are shared by every
        // copy.
        shooting.rayOrigin = Make("RayOrigin", new Vector3(0, 1.5f, 0.4f), enemyPrefab.transform).transform;
        shooting.muzzlePoint = Make("MuzzlePoint", new Vector3(0, 1.5f, 0.6f), enemyPrefab.transform).transform;
        shooting.healthBar = Make("HealthBar", new Vector3(0, 2.2f, 0), enemyPrefab.transform);
        shooting.incomingEffect = Make("IncomingEffect", active: false);
        shooting.muzzle = Make("MuzzleFlash", new Vector3(0, -100, 0));
        shooting.muzzle.AddComponent<Renderer>();
        shooting.bullet = Make("Bullet", new Vector3(0, -100, 0));
        shooting.bullet.AddComponent<Rigidbody>().useGravity = false;
        shooting.bloodObj = Make("Blood", new Vector3(0, -100, 0));
        shooting.dieSound = new AudioClip();
        enemyPrefab.AddComponent<ArmedEnemyShootingPoint>().target = player.transform;
        enemyPrefab.AddComponent<GrabShootingPoint>();
        enemyPrefab.AddComponent<NavMeshAgent>();
        enemyPrefab.AddComponent<Animator>().Play("rifle_shoot");
        enemyPrefab.AddComponent<AudioSource>();
        BoxCollider enemyBody = enemyPrefab.AddComponent<BoxCollider>();
        enemyBody.center = new Vector3(0, 1, 0);
        enemyBody.size = new Vector3(1, 2, 1);
        // Host tests overlap on boxes, so this trigger reaches x and z from -1.2 to 1.2 and y from
        // -0.2 to 2.2 about the enemy's position. It shares a root with the body, so the two never
        // touch each other.
        SphereCollider reach = enemyPrefab.AddComponent<SphereCollider>();
        reach.isTrigger = true;
        reach.center = enemyBody.center;
        reach.radius = 1.2f;

        spawner = Make("EnemyGenerator").AddComponent<GenerateObjects>();
        spawner.ObjectToGenerate = enemyPrefab;
        spawner.triggers = new string[0];
        spawner.spawnPoints = new[] { Make("Spawn1", new Vector3(-6, 0, 12)).transform, Make("Spawn2", new Vector3(6, 0, 12)).transform };
        spawner.canChangeShootingPoint = true;
        spawner.changePoints = new[] { Make("ShootingPoint1", new Vector3(-3, 0, 8)).transform, Make("ShootingPoint2", new Vector3(3, 0, 8)).transform };
    }
}
