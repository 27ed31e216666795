/*
 * Ends a climb when the player enters this trigger. It snaps the player to the trigger, hides the
 * joystick and clears the climbing animations. 2 seconds later it spawns a fade effect, restores
 * the joystick and its third touch zone, moves the player to the roof and gives back gravity and
 * normal movement. It also activates the kidnapper scene, lowers the camera and shows a hint for 2
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndOfClimb : MonoBehaviour {

    public GameObject roofPos;
    public GameObject fadeObj;
    public GameObject kidnaperSceneObject;
    public GameObject joystick;
    public GameObject description;
    public GameObject mainCam;

    /// <summary>
    /// Together with disabling the BoxCollider, this makes the sequence run once.
    /// </summary>
    bool isTriggered;
	
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !isTriggered)
        {
            DoEnd(other.gameObject);
        }
    }

    void DoEnd(GameObject player)
    {
        isTriggered = true;
        player.transform.position = transform.position;
        joystick.SetActive(false);
        GetComponent<BoxCollider>().enabled = false;
        player.GetComponent<Animator>().SetBool("Climbing", false);
        player.GetComponent<Animator>().SetBool("jumpDown", false);
        StartCoroutine(WaitForClimbingEnd(2f, player));
    }


    IEnumerator WaitForClimbingEnd(float time, GameObject player)
    {
        yield return new WaitForSeconds(time);
        Fade();
        joystick.SetActive(true);
		// touchZones needs at least three entries for index 2.
		joystick.GetComponent<TouchController> ().touchZones [2].Show (true);
        player.transform.position = roofPos.transform.position;
        player.GetComponent<Rigidbody>().useGravity = true;
        // Replaces any constraints set earlier with rotation freezing only, so position is free
        // again.
        player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        player.GetComponent<HeroCtrl>().climb = false;
        kidnaperSceneObject.SetActive(true);
        // Only the camera height changes here; the other SmoothFollow settings stay as they were.
        mainCam.GetComponent<SmoothFollow>().height = 2;
        SetDescription(true);
        yield return new WaitForSeconds(2);
        SetDescription(false);
    }

    void SetDescription(bool active)
    {
        description.SetActive(active);
        // The text is written even when hiding, so the label always holds this hint.
        description.GetComponentInChildren<UnityEngine.UI.Text>().text = "Donot go near the enemy and shoot him from here otherwise he will kill the civilian";
    }

    void Fade()
    {
        // The fade is spawned at the trigger and destroyed after 2 seconds.
        GameObject fade = Instantiate(fadeObj, transform.position, transform.rotation);
        Destroy(fade, 2f);
    }
}
