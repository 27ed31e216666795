/*
 * Sends this car off its spline once its child named voilent3(Clone) is gone, and fails the level
 * when the car enters an object named EnemyFinalPoint.
 */
using UnityEngine;
using XftWeapon;

public class CarRobbersKilled : MonoBehaviour {
    
    GameObject finalTarget;

    void Update()
    {
        if (gameObject.transform.FindChild("voilent3(Clone)") == null && GetComponent<SWS.splineMove>().enabled) // changed for fail condition
        {
            // The escape point is made only once, 8 units along x and 15 along z from where the
            // car was at that frame; later frames drive toward it at 7 units per second while
            // facing it.
            if (finalTarget == null)
            {
                finalTarget = new GameObject();
                finalTarget.transform.position = gameObject.transform.position + new Vector3(8f, 0, 15f);
            }

            GetComponent<SWS.splineMove>().Stop();
            print(finalTarget.transform.position);
            transform.position = Vector3.MoveTowards(transform.position, finalTarget.transform.position, 7 * Time.deltaTime);
            transform.LookAt(finalTarget.transform);
        }
    } // func ends

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name.Equals("EnemyFinalPoint"))
        {
            ScriptManager Mgr = GameObject.Find("GameManager").GetComponent<ScriptManager>();
            Mgr.LevelFailed();
        }
    }
} // class ends
