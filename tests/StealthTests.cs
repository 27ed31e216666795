/*
 * Tests the sneaking scenes: a teacher who walks a path and reacts to thrown paper, chasers that
 * react to whether the player sneaks, a sweeping security camera with an alarm, and an arrow
 * leading through destinations. Teacher, ThrowPaper and Destination assemble the objects each
 * controller reads. The tests then advance Host and assert on spline state, animator flags, audio,
 * UI text and the manager's level flags.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using static SWS.splineMove;

// The sneaking missions: the classroom, the chasers, the security camera and the guide arrow.
public class StealthTests : SceneTest
{
    static ClassTeacherController Teacher(ScriptManager manager, GameObject player)
    {
        // The teacher is also a CatchPlayer. It starts disabled, so it chases only once the
        // controller switches it on.
        CatchPlayer chaser = Chaser(Make("Teacher", At(0, 10)), manager, player);
        chaser.enabled = false;
        chaser.gameObject.AddComponent<BoxCollider>();
        chaser.gameObject.AddComponent<SWS.splineMove>();
        ClassTeacherController teacher = chaser.gameObject.AddComponent<ClassTeacherController>();
        teacher.GM = manager.gameObject;
        teacher.exclaimObj = Make("Exclaim", active: false);
        teacher.paperCounter = Make("PaperCounter", active: false);
        teacher.paperCountText = Label(teacher.paperCounter);
        teacher.crossHair = Make("CrossHair", active: false);
        teacher.exclaimedClip = new AudioClip();
        // One student with an Animator lets the test read its cheer flag.
        teacher.otherStudents = new[] { Make("Student") };
        teacher.otherStudents[0].AddComponent<Animator>();
        return teacher;
    }

    static void ThrowPaper(ClassTeacherController teacher)
    {
        // The paper is placed on the teacher with a solid box and a trigger box and is tagged
        // Paper. One frame runs so the hit can register before the caller asserts.
        GameObject paper = Make("Paper", teacher.transform.position, tag: "Paper");
        paper.AddComponent<BoxCollider>();
        paper.AddComponent<BoxCollider>().isTrigger = true;
        Host.Frame();
    }

    [Fact]
    public void PaperHitsAngerTheTeacherAndTheFourthCompletesTheLevel()
    {
        ScriptManager manager = Manager();
        ClassTeacherController teacher = Teacher(manager, Player());
        for (int hit = 1; hit <= 4; hit++)
        {
            // Each round waits 10.1 before throwing, so every hit counts. The label reads hit plus
            // " / 4", for example "3 / 4", and only the fourth hit sets levelcomplete.
            Host.Play(10.1f);
            ThrowPaper(teacher);
            Assert.Equal(hit + " / 4", teacher.paperCountText.text);
            Assert.Equal(hit == 4, manager.levelcomplete);
        }
        // After the last hit the path is Paused and the exclamation shows. The teacher stops
        // walking and plays exclaimedClip, the student cheers and the chaser stays off. 10.1 later
        // the path is Moving and the exclamation is hidden.
        Assert.Equal(State.Paused, teacher.GetComponent<SWS.splineMove>().state);
        Assert.True(teacher.exclaimObj.activeSelf && teacher.isLooking);
        Assert.False(teacher.GetComponent<Animator>().GetBool("walk"));
        Assert.Same(teacher.exclaimedClip, teacher.GetComponent<AudioSource>().clip);
        Assert.True(teacher.GetComponent<AudioSource>().isPlaying);
        Assert.True(teacher.otherStudents[0].GetComponent<Animator>().GetBool("cheer"));
        Assert.False(teacher.GetComponent<CatchPlayer>().enabled);
        Host.Play(10.1f);
        Assert.Equal(State.Moving, teacher.GetComponent<SWS.splineMove>().state);
        Assert.False(teacher.exclaimObj.activeSelf);
    }

    [Fact]
    public void TeacherIgnoresHitsWithin3SecondsAndChasesOnAHitWhileLooking()
    {
        ClassTeacherController teacher = Teacher(Manager(), Player());
        Host.Frame();
        ThrowPaper(teacher);
        // The second throw comes one second after the first and leaves the count at 1 / 4.
        Host.Play(1);
        ThrowPaper(teacher);
        Assert.Equal("1 / 4", teacher.paperCountText.text);

        // Three seconds on, the next throw counts as 2 / 4. This time the path ends Stopped rather
        // than Paused and the CatchPlayer is switched on.
        Host.Play(3);
        ThrowPaper(teacher);
        Assert.Equal("2 / 4", teacher.paperCountText.text);
        Assert.Equal(State.Stopped, teacher.GetComponent<SWS.splineMove>().state);
        Assert.True(teacher.GetComponent<CatchPlayer>().enabled);
    }

    [Fact]
    public void ChaserLeavesASneakingPlayerAloneAndCatchesAWalkingOne()
    {
        ScriptManager manager = Manager();
        GameObject player = Player();
        // The first ToggleSneak turns sneaking on, so for six seconds the chaser stays at z 20
        // without running and nothing fails. The second call turns it off, and within a frame the
        // chaser runs and plays heyClip.
        player.GetComponent<PlayerSneaking>().ToggleSneak();
        CatchPlayer chaser = Chaser(Make("Student", At(0, 20)), manager, player);
        Host.Play(6);
        Near(At(0, 20), chaser.transform.position);
        Assert.False(chaser.GetComponent<Animator>().GetBool("run") || manager.levelfailed);

        player.GetComponent<PlayerSneaking>().ToggleSneak();
        Host.Frame();
        Assert.True(chaser.GetComponent<Animator>().GetBool("run"));
        Assert.Same(chaser.heyClip, chaser.GetComponent<AudioSource>().clip);
        Assert.True(chaser.GetComponent<AudioSource>().isPlaying);

        // Six more seconds let it reach the player. The player's sad flag, the caught text and the
        // failed panel follow.
        Host.Play(6);
        Assert.True(player.GetComponent<Animator>().GetBool("sad"));
        Assert.Equal("You have been caught.", manager.failedText.text);
        Assert.True(manager.levelfailed && manager.levelFailedPanel.activeSelf);
    }

    [Fact]
    public void SecurityCameraSweepsAndRaisesTheAlarmOnASignSticker()
    {
        ScriptManager manager = Manager();
        Player();
        GameObject pivot = Make("SecurityCamera", At(0, 3));
        // At 30 degrees a second, the yaw reads about 0, -30 and 0 at the three one-second checks.
        pivot.AddComponent<CameraRotateLeftRight>().rotationSpeed = 30;
        CameraWatching watching = Trigger<CameraWatching>(Make("View", At(0, 3), pivot.transform), 10);
        AudioSource alarm = watching.gameObject.AddComponent<AudioSource>();
        watching.Mgr = manager;
        watching.Teacher = Make("Teacher", active: false);
        // Maps localEulerAngles.y from the 0 to 360 range to -180 to 180, so 330 reads as (330 +
        // 180) % 360 - 180 = -30.
        float Yaw() => (pivot.transform.localEulerAngles.y + 180) % 360 - 180;
        Host.Play(1);
        Assert.InRange(Yaw(), -2, 2);
        Host.Play(1);
        Assert.InRange(Yaw(), -32, -28);
        Host.Play(1);
        Assert.InRange(Yaw(), -2, 2);

        // Sticking a sign while watched sounds the alarm, shows the teacher, hides the joystick
        // and freezes the sweep at its current yaw.
        manager.isStickingSign = true;
        Host.Frame();
        Assert.True(alarm.isPlaying && watching.Teacher.activeSelf);
        Assert.False(manager.Joystick.activeSelf);
        float stopped = Yaw();
        Host.Play(1);
        Assert.Equal(stopped, Yaw());

        // Once the level fails the alarm stops, and it stays stopped a frame later.
        manager.LevelFailed();
        Host.Frame();
        Assert.False(alarm.isPlaying);
        Host.Frame();
        Assert.False(alarm.isPlaying);
    }

    static DestinationReached Destination(ScriptManager manager, Vector3 position)
    {
        DestinationReached destination = Trigger<DestinationReached>(Make("Destination", position));
        destination.Gm = manager.gameObject;
        // Destinations join the manager's list in the order the test adds them, first before last.
        manager.destinations.Add(destination.transform);
        return destination;
    }

    [Fact]
    public void ArrowGuidesThroughTheDestinationsWithEnoughSignsToTheLevelEnd()
    {
        ScriptManager manager = Manager();
        GameObject player = Player();
        DestinationReached first = Destination(manager, At(10, 0)), last = Destination(manager, At(0, -10));
        first.signCounter = 2;
        first.nextTask = Make("NextTask", active: false);
        CatchPlayer student = Chaser(Make("Student", At(0, 40)), manager, player);
        student.enabled = false;
        first.StudentObject = student.gameObject;
        last.isFinalTask = true;
        FollowTarget arrow = Make("Arrow", At(0, 2)).AddComponent<FollowTarget>();
        arrow.GameManager = manager.gameObject;
        arrow.destinationLight = Make("Light");
        Host.Frame();
        // The arrow at z 2 sees the first destination along (10, 0, -2), which normalises to about
        // (0.98, 0, -0.20). That is within the 0.2 tolerance of (1, 0, 0).
        Near(new Vector3(1, 0, 0), arrow.transform.TransformDirection(new Vector3(0, 0, 1)), 0.2f);
        Near(first.transform.position, arrow.destinationLight.transform.position);

        // With signCount 1, below signCounter 2, reaching the first destination changes nothing.
        // Leaving and returning with 2 signs shows nextTask, enables the student and destroys the
        // destination.
        manager.signCount = 1;
        player.transform.position = first.transform.position;
        Host.Frame();
        Assert.False(first.nextTask.activeSelf || student.enabled);
        player.transform.position = At(0, 5);
        Host.Frame();
        manager.signCount = 2;
        player.transform.position = first.transform.position;
        Host.Frame();
        Assert.True(first.nextTask.activeSelf && student.enabled);
        Assert.False(first);
        // On the next frame the arrow and its light move on to the last destination.
        Host.Frame();
        Assert.Same(last.transform, arrow.Target);
        Near(last.transform.position, arrow.destinationLight.transform.position);

        player.transform.position = last.transform.position;
        Host.Frame();
        Assert.True(manager.levelcomplete);
        // Reaching the final task completes the level. Emptying the list then hides the arrow and
        // its light.
        manager.destinations.Clear();
        Host.Frame();
        Assert.False(arrow.gameObject.activeSelf || arrow.destinationLight.activeSelf);
    }
}
