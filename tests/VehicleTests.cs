/*
 * Tests the car parts of the level: the robbers chase and its handover, the robbers' escape, a
 * police car that follows and backs off, entering the car and leaving it at its spot, and car
 * health. Car builds a tagged vehicle with a rigidbody, audio and a hidden controls panel. Chase
 * wires a CheckEnemyCarDistance to the robbers' car, player, spawn point, next car and joystick,
 * then runs one frame. The tests move objects or advance Host and assert on what got shown,
 * hidden, moved, reparented or destroyed, and on the manager's level flags.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using static SWS.splineMove;

// The cars: the chase, getting in and out, and the car's health.
public class VehicleTests : SceneTest
{
    static ActiveCarControls Car(string name, Vector3 position)
    {
        GameObject car = Make(name, position, tag: "Vehicle");
        // A 2 by 2 by 4 box, long along z.
        car.AddComponent<BoxCollider>().size = new Vector3(2, 2, 4);
        car.AddComponent<Rigidbody>();
        car.AddComponent<EVP.VehicleAudio>();
        ActiveCarControls controls = car.AddComponent<ActiveCarControls>();
        controls.carControls = Make("CarControls", active: false);
        return controls;
    }

    static CheckEnemyCarDistance Chase(float gap)
    {
        CheckEnemyCarDistance check = Car("PlayerCar", At(0, 0)).gameObject.AddComponent<CheckEnemyCarDistance>();
        check.target = Make("RobbersCar", At(0, gap)).transform;
        // The robbers sit at spline point 7, and the next car must start from that point after the
        // handover.
        check.target.gameObject.AddComponent<SWS.splineMove>().currentPoint = 7;
        check.distanceBar = Make("DistanceBar").AddComponent<Slider>();
        check.player = Player().transform;
        check.player.gameObject.SetActive(false);
        // The spawn sits at (0.5, 1, 0) under the player car. The handover puts the player at its
        // world position.
        check.playerSpawn = Make("PlayerSpawn", new Vector3(0.5f, 1, 0), check.transform).transform;
        check.fadeObj = Make("Fade").transform;
        check.nextCar = Make("ShootingCar", At(0, -30), active: false).transform;
        check.nextCar.gameObject.AddComponent<SWS.splineMove>();
        check.joystick = Make("Joystick", active: false).transform;
        FollowCamera().enabled = false;
        Host.Frame();
        return check;
    }

    [Fact]
    public void CloseToTheRobbersTheShooterTakesTheNextCar()
    {
        Manager();
        CheckEnemyCarDistance check = Chase(50);
        // The bar shows the gap, so 50 units apart reads 50 to two decimal places.
        Assert.Equal(50, check.distanceBar.value, 2);
        // Closing to z 41, a gap of 9, triggers the handover. The next car is placed at z 41 from
        // point 7, the player is reparented to it at the spawn, and the joystick and follow camera
        // come on. The vehicle camera, controls, player car and bar go off, and a Fade clone
        // appears.
        check.transform.position = At(0, 41);
        Host.Frame();
        Assert.True(check.nextCar.gameObject.activeSelf && check.player.gameObject.activeSelf && check.joystick.gameObject.activeSelf);
        Near(At(0, 41), check.nextCar.position);
        Assert.Equal(7, check.nextCar.GetComponent<SWS.splineMove>().startPoint);
        Assert.Same(check.nextCar, check.player.parent);
        Near(check.playerSpawn.position, check.player.position);
        GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
        Assert.True(camera.GetComponent<SmoothFollow>().enabled);
        Assert.False(camera.GetComponent<EVP.VehicleCameraController>().enabled);
        Assert.False(check.GetComponent<ActiveCarControls>().carControls.activeSelf || check.gameObject.activeSelf || check.distanceBar.gameObject.activeSelf);
        Assert.True(GameObject.Find("Fade(Clone)"));
    }

    [Fact]
    public void ChaseFailsWhenTheRobbersGetAwayOrDriveOff()
    {
        ScriptManager manager = Manager();
        // A gap of 100 fails the chase by the end of the first frame.
        CheckEnemyCarDistance check = Chase(100);
        Assert.True(check.failed && manager.levelfailed);

        // Reset empties the scene, including the manager, so a new one is made for the second
        // case.
        Host.Reset();
        manager = Manager();
        GameObject robbersCar = Make("RobbersCar", At(0, 20));
        robbersCar.AddComponent<BoxCollider>();
        SWS.splineMove path = robbersCar.AddComponent<SWS.splineMove>();
        robbersCar.AddComponent<CarRobbersKilled>();
        GameObject robber = Make("voilent3(Clone)", At(0, 20), robbersCar.transform);
        Make("EnemyFinalPoint", At(8, 35)).AddComponent<BoxCollider>().isTrigger = true;
        // While the robber child exists the car stays at z 20 with its path Moving. One second
        // after the robber is destroyed the path is Stopped and the car has moved past z 22.
        // Failure follows within two more seconds, not at once.
        Host.Play(1);
        Assert.Equal(State.Moving, path.state);
        Near(At(0, 20), robbersCar.transform.position);

        GameObject.Destroy(robber);
        Host.Play(1);
        Assert.Equal(State.Stopped, path.state);
        Assert.True(robbersCar.transform.position.z > 22);
        Assert.False(manager.levelfailed);
        Host.Play(2);
        Assert.True(manager.levelfailed);
    }

    [Fact]
    public void PoliceCarFollowsGainingSpeedAndBacksOffOnContact()
    {
        GameObject playerCar = Car("PlayerCar", At(0, 0)).gameObject;
        GameObject police = Make("Police", At(0, -20));
        police.AddComponent<BoxCollider>().size = new Vector3(2, 2, 4);
        FollownHitCar follow = Trigger<FollownHitCar>(police, 4);
        police.AddComponent<NavMeshAgent>();
        follow.PlayerCar = playerCar.transform;
        follow.reverseObj = Make("Reverse", At(0, -40)).transform;
        follow.MaxSpeed = 8;
        // After one second the agent's speed is between 5 and 6 of MaxSpeed 8, and the police car
        // has moved forward from z -20.
        Host.Play(1);
        NavMeshAgent agent = police.GetComponent<NavMeshAgent>();
        Assert.InRange(agent.speed, 5, 6);
        Assert.True(police.transform.position.z > -17);

        // Frames run until contact switches the target to reverseObj, where the agent is slowed
        // below 0.5 with rotation off. Three seconds later it targets the player car again at 7.5
        // or more, with rotation on.
        while (follow.target == follow.PlayerCar)
            Host.Frame();
        Assert.Same(follow.reverseObj, follow.target);
        Assert.True(agent.speed < 0.5f);
        Assert.False(agent.updateRotation);
        Host.Play(3);
        Assert.Same(follow.PlayerCar, follow.target);
        Assert.True(agent.speed >= 7.5f && agent.updateRotation);
    }

    [Fact]
    public void OnlyOnLevel10ThePlayerDrivesTheCarToItsSpotAndGetsOut()
    {
        ScriptManager manager = Manager();
        // The size-4 trigger on the car at z 3 spans z 1 to 5. The player at z 2 is inside it and
        // at z -5 outside.
        GetInCar car = Trigger<GetInCar>(Car("Car", At(0, 3)).gameObject, 4);
        car.player = Player();
        car.fadeObj = Make("Fade");
        car.joystick = Joystick().gameObject;
        car.carHealthBar = Make("CarHealthBar", active: false);
        GameObject camera = FollowCamera().gameObject;
        CarSpotReached spot = Trigger<CarSpotReached>(Make("CarSpot", At(0, 30)), 3);
        spot.player = car.player;
        spot.fadeObj = car.fadeObj;
        spot.joystick = car.joystick;
        Host.Frame();
        // Entering while level is not 10 leaves the player visible and the health bar hidden.
        car.player.transform.position = At(0, 2);
        Host.Frame();
        Assert.True(car.player.activeSelf);
        Assert.False(car.carHealthBar.activeSelf);
        car.player.transform.position = At(0, -5);
        Host.Frame();
        // After leaving and re-entering on level 10 the player is hidden. The joystick and follow
        // camera go off, and the health bar, car controls and vehicle camera come on.
        manager.level = 10;
        car.player.transform.position = At(0, 2);
        Host.Frame();
        Assert.False(car.player.activeSelf || car.joystick.activeSelf || camera.GetComponent<SmoothFollow>().enabled);
        Assert.True(car.carHealthBar.activeSelf && car.GetComponent<ActiveCarControls>().carControls.activeSelf);
        Assert.True(camera.GetComponent<EVP.VehicleCameraController>().enabled);

        // The touch controller is disabled here so the assert can show that the spot turns it back
        // on.
        car.joystick.GetComponent<TouchController>().enabled = false;
        // Moving the car onto the spot freezes it, turns off its audio and hides the controls. It
        // also brings the player back at the spot plus (1, 0, 1) and swaps the cameras back. 2.1
        // later the spot is destroyed.
        car.transform.position = spot.transform.position;
        Host.Frame();
        Assert.Equal(RigidbodyConstraints.FreezeAll, car.GetComponent<Rigidbody>().constraints);
        Assert.False(car.GetComponent<EVP.VehicleAudio>().enabled || car.GetComponent<ActiveCarControls>().carControls.activeSelf);
        Assert.True(car.player.activeSelf && car.joystick.GetComponent<TouchController>().enabled);
        Near(spot.transform.position + new Vector3(1, 0, 1), car.player.transform.position);
        Assert.True(camera.GetComponent<SmoothFollow>().enabled);
        Assert.False(camera.GetComponent<EVP.VehicleCameraController>().enabled);
        Host.Play(2.1f);
        Assert.False(spot);
    }

    [Fact]
    public void CarBlastsOnceAtNoHealthAndOnlyThePlayersCarFailsTheLevel()
    {
        ScriptManager manager = Manager();
        // Each car is kinematic with its own health bar. Its explosion objects sit far away at y
        // -100, so the assert on a clone under the car is not confused with them.
        HealthScript Car(bool isPlayer)
        {
            GameObject car = Make("Car");
            car.AddComponent<Rigidbody>().isKinematic = true;
            HealthScript carHealth = car.AddComponent<HealthScript>();
            carHealth.isPlayer = isPlayer;
            carHealth.GM = manager.gameObject;
            carHealth.healthBar = Make("CarHealthBar").AddComponent<Slider>();
            carHealth.explosionFx = Make("Explosion", new Vector3(0, -100, 0));
            carHealth.explosionFxSound = Make("ExplosionSound", new Vector3(0, -100, 0));
            return carHealth;
        }
        HealthScript robbersCar = Car(false);
        // 100 damage kills the robbers' car, but since isPlayer is false the level does not fail.
        robbersCar.ApplyDamage(100);
        Assert.True(robbersCar.dead);
        Assert.False(manager.levelfailed);

        HealthScript health = Car(true);
        GameObject car = health.gameObject;
        // 40 damage shows 0.6 on the bar. The next 60 brings the total to the same 100 that killed
        // the other car.
        health.ApplyDamage(40);
        Assert.Equal(0.6f, health.healthBar.value, 3);
        Assert.False(health.dead || manager.levelfailed);

        health.ApplyDamage(60);
        // Damage after death must not blast again: exactly one Explosion clone ends up under the
        // car.
        health.ApplyDamage(10);
        Assert.True(health.dead && manager.levelfailed);
        Assert.Single(car.GetComponentsInChildren<Transform>(), t => t.name == "Explosion(Clone)");
        Assert.True(GameObject.Find("ExplosionSound(Clone)"));
        // The blast turns physics back on. One frame later the car has moved up, toward +x and
        // toward -z.
        Assert.False(car.GetComponent<Rigidbody>().isKinematic);
        Host.Frame();
        Assert.True(car.transform.position.y > 0 && car.transform.position.x > 0 && car.transform.position.z < 0);
    }
}
