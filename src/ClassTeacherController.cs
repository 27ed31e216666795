/*
 * Moves a teacher along a spline and counts paper hits on it, shown as "n / 4". After a hit,
 * further hits are ignored for 3 seconds. A hit while the teacher walks pauses the spline, plays a
 * 10-second angry look, makes every listed student cheer, and completes the level once four hits
 * are counted. A hit during the angry look, or after a catch, stops the spline and turns on the
 * CatchPlayer component instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClassTeacherController : MonoBehaviour
{
    /// <summary>
    /// Every entry needs an Animator, because StartCheering sets the "cheer" trigger on each one.
    /// </summary>
    public GameObject[] otherStudents;
    public GameObject GM;
    public GameObject exclaimObj;
    public GameObject paperCounter;
    public GameObject crossHair;
    public AudioClip exclaimedClip;
    public Text paperCountText;
    /// <summary>
    /// True from a walking-time hit until WaitForAngryLook finishes; a hit that arrives while it is
    /// true catches the player.
    /// </summary>
    [HideInInspector]public bool isLooking;

    SWS.splineMove spline;
    Animator anim;
    AudioSource mySource;
    bool isTriggered;
    bool isCaught;
    int hitCount = 0;

    // Use this for initialization
    void Start()
    {
        spline = GetComponent<SWS.splineMove>();
        anim = GetComponent<Animator>();
        mySource = GetComponent<AudioSource>();
        paperCounter.SetActive(true);
        crossHair.SetActive(true);
        // Fills in the "0 / 4" label before any hit, so the counter UI shows a value as soon as it
        // appears.
        SetCounter();
        ToggleAnimation(true, "walk");
    }

    //Checking For Paper
    private void OnTriggerEnter(Collider other)
    {
        // isTriggered keeps one paper from counting several times while it overlaps the teacher,
        // and it also blocks hits from other papers for the next 3 seconds.
        if (other.CompareTag("Paper")&&!isTriggered)
        {
            StartCoroutine(WaitForHit());
            // The paper needs at least two BoxColliders. The second one becomes solid so the paper
            // stops re-entering this trigger.
            other.GetComponents<BoxCollider>()[1].isTrigger = false;
            ++hitCount;
            SetCounter();
            if (!isLooking&&!isCaught)
            {
                // The angry-look coroutine resumes the spline after its 10-second wait.
                spline.Pause(10);
                AngryLook();
                isLooking = true;
                StartCheering();
                // Hits that land during the angry look are still counted, but they lead to a
                // catch. The level can only complete on a hit made while the teacher is walking.
                if (hitCount>=4)
                {
                    GM.GetComponent<ScriptManager>().LevelComplete();
                }
            }
            else
            {
                CatchPlayer();
            }
        }
    }

    /// <summary>
    /// Holds the 3-second lockout and straightens the teacher's rotation for each counted hit.
    /// </summary>
    IEnumerator WaitForHit()
    {
        isTriggered = true;
        transform.rotation = Quaternion.identity;
        yield return new WaitForSeconds(3);
        isTriggered = false;
    }

    void AngryLook()
    {
        print("laga");
        mySource.clip = exclaimedClip;
        mySource.Play();
        ToggleAnimation(false, "walk");
        exclaimObj.SetActive(true);
        StartCoroutine(WaitForAngryLook());
    }

    IEnumerator WaitForAngryLook()
    {
        // The exclaim mark and the stopped walk animation last exactly this long. Then walking
        // resumes and hits no longer catch the player.
        yield return new WaitForSeconds(10);
        exclaimObj.SetActive(false);
        ToggleAnimation(true, "walk");
        spline.Resume();
        isLooking = false;
    }

    public void CatchPlayer()
    {
        print("pakra gaya");
        spline.Stop();
        GetComponent<CatchPlayer>().enabled = true;
    }

    void SetCounter()
    {
        // The target is fixed at 4, matching the completion check. For example, hitCount 3 gives
        // "3 / 4".
        paperCountText.text = hitCount + " / " + 4;
    }

    void ToggleAnimation(bool currentState, string animName)
    {
        anim.SetBool(animName, currentState);
    }

    void StartCheering()
    {
        foreach (var item in otherStudents)
        {
            item.GetComponent<Animator>().SetTrigger("cheer");
        }
    }
}
