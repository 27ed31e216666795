/*
 * Tracks on a slider how far this car is from a target car. At 100 units or more the level fails
 * once. Under 10, the player moves onto the next car to shoot. Hiding the slider there also makes
 * every later Update return early.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckEnemyCarDistance : MonoBehaviour {

    public Transform target, player,playerSpawn, fadeObj,nextCar,joystick;
    public Slider distanceBar;

    public bool active, failed;
    ScriptManager GM;

    private void Start()
    {
        GM = GameObject.Find("GameManager").GetComponent<ScriptManager>();
    }

    void Update()
    {
        // Nothing is checked while the target is inactive or the bar is hidden.
        if (!target.gameObject.activeSelf || !distanceBar.gameObject.activeSelf)
            return;   
        float distance = Vector3.Distance(transform.position, target.position);
        distanceBar.value = distance;
        
        if (distance >= 100 && !failed)
        {
            GM.LevelFailed();
            failed = true;
        }

        if (distance < 10 && !active)
        {
            ActivePlayerShooting();
            active = true;
            distanceBar.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The next car takes this car's place and resumes the target's spline from the target's
    /// current point. The player is set at the spawn pose and parented to that car so it rides
    /// along, and this car is then deactivated.
    /// </summary>
    void ActivePlayerShooting()
    {
        Fade();
        GetComponent<BoxCollider>().enabled = false;
        nextCar.gameObject.SetActive(true);
        nextCar.transform.position = transform.position;
        nextCar.GetComponent<SWS.splineMove>().startPoint = target.GetComponent<SWS.splineMove>().currentPoint;
        player.gameObject.SetActive(true);
        joystick.gameObject.SetActive(true);
        player.position = playerSpawn.position;
        player.rotation = playerSpawn.rotation;
        player.parent = nextCar;
        SwitchCamera();
        GetComponent<ActiveCarControls>().ToggleActivation(false);
        gameObject.SetActive(false);
    }

    #region func begins

    void SwitchCamera()
    {
        GameObject mainCam = GameObject.FindGameObjectWithTag("MainCamera");
        mainCam.GetComponent<SmoothFollow>().enabled = true;
        mainCam.GetComponent<EVP.VehicleCameraController>().enabled = false;
    }

    void Fade()
    {
        GameObject objTemp = Instantiate(fadeObj.gameObject, transform.position, transform.rotation);
        Destroy(objTemp, 2f);
    }
    #endregion
} // class ends
