/*
 * Pulls the follow camera in when a wall stands behind the player. A ray cast backward from above
 * the player switches SmoothFollow between the changed values and the values read at start. The
 * player is looked up 0.2 seconds after start, so Update does nothing until then.
 */
using UnityEngine;
using System.Collections;
using XftWeapon;

public class CameraCollision : MonoBehaviour
{
    Vector3 pos;
    bool hittingWall;
    public float changedHeight, changedDistance, changedAngle;
    public float currentHeight, currentDistance, currentAngle;
    GameObject player;
    float dist;

    RaycastHit hitInfo;

    void Start()
    {
        StartCoroutine(WaitForPlayerActivation());
        // Captures the starting height, distance and view angle before anything changes them, so
        // the no-hit case can restore them.
        GetCurrentCameraSettings();
    }

    // Update is called once per frame
    void Update()
    {
        if (!player)
        {
            return;
        }
        Vector3 backward = player.transform.TransformDirection(Vector3.back);
        // The ray starts 2 units above the player and reaches 4.5 units behind. A hit on anything
        // other than a wall or the player leaves the camera as it is, and a hit on the player also
        // changes nothing, because neither branch below runs.
        if (Physics.Raycast(player.transform.position + new Vector3(0, 2f, 0), backward, out hitInfo, 4.5f))
        {
            Debug.DrawRay(player.transform.position + new Vector3(0, 2f, 0), backward);
            if (!hitInfo.transform.gameObject.tag.Equals("wall") && !hitInfo.transform.tag.Equals("Player"))
            {
                return;
            }
            if (hitInfo.transform.gameObject.tag.Equals("wall"))
            {
                hittingWall = true;
                SetCamera(changedHeight, changedDistance, changedAngle);
            }
        }
        else
        {
            hittingWall = false;
            SetCamera(currentHeight, currentDistance, currentAngle);
        }
    }

    void SetCamera(float height, float dist, float angle)
    {
        SmoothFollow cameraFollow = this.gameObject.GetComponent<SmoothFollow>();
        // When the camera follows an object named Origin and no wall is behind, fixed values are
        // used instead: height 0.5, distance 1, angle 3.
        if (cameraFollow.target.gameObject.name.Equals("Origin") && !hittingWall)
        {
            SetCameraValues(0.5f, 1f, 3f);
        }
        else
        {
            SetCameraValues(height, dist, angle);
        }
    }

    void GetCurrentCameraSettings()
    {
        SmoothFollow cameraFollow = this.gameObject.GetComponent<SmoothFollow>();
        currentHeight = cameraFollow.height;
        currentDistance = cameraFollow.distance;
        currentAngle = cameraFollow.viewAngle;
    }

    void SetCameraValues(float height, float dist, float angle)
    {
        SmoothFollow cameraFollow = this.gameObject.GetComponent<SmoothFollow>();
        cameraFollow.distance = dist;
        cameraFollow.height = height;
        cameraFollow.viewAngle = angle;
    }

    IEnumerator WaitForPlayerActivation()
    {
        yield return new WaitForSeconds(0.2f);
        player = GameObject.FindGameObjectWithTag("Player");
    }
}
