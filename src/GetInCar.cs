/*
 * When the player enters this trigger and ScriptManager reports level 10, control moves to the
 * car: a fade effect spawns, the player and joystick hide, the car health bar shows, car controls
 * activate and the camera switches from follow to vehicle mode.
 */
using UnityEngine;
using EVP;

public class GetInCar : MonoBehaviour {

	public GameObject player;
	public GameObject fadeObj;
	public GameObject joystick;
	public GameObject carHealthBar;

	void OnTriggerEnter(Collider other){

		// GameManager is looked up on each trigger entry, before the tag check.
		ScriptManager mgr = GameObject.Find("GameManager").GetComponent<ScriptManager> ();
		if (other.CompareTag("Player") && mgr.level.Equals(10)) {
			GetIn ();
		}
	}

	void GetIn(){
		Fade();
		player.SetActive (false);
		carHealthBar.SetActive (true);
		GetComponent<ActiveCarControls> ().ToggleActivation (true);
		GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
		camera.GetComponent<SmoothFollow> ().enabled = false;
		camera.GetComponent<VehicleCameraController>().enabled = true;
		joystick.SetActive (false);

	}

	void Fade(){

		GameObject fade = Instantiate (fadeObj, transform.position, transform.rotation);
		Destroy (fade, 2);

	}

}
