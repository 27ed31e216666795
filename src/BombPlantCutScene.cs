/*
 * Runs a timed cut scene. The camera shows one place for four seconds. The enemy is then moved to
 * a set pose while the camera shows a second place for three seconds. Control then returns to the
 * player, enemies start spawning, a touch zone appears and this object removes itself a second
 * later.
 */
using System.Collections;
using UnityEngine;
using XftWeapon;

public class BombPlantCutScene : MonoBehaviour {

    public Transform enemy,pos;
    public GameObject mainCam,player,place1, place2, enemyGenerator,joystick;

    void Start() {
        ChangeCameraTarget(place1.transform, 5f, 2f, 180f);
        StartCoroutine(WaitForSwitch(4f));
    } // func ends

    IEnumerator WaitForSwitch(float time) {
        yield return new WaitForSeconds(time);
        ChangePlayersPos();
        ChangeCameraTarget(place2.transform, 5f, 2f, 0f);
        yield return new WaitForSeconds(3f);
        ChangeCameraTarget(player.transform, 1.5f, 2f, 0f);
        enemyGenerator.SetActive(true);
        // Index 2 must exist in the joystick's touchZones.
        joystick.GetComponent<TouchController>().touchZones[2].Show();
        Destroy(gameObject, 1f);
    }

    #region func begins
    void ChangePlayersPos() {
        enemy.position = pos.position;
        enemy.rotation = pos.rotation;
    } // func ends

    void ChangeCameraTarget(Transform target, float dist, float height, float angle) {
        SmoothFollow script = mainCam.GetComponent<SmoothFollow>();
        script.target = target;
        script.distance = dist;
        script.height = height;
        script.angle = angle;

    }// func ends
    #endregion
} // class ends
