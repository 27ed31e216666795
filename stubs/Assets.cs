// Stand-ins for the outside assets that the game's scripts use: Edy's Vehicle Physics (EVP), Simple Waypoint System
// (SWS), XftWeapon, the ConsoliAds ad SDK, the touch controls (TouchController), the hero controller (HeroCtrl) and
// the Standard Assets camera (SmoothFollow). Not those assets: only the members the scripts call, written from them.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EVP
{
    public class VehicleAudio : MonoBehaviour { }

    public class VehicleCameraController : MonoBehaviour { }
}

namespace SWS
{
    // A path mover that walks no path here: it keeps whether it is moving, paused or stopped.
    public class splineMove : MonoBehaviour
    {
        public enum State { Moving, Paused, Stopped }

        public int startPoint, currentPoint;
        public State state = State.Moving;

        public void Stop() => state = State.Stopped;
        public void Resume() => state = State.Moving;

        // Paused for the given seconds, then moving again; 0 pauses until Resume.
        public void Pause(float seconds = 0)
        {
            state = State.Paused;
            if (seconds > 0)
                StartCoroutine(ResumeAfter(seconds));
        }

        IEnumerator ResumeAfter(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (state == State.Paused)
                Resume();
        }
    }
}

namespace XftWeapon
{
    // The weapon trail effect: it draws nothing here.
    public class XWeaponTrail : MonoBehaviour { }
}

// The ad SDK: it shows no ad and grants no reward; it keeps what it was asked, so that a run can see it.
public class ConsoliAds
{
    public static ConsoliAds Instance { get; } = new ConsoliAds();
    public readonly List<string> asked = new List<string>();

    public void ShowInterstitial(int sceneIndex) => asked.Add("interstitial " + sceneIndex);
    public void ShowRewardedVideo(int sceneIndex) => asked.Add("rewarded video " + sceneIndex);
}

public class TouchController : MonoBehaviour
{
    public TouchZone[] touchZones;
}

public class TouchZone
{
    public bool shown;

    public void Show(bool skipAnimation = false) => shown = true;
}

public class HeroCtrl : MonoBehaviour
{
    public bool doAtk1Down, doAtk1, climb;
}

// Each LateUpdate the camera stands distance behind and height above its target, turned angle degrees about it,
// and looks at it, tilted down by viewAngle degrees.
public class SmoothFollow : MonoBehaviour
{
    public Transform target;
    public float distance = 10, height = 5, angle, viewAngle;

    /// <summary>
    /// Snaps to its place each frame, unlike the Standard Assets SmoothFollow, which eases height
    /// and turn with damping.
    /// </summary>
    void LateUpdate()
    {
        if (!target)
            return;
        Quaternion turn = Quaternion.Euler(new Vector3(0, target.rotation.EulerAngles.y + angle, 0));
        transform.position = target.position + turn * new Vector3(0, height, -distance);
        transform.LookAt(target);
        transform.rotation = transform.rotation * Quaternion.Euler(new Vector3(viewAngle, 0, 0));
    }
}
