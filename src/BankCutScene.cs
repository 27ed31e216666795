/*
 * Plays a short opening cut scene. The follow camera first frames the bank area, and after four
 * seconds a coroutine hands play to the player: it fades, retargets the camera, starts enemy
 * spawning, puts the car at its start pose, starts the two spline movers and their tire spinners,
 * shows the joystick and shows a prompt for two seconds.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using XftWeapon;

public class BankCutScene : MonoBehaviour {

    public GameObject bankArea,mainCam,player,enemyGenerator, fadeObj,car,carPos,description;
  
    void Start() {
        ChangeCameraTarget(bankArea.transform, 35f, 5f, 60f);
        StartCoroutine(WaitForCarEnter(4f));
    } // func ends

    IEnumerator WaitForCarEnter(float time) {
        yield return new WaitForSeconds(time);
        Fade();
        // The camera is moved onto the player before the bank area is destroyed, so SmoothFollow
        // is not left following an object that is about to be removed.
        ChangeCameraTarget(player.transform, 1.5f, 2f, 0f);
        enemyGenerator.SetActive(true);
        Destroy(bankArea);
        car.transform.position = carPos.transform.position;
        car.transform.rotation = carPos.transform.rotation;
        ActiveSpline();
        ActiveTireRotation();
        ActiveControls();     
        SetDescription(true);
        yield return new WaitForSeconds(2f);
        SetDescription(false);
    }

    #region func begins
    void SetDescription(bool active) {
        description.SetActive(active);
        // The text is set on both show and hide, so whenever the prompt is visible it reads the
        // same.
        description.GetComponentInChildren<Text>().text = "Get in the car fast";    
    }

    void ActiveControls() {
        ScriptManager Mgr = GameObject.Find("GameManager").GetComponent<ScriptManager>();
        Mgr.Joystick.SetActive(true);
    } // func ends

    void ActiveTireRotation() {

        // Covers children 0 and 1 only, the same two objects whose spline movers ActiveSpline
        // enables; within them, only children that carry a RotateObject are switched on.
        for (int i = 0; i <= 1; i++) {
            foreach (Transform child in transform.GetChild(i)) {
                if (child.GetComponent<RotateObject>()) {
                    child.GetComponent<RotateObject>().enabled = true;
                }
            }
        }
    } // func ends

    void ChangeCameraTarget(Transform target,float dist,float height,float angle) {
        SmoothFollow script = mainCam.GetComponent<SmoothFollow>();
        script.target = target;
        script.distance = dist;
        script.height = height;
        script.angle = angle;

    }// func ends

    void ActiveSpline() {
        transform.GetChild(0).GetComponent<SWS.splineMove>().enabled = true;
        transform.GetChild(1).GetComponent<SWS.splineMove>().enabled = true;
    }

    void Fade() {
        // The fade copy is spawned at this object and removed after two seconds.
        GameObject objTemp = Instantiate(fadeObj, transform.position, transform.rotation);
        Destroy(objTemp, 2f);
    }
    #endregion
} // class ends
