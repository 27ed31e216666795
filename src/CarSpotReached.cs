/*
 * When a vehicle first enters this trigger, the player is taken out of it. The car is frozen and
 * silenced, and its controls are switched off. The player appears beside this spot with touch
 * controls, and the camera changes from the vehicle camera to SmoothFollow.
 */
using UnityEngine;

public class CarSpotReached : MonoBehaviour {

    public GameObject player, fadeObj,joystick;
    bool trigger;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Vehicle") && !trigger)
        {
            GetPlayerOut(other.gameObject);
        }
    }

    void GetPlayerOut(GameObject car)
    {
        // The trigger flag, then the disabled collider, keep another vehicle entry from repeating
        // this before the spot is destroyed two seconds later.
        trigger = true;
        car.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        car.GetComponent<EVP.VehicleAudio>().enabled = false;
        Fade();
        car.GetComponent<ActiveCarControls>().ToggleActivation(false);
        // The player is placed 1 unit along x and 1 along z from the spot, clear of the car.
        player.transform.position = transform.position + new Vector3(1f, 0, 1f);
        joystick.GetComponent<TouchController>().enabled = true;
        player.SetActive(true);
        SwitchCamera();
        GetComponent<BoxCollider>().enabled = false;
        Destroy(gameObject, 2f);
    }

    #region func begins

    void SwitchCamera() {
        GameObject mainCam = GameObject.FindGameObjectWithTag("MainCamera");
        print("agaya");
        mainCam.GetComponent<EVP.VehicleCameraController>().enabled = false;
        mainCam.GetComponent<SmoothFollow>().enabled = true;
    }

    void Fade()
    {
        GameObject objTemp = Instantiate(fadeObj, transform.position, transform.rotation);
        Destroy(objTemp, 2f);
    }
    #endregion
} // class ends
