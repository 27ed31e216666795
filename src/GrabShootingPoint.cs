/*
 * Once EnemyShooting reports a spotted player, this enemy's NavMeshAgent heads for the shooting
 * point each frame with the run animation. Within 0.6 units it stops, switches to the shoot
 * animation and clears changeNow.
 */
using UnityEngine;

public class GrabShootingPoint : MonoBehaviour {

	public Transform shootingPoint;
	private UnityEngine.AI.NavMeshAgent agent;
	bool changeNow = true;

	// Use this for initialization
	void Start () {

		agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
	
	}
	
	// Update is called once per frame
	void Update () {

		if (GetComponent<EnemyShooting> ().enemySpotted) {
			RunTowardsShootingPoint ();
		}

	}

	void RunTowardsShootingPoint(){

		// With changeNow cleared, every later frame returns here, even if the shooting point
		// moves.
		if (!shootingPoint || !(changeNow))
			return;

		if (!agent)
			return;

		float distance = Vector3.Distance (transform.position, shootingPoint.position);
		if (distance < .6f) {
			agent.Stop ();
			ToggleAnimation (false);
			changeNow = false;
		} else {
			transform.LookAt (shootingPoint.position);
			agent.SetDestination (shootingPoint.position);
			agent.Resume ();
			ToggleAnimation (true);
		}


	}

	void ToggleAnimation(bool on){
		GetComponent<Animator>().SetBool("run_rifle", on);
		if(GetComponent<EnemyShooting>())
			GetComponent<Animator>().SetBool("shoot", !on);
	}
}
