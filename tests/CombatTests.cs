/*
 * Drives the fight scripts through whole scenes: each test builds a scene with the shared scene
 * helpers, advances it with Host.Frame or Host.Play, and checks health, animator flags, level
 * flags and spawned objects. The gunfight tests share Gunfight(), which must run one frame before
 * OkPressed so the level's scripts have started before the briefing is dismissed. Host.Reset is
 * called inside a test whenever a second scene is built, so state from the first does not leak
 * into it. Destroyed objects are checked with Assert.False on the object itself, since a destroyed
 * Unity object compares as false.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

// The fights: the gunfight, the spawner, the food fight and the robbers.
public class CombatTests : SceneTest
{
    /// <summary>
    /// Spawn points, when given, replace the spawner's own before the first frame; with none, the
    /// level's default points are used.
    /// </summary>
    static GunfightLevel Gunfight(params Vector3[] spawnPoints)
    {
        GunfightLevel level = new GunfightLevel();
        if (spawnPoints.Length > 0)
            level.spawner.spawnPoints = spawnPoints.Select(p => Make("Spawn", p).transform).ToArray();
        Host.Frame();
        level.buttons.OkPressed();
        return level;
    }

    static EnemyShooting Enemy() => GameObject.Find("Enemy(Clone)").GetComponent<EnemyShooting>();

    [Fact]
    public void EnemiesShootThePlayerAndTheLastKillCompletesTheLevel()
    {
        GunfightLevel level = Gunfight();
        PlayerHealth health = level.player.GetComponent<PlayerHealth>();
        // Four of play is long enough for an enemy to spot the player and land shots: health is
        // expected between 80 and 98 of its starting 100.
        Host.Play(4);
        EnemyShooting first = Enemy();
        Assert.True(first.enemySpotted);
        Assert.InRange(health.health, 80, 98);
        Assert.True(GameObject.Find("Bullet(Clone)"));
        Assert.True(first.transform.FindChild("MuzzleFlash(Clone)"));

        // An enemy starts at 100 health, so 60 damage leaves 40 and the health bar's y scale
        // becomes 40 / 100 = 0.4.
        first.SendMessage("ApplyDamage", 60f);
        Assert.Equal(0.4f, first.healthBar.transform.localScale.y, 3);
        // A second 60 takes it past zero; after one frame it is dead, with its agent, animator and
        // collider disabled and one kill counted.
        first.SendMessage("ApplyDamage", 60f);
        Host.Frame();
        Assert.True(first.die);
        Assert.False(first.GetComponent<NavMeshAgent>().enabled || first.GetComponent<Animator>().enabled || first.GetComponent<BoxCollider>().enabled);
        Assert.Equal(1, level.manager.killCount);
        // Three more of play and the dead enemy is destroyed, which frees the name for the next
        // enemy that Enemy() finds.
        Host.Play(3);
        Assert.False(first);

        EnemyShooting last = Enemy();
        // The extra 1 damage lands after the fatal 100.
        last.SendMessage("ApplyDamage", 100f);
        last.SendMessage("ApplyDamage", 1f);
        // After the final kill, time runs at 0.6 and the camera follows the dying enemy; after 5.1
        // more it returns to 1, the effect is hidden, the camera is back on the player's Origin
        // child and the level is complete, not failed.
        Host.Play(0.6f);
        SmoothFollow follow = level.mainCamera.GetComponent<SmoothFollow>();
        Assert.Equal(0.6f, Time.timeScale);
        Assert.True(last.incomingEffect.activeSelf);
        Assert.Same(last.transform, follow.target);
        Host.Play(5.1f);
        Assert.Equal(1, Time.timeScale);
        Assert.False(last.incomingEffect.activeSelf);
        Assert.Same(level.player.transform.FindChild("Origin"), follow.target);
        Assert.True(level.manager.levelcomplete);
        Assert.False(level.manager.levelfailed);
    }

    [Fact]
    public void PlayerDiesAtNoHealthAndTheLevelFails_EnemiesHoldFireOnceItEnds()
    {
        GunfightLevel level = Gunfight(At(0, 10));
        Host.Play(4);
        // Ending the level stops the shooting: the health measured at that moment must not change
        // over three more of play.
        level.manager.LevelComplete();
        float healthAtEnd = level.player.GetComponent<PlayerHealth>().health;
        Assert.True(healthAtEnd < 100);
        Host.Play(3);
        Assert.Equal(healthAtEnd, level.player.GetComponent<PlayerHealth>().health);

        Host.Reset();
        level = Gunfight(At(0, 10));
        // 60 damage alone is not fatal; the next 40 brings health to exactly 0, which kills the
        // player and fails the level.
        level.player.SendMessage("ApplyDamage", 60f);
        Assert.False(level.player.GetComponent<PlayerHealth>().die || level.manager.levelfailed);
        level.player.SendMessage("ApplyDamage", 40f);
        Assert.True(level.player.GetComponent<PlayerHealth>().die && level.manager.levelfailed);
        // After failure health stays at 0, and the enemy's "shoot" flag is off.
        Host.Play(3);
        Assert.Equal(0, level.player.GetComponent<PlayerHealth>().health);
        Assert.False(Enemy().GetComponent<Animator>().GetBool("shoot"));
    }

    [Fact]
    public void EnemiesHitHarderFromSavedLevel5On()
    {
        // Builds a fresh one-enemy gunfight for a saved level and returns the damage of the first
        // hit, found by stepping frames until health leaves 100.
        float FirstHit(int savedLevel)
        {
            Host.Reset();
            PlayerPrefs.SetInt("level", savedLevel);
            PlayerHealth health = Gunfight(At(0, 12)).player.GetComponent<PlayerHealth>();
            while (health.health == 100)
                Host.Frame();
            return 100 - health.health;
        }
        // Saved level 4 gives a 2-point hit and saved level 7 a 4-point hit.
        Assert.Equal(2, FirstHit(4));
        Assert.Equal(4, FirstHit(7));
    }

    [Fact]
    public void PlayersHandHurtsTheEnemyOnlyWhileAttacking()
    {
        GunfightLevel level = Gunfight(At(0, 12));
        // A small trigger box tagged PlayerHand sits just in front of the player at height 1.
        GameObject hand = Make("Hand", new Vector3(0, 1, 0.6f), level.player.transform, tag: "PlayerHand");
        hand.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
        Host.Frame();
        EnemyShooting enemy = Enemy();
        // Moves the enemy far away and then onto the hand, one frame each, so each call starts
        // from no contact.
        void Touch()
        {
            enemy.transform.position = At(0, 12);
            Host.Frame();
            enemy.transform.position = At(0, 1.5f);
            Host.Frame();
        }
        // Touching without an attack leaves health at 100; with doAtk1 set, the same touch takes
        // 10 and raises "attacked".
        Touch();
        Assert.Equal(100, enemy.health);
        level.player.GetComponent<HeroCtrl>().doAtk1 = true;
        Touch();
        Assert.Equal(90, enemy.health);
        Assert.True(enemy.GetComponent<Animator>().GetBool("attacked"));
    }

    [Fact]
    public void ArmedEnemyChasesBetweenItsRangesAndStopsToShootInside()
    {
        GameObject player = Player();
        // At z = 20 the enemy is out of range and stays put for a whole second of play.
        GameObject enemy = Make("Enemy", At(0, 20));
        enemy.AddComponent<NavMeshAgent>();
        enemy.AddComponent<Animator>();
        enemy.AddComponent<ArmedEnemyShootingPoint>().target = player.transform;
        Host.Play(1);
        Near(At(0, 20), enemy.transform.position);

        // At z = 12 it runs with "run_rifle" set, and after three it has stopped near z = 4 with
        // the running flag cleared.
        enemy.transform.position = At(0, 12);
        Host.Frame();
        Assert.True(enemy.GetComponent<Animator>().GetBool("run_rifle"));
        Host.Play(3);
        Assert.InRange(enemy.transform.position.z, 3.9f, 4.1f);
        Assert.False(enemy.GetComponent<Animator>().GetBool("run_rifle"));
    }

    [Fact]
    public void SpottedEnemyRunsToItsShootingPointAndShootsFromThere()
    {
        // The level is built by hand so playerRange can be changed on the prefab before the
        // spawner copies it.
        GunfightLevel level = new GunfightLevel();
        level.enemyPrefab.GetComponent<ArmedEnemyShootingPoint>().playerRange = 9;
        level.spawner.spawnPoints = new[] { Make("Spawn", At(6, 12)).transform };
        Host.Frame();
        level.buttons.OkPressed();
        Host.Play(4);
        Near(level.spawner.changePoints[0].position, Enemy().transform.position, 0.6f);
        Assert.True(Enemy().GetComponent<Animator>().GetBool("shoot"));
        float health = level.player.GetComponent<PlayerHealth>().health;
        Host.Play(2);
        Assert.True(level.player.GetComponent<PlayerHealth>().health < health);
    }

    /// <summary>
    /// Makes count points named name plus index, 3 apart along x; with count 3 they sit at x = 0, 3
    /// and 6, all at z = 10.
    /// </summary>
    static Transform[] Points(string name, int count) => Enumerable.Range(0, count).Select(i => Make(name + i, At(i * 3, 10)).transform).ToArray();

    [Fact]
    public void SpawnerPlacesAnActiveEnemyAtEachPoint()
    {
        // The prefab is inactive, so each copy being active shows the spawner activates it.
        GameObject prefab = Make("Robber", active: false);
        prefab.AddComponent<NavMeshAgent>();
        prefab.AddComponent<Animator>();
        prefab.AddComponent<PoliceHitting>();
        prefab.AddComponent<GrabShootingPoint>();
        GenerateObjects spawner = Make("Generator").AddComponent<GenerateObjects>();
        spawner.ObjectToGenerate = prefab;
        spawner.finalPoint = Make("FinalPoint");
        spawner.triggers = new[] { "sit", "stand" };
        spawner.spawnPoints = Points("Spawn", 3);
        spawner.canChangeParent = true;
        spawner.parentObject = Points("Car", 2);
        spawner.canChangeShootingPoint = true;
        spawner.changePoints = Points("ShootingPoint", 3);
        Host.Frame();
        for (int i = 0; i < 3; i++)
        {
            // With three spawns and two cars, robbers 0 and 1 are children 0 and 1 of the first
            // car, and robber 2 is child 0 of the second.
            GameObject robber = spawner.parentObject[i < 2 ? 0 : 1].GetChild(i < 2 ? i : 0).gameObject;
            Assert.True(robber.activeSelf);
            Near(spawner.spawnPoints[i].position, robber.transform.position);
            Assert.Same(spawner.finalPoint, robber.GetComponent<PoliceHitting>().objectToOpen);
            Assert.False(robber.GetComponent<NavMeshAgent>().enabled);
            Assert.Same(spawner.changePoints[i], robber.GetComponent<GrabShootingPoint>().shootingPoint);
            // Animator triggers alternate by index: robbers 0 and 2 get "sit", robber 1 gets
            // "stand", and the other flag stays off.
            Assert.True(robber.GetComponent<Animator>().GetBool(spawner.triggers[i % 2]));
            Assert.False(robber.GetComponent<Animator>().GetBool(spawner.triggers[(i + 1) % 2]));
        }
    }

    /// <summary>
    /// Builds a food fighter with its rival 5 to the right along x, a throwing hand 1.5 above it, a
    /// health bar inside a HealthBarCanvas child, and a hidden description panel whose label the
    /// test reads later.
    /// </summary>
    static FoodFightingAI Fighter(ScriptManager manager, GameObject player, Vector3 position, GameObject fruit)
    {
        GameObject o = Make("Fighter", position);
        o.AddComponent<Animator>();
        o.AddComponent<BoxCollider>();
        FoodFightingAI fighter = o.AddComponent<FoodFightingAI>();
        fighter.gameManager = manager.gameObject;
        fighter.Player = player.transform;
        fighter.Target = Make("Rival", position + At(5, 0)).transform;
        fighter.spawnPoint = Make("Hand", position + new Vector3(0, 1.5f, 0), o.transform).transform;
        fighter.healthBar = Make("Bar", parent: Make("HealthBarCanvas", parent: o.transform).transform);
        fighter.objectToThrow = fruit;
        ShowDescription description = o.AddComponent<ShowDescription>();
        description.description = Make("Description", active: false);
        Label(description.description);
        return fighter;
    }

    /// <summary>
    /// Each hit is a fresh Paper trigger placed on the fighter, with one frame for it to register.
    /// </summary>
    static void HitWithPaper(FoodFightingAI fighter, int times)
    {
        for (int i = 0; i < times; i++)
        {
            Make("Paper", fighter.transform.position, tag: "Paper").AddComponent<BoxCollider>().isTrigger = true;
            Host.Frame();
        }
    }

    [Fact]
    public void FoodFightersThrowAtTheirTargetAndFallToPaper()
    {
        // Two fighters with a manager made by Manager(2): the level completes only once both have
        // fallen.
        ScriptManager manager = Manager(2);
        GameObject player = Player();
        // The fruit prefab is kinematic and placed far below the scene, out of the way.
        GameObject fruit = Make("Fruit", new Vector3(0, -100, 0));
        fruit.AddComponent<Rigidbody>().isKinematic = true;
        FoodFightingAI first = Fighter(manager, player, At(0, 10), fruit), last = Fighter(manager, player, At(-10, 10), fruit);
        Host.Play(3.1f);
        Assert.True(first.GetComponent<Animator>().GetBool("attack"));
        // The first fighter ends up facing +x, toward its rival.
        Near(new Vector3(1, 0, 0), first.transform.TransformDirection(new Vector3(0, 0, 1)));
        first.ThrowFruit();
        Transform thrown = GameObject.Find("Fruit(Clone)").transform;
        // One frame after ThrowFruit, the clone is closer to the target than it was when thrown.
        float gap = Vector3.Distance(thrown.position, first.Target.position);
        Host.Frame();
        Assert.True(Vector3.Distance(thrown.position, first.Target.position) < gap);

        // A paper hit switches the target to the player and takes 25 of 100 health, so the bar's y
        // scale reads 0.75.
        HitWithPaper(first, 1);
        Assert.Same(player.transform, first.Target);
        Assert.Equal(75, first.health);
        Assert.Equal(0.75f, first.healthBar.transform.localScale.y);
        Assert.True(first.GetComponent<Animator>().GetBool("attacked"));
        // Three more hits make 100 in total: the fighter falls, its animator and health bar are
        // turned off, and the description reads "1 more to go" until it hides after about two of
        // play.
        HitWithPaper(first, 3);
        Assert.False(first.GetComponent<Animator>().enabled || first.healthBar.transform.parent.gameObject.activeSelf);
        GameObject description = first.GetComponent<ShowDescription>().description;
        Assert.Equal("1 more to go", description.GetComponentInChildren<Text>().text);
        Assert.True(description.activeSelf);
        Host.Play(2.1f);
        Assert.False(description.activeSelf || manager.levelcomplete);
        HitWithPaper(last, 4);
        Assert.True(manager.levelcomplete);
    }

    /// <summary>
    /// Builds a robber whose first child is an Arm with a Rigidbody and collider, which the test
    /// reads as GetChild(0), plus a Hand child; its agent stops within 1 of its destination.
    /// </summary>
    static DamagingScript Robber(string name, Vector3 position, GameObject meeting, GameObject final)
    {
        GameObject o = Make(name, position);
        o.AddComponent<NavMeshAgent>().stoppingDistance = 1;
        o.AddComponent<Animator>();
        o.AddComponent<BoxCollider>();
        GameObject limb = Make("Arm", position, o.transform);
        limb.AddComponent<Rigidbody>();
        limb.AddComponent<BoxCollider>();
        DamagingScript robber = o.AddComponent<DamagingScript>();
        robber.meetingPoint = meeting;
        robber.finalPoint = final;
        robber.OtherHand = Make("Hand", position, o.transform);
        return robber;
    }

    [Fact]
    public void RobbersHandOverTheBagAndFallToShots()
    {
        ScriptManager manager = Manager(2);
        GameObject meeting = Make("MeetingPoint", At(0, 5)), final = Make("FinalPoint", At(0, 40));
        // Robbers start on either side of the meeting point; the carrier's OtherHand is set to the
        // taker's hand so that the bag goes there.
        DamagingScript carrier = Robber("Robber1", At(-5, 5), meeting, final), taker = Robber("Robber2", At(5, 5), meeting, final);
        carrier.otherMember = taker.gameObject;
        taker.otherMember = carrier.gameObject;
        carrier.bag = Make("Bag", At(-5, 5), carrier.transform);
        carrier.OtherHand = taker.OtherHand;
        // By 2.5 the carrier's arm body is kinematic and the bag is parented to the taker's hand;
        // three later the carrier walks toward the final point and has passed z = 6.
        Host.Play(2.5f);
        Assert.True(carrier.transform.GetChild(0).GetComponent<Rigidbody>().isKinematic);
        Assert.Same(taker.OtherHand.transform, carrier.bag.transform.parent);
        Host.Play(3);
        Assert.Same(final, carrier.destination);
        Assert.True(carrier.GetComponent<Animator>().GetBool("walk"));
        Assert.True(carrier.transform.position.z > 6);

        // Two fatal hits on the carrier switch it to a loose ragdoll and count one kill without
        // completing the level, and the taker starts to run; a frame later its "run" flag is set
        // and its agent speed is 5.
        carrier.SendMessage("ApplyDamage", 100f);
        carrier.SendMessage("ApplyDamage", 100f);
        Assert.False(carrier.GetComponent<Animator>().enabled);
        Assert.False(carrier.transform.GetChild(0).GetComponent<Rigidbody>().isKinematic);
        Assert.False(carrier.transform.GetChild(0).GetComponent<BoxCollider>().isTrigger);
        Assert.Equal(1, manager.killCount);
        Assert.False(manager.levelcomplete);
        Assert.True(taker.run);
        Host.Frame();
        Assert.True(taker.GetComponent<Animator>().GetBool("run"));
        Assert.Equal(5, taker.GetComponent<NavMeshAgent>().speed);
        Host.Play(2);
        Assert.False(carrier);

        // The taker's single 100 damage is the second kill, which completes the level.
        taker.SendMessage("ApplyDamage", 100f);
        Assert.True(manager.levelcomplete);
    }

    [Fact]
    public void RobberReachingTheRunAwayPointFailsTheLevel()
    {
        // The meeting and final points are both one trigger placed 10 along z in front of the
        // robber; reaching it within four of play fails the level.
        ScriptManager manager = Manager(2);
        GameObject runAway = Make("RunAway", At(0, 5));
        runAway.AddComponent<BoxCollider>().isTrigger = true;
        Robber("Robber", At(0, 15), runAway, runAway);
        Host.Play(4);
        Assert.True(manager.levelfailed);
    }
}
