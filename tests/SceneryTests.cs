/*
 * Runs the scripted scenes through Host frames and checks their state at set points in time. The
 * checks cover which transform the follow camera targets and at what distance, angle or height,
 * which objects are shown, moved or destroyed, and what labels read. Each test builds only the
 * references its component reads, then alternates Host.Frame or Host.Play with asserts. The waits
 * passed to Play choose the moments in each scene's timeline that get checked.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Cut scenes, the bomb, the climb, the cameras and animations set on start.
public class SceneryTests : SceneTest
{
    [Fact]
    public void BankCutSceneBringsTheCarAndHandsOverToThePlayer()
    {
        ScriptManager manager = Manager();
        // The joystick is hidden first so that the later assert proves the cut scene turned it
        // back on.
        manager.Joystick.SetActive(false);
        BankCutScene scene = Make("BankCutScene").AddComponent<BankCutScene>();
        // Two robber paths, each with a tyre child, start disabled. The test later checks that the
        // second one, child index 1, was re-enabled.
        for (int i = 0; i < 2; i++)
        {
            GameObject robber = Make("RobberPath" + i, parent: scene.transform);
            robber.AddComponent<SWS.splineMove>().enabled = false;
            Make("Tyre", parent: robber.transform).AddComponent<RotateObject>().enabled = false;
        }
        scene.mainCam = FollowCamera().gameObject;
        scene.bankArea = Make("Bank", At(0, 50));
        scene.player = Player();
        scene.enemyGenerator = Make("EnemyGenerator", active: false);
        scene.fadeObj = Make("Fade");
        scene.car = Make("Car", At(20, 0));
        scene.carPos = Make("CarPos", At(3, 3));
        scene.description = Make("Description", active: false);
        Text description = Label(scene.description);
        SmoothFollow follow = scene.mainCam.GetComponent<SmoothFollow>();
        // After one frame the camera frames the bank from distance 35.
        Host.Frame();
        Assert.Same(scene.bankArea.transform, follow.target);
        Assert.Equal(35, follow.distance);

        // By Play(4.1f) control has passed to the player. The camera is on the player at distance
        // 1.5, the enemies and joystick are on, the bank object is destroyed and the car sits at
        // carPos.
        Host.Play(4.1f);
        Assert.Same(scene.player.transform, follow.target);
        Assert.Equal(1.5f, follow.distance);
        Assert.True(scene.enemyGenerator.activeSelf && manager.Joystick.activeSelf);
        Assert.False(scene.bankArea);
        Near(scene.carPos.transform.position, scene.car.transform.position);
        Transform path = scene.transform.GetChild(1);
        Assert.True(path.GetComponent<SWS.splineMove>().enabled && path.GetChild(0).GetComponent<RotateObject>().enabled);
        // The tyre's up direction is sampled before and after one frame to show that RotateObject
        // is turning it.
        Vector3 tyreUp = path.GetChild(0).TransformDirection(new Vector3(0, 1, 0));
        Host.Frame();
        Assert.NotEqual(tyreUp, path.GetChild(0).TransformDirection(new Vector3(0, 1, 0)));
        Assert.True(scene.description.activeSelf);
        Assert.Equal("Get in the car fast", description.text);
        // Two more seconds hide the description again.
        Host.Play(2);
        Assert.False(scene.description.activeSelf);
    }

    [Fact]
    public void BombPlantCutSceneShowsBothPlacesThenThePlayer()
    {
        BombPlantCutScene scene = Make("BombPlantCutScene").AddComponent<BombPlantCutScene>();
        scene.mainCam = FollowCamera().gameObject;
        scene.player = Player();
        scene.place1 = Make("Place1", At(0, 30));
        scene.place2 = Make("Place2", At(30, 0));
        scene.enemy = Make("Enemy", At(-10, 0)).transform;
        scene.pos = Make("EnemyPos", At(30, 2)).transform;
        scene.enemyGenerator = Make("EnemyGenerator", active: false);
        scene.joystick = Joystick().gameObject;
        SmoothFollow follow = scene.mainCam.GetComponent<SmoothFollow>();
        // The camera looks at place1 from angle 180. After 4.1 it is on place2, with the enemy
        // moved to pos, and 3 later it is on the player with enemies and the third touch zone on.
        Host.Frame();
        Assert.Same(scene.place1.transform, follow.target);
        Assert.Equal(180, follow.angle);
        Host.Play(4.1f);
        Assert.Same(scene.place2.transform, follow.target);
        Near(scene.pos.position, scene.enemy.position);
        Host.Play(3);
        Assert.Same(scene.player.transform, follow.target);
        Assert.True(scene.enemyGenerator.activeSelf && scene.joystick.GetComponent<TouchController>().touchZones[2].shown);
        Host.Play(1.1f);
        // A further 1.1 destroys the cut scene component itself, which then tests false as a Unity
        // object.
        Assert.False(scene);
    }

    [Fact]
    public void BombIsDefusedNearItAndThenGone()
    {
        ScriptManager manager = Manager();
        manager.gameUI.SetActive(true);
        GameObject player = Player(), bomb = Make("Bomb", At(0, 5));
        // The size-3 zone centred on the bomb at z 5 spans z 3.5 to 6.5. The player at z 4 is
        // inside it and at z -5 outside.
        DiffuseBomb defuse = Trigger<DiffuseBomb>(Make("DefuseZone", At(0, 5), bomb.transform), 3);
        defuse.btnDiffuse = Make("DefuseButton", active: false);
        defuse.player = player;
        defuse.GM = manager.gameObject;
        defuse.gameUI = manager.gameUI;
        Host.Frame();
        Assert.False(defuse.btnDiffuse.activeSelf);
        player.transform.position = At(0, 4);
        Host.Frame();
        Assert.True(defuse.btnDiffuse.activeSelf);
        player.transform.position = At(0, -5);
        Host.Frame();
        Assert.False(defuse.btnDiffuse.activeSelf);

        player.transform.position = At(0, 4);
        Host.Frame();
        // Diffuse hides the button and the game UI and sets the player's diff flag. After 9.1 the
        // UI is back while the bomb still exists, and 2 more remove both the bomb and the button.
        defuse.Diffuse();
        Assert.False(defuse.btnDiffuse.activeSelf || manager.gameUI.activeSelf);
        Assert.True(player.GetComponent<Animator>().GetBool("diff"));
        Host.Play(9.1f);
        Assert.True(manager.gameUI.activeSelf);
        Assert.True(bomb);
        Host.Play(2);
        Assert.False(bomb || defuse.btnDiffuse);
    }

    [Fact]
    public void AtTheTopOfTheClimbThePlayerStandsOnTheRoof()
    {
        GameObject player = Player();
        // Gravity is off and all axes are frozen so the test can check that the climb end turns
        // gravity on and leaves only rotation frozen.
        Rigidbody body = player.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.constraints = RigidbodyConstraints.FreezeAll;
        player.GetComponent<HeroCtrl>().climb = true;
        player.GetComponent<Animator>().SetBool("Climbing", true);
        // A unit trigger at z 0.5 spans z 0 to 1. On the first frame the player is snapped to its
        // centre, with climbing and the joystick off.
        EndOfClimb end = Trigger<EndOfClimb>(Make("ClimbTop", At(0, 0.5f)));
        end.roofPos = Make("Roof", new Vector3(0, 10, 3));
        end.fadeObj = Make("Fade");
        end.kidnaperSceneObject = Make("KidnapperScene", active: false);
        end.joystick = Joystick().gameObject;
        end.description = Make("Description", active: false);
        Text description = Label(end.description);
        end.mainCam = FollowCamera().gameObject;
        Host.Frame();
        Near(end.transform.position, player.transform.position);
        Assert.False(end.joystick.activeSelf || player.GetComponent<Animator>().GetBool("Climbing"));

        // After 2.1 the player stands on the roof with climb cleared. The joystick and third touch
        // zone are back, the kidnapper scene and hint are shown, and the camera height is 2. The
        // hint hides two seconds later.
        Host.Play(2.1f);
        Near(end.roofPos.transform.position, player.transform.position);
        Assert.True(body.useGravity);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, body.constraints);
        Assert.False(player.GetComponent<HeroCtrl>().climb);
        Assert.True(end.joystick.activeSelf && end.joystick.GetComponent<TouchController>().touchZones[2].shown);
        Assert.True(end.kidnaperSceneObject.activeSelf && end.description.activeSelf);
        Assert.StartsWith("Donot go near the enemy", description.text);
        Assert.Equal(2, end.mainCam.GetComponent<SmoothFollow>().height);
        Host.Play(2);
        Assert.False(end.description.activeSelf);
    }

    [Fact]
    public void CameraFollowsPullsInAtAWallAndShakes()
    {
        GameObject player = Player();
        SmoothFollow follow = FollowCamera();
        follow.target = player.transform;
        follow.distance = 3;
        follow.height = 2;
        CameraCollision collision = follow.gameObject.AddComponent<CameraCollision>();
        collision.changedHeight = 1;
        collision.changedDistance = 1;
        // With distance 3 and height 2 the camera settles at (0, 2, -3): 3 back along z and 2 up.
        Host.Play(0.3f);
        Near(new Vector3(0, 2, -3), follow.transform.position);

        // A wall tagged wall at z -2 sits between the player and the camera. The camera pulls in
        // to changedDistance 1 and changedHeight 1, giving (0, 1, -1), and goes back to (0, 2, -3)
        // once the wall is destroyed.
        GameObject wall = Make("Wall", At(0, -2), tag: "wall");
        wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 0.5f);
        Host.Frame();
        Near(new Vector3(0, 1, -1), follow.transform.position);
        GameObject.Destroy(wall);
        Host.Play(0.1f);
        Near(new Vector3(0, 2, -3), follow.transform.position);

        CameraShake shake = Make("ShakingCamera", At(5, 5)).AddComponent<CameraShake>();
        // The shake starts one frame after creation. A frame later it has moved more than 0.001
        // but at most shakeAmount. After the 0.5 duration it is exactly back at its start, since
        // the tolerance is 0.
        Host.Frame();
        shake.shakeDuration = 0.5f;
        Host.Frame();
        float moved = Vector3.Distance(At(5, 5), shake.transform.position);
        Assert.InRange(moved, 0.001f, shake.shakeAmount);
        Host.Play(0.5f);
        Near(At(5, 5), shake.transform.position, 0);
    }

    [Fact]
    public void AnimationTriggerFiresOnStartUnlessItsNameIsEmpty()
    {
        GameObject dancer = Make("Dancer");
        dancer.AddComponent<Animator>();
        dancer.AddComponent<ChangeAnimationState>().boolName = "dance";
        // Idle gets no Animator and no boolName, and the frame must run with it present without
        // failing the test.
        Make("Idle").AddComponent<ChangeAnimationState>();
        Host.Frame();
        Assert.True(dancer.GetComponent<Animator>().GetBool("dance"));
    }
}
