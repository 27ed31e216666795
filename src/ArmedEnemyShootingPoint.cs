using XftWeapon;
using UnityEngine;
using UnityEngine.AI;

public class ArmedEnemyShootingPoint : MonoBehaviour {

	public Transform target;
	NavMeshAgent agent; 
    public float playerRange = 4f; // range in which enemy starts chasing.
	public float maxRange = 15f; // max range till which enemy is chasing
	void Start(){
		playerRange = GetRandomeRange();
	} // func ends
	void Update () {
		if(target){
			agent = 	GetComponent<NavMeshAgent>();
		    float distance = Vector3.Distance(target.position, transform.position);
            // Between playerRange and maxRange the agent chases with the rifle run animation.
            // Beyond maxRange neither branch runs, so the last state persists.
            if (distance > playerRange && distance < maxRange) // to chase
			{
				 agent.SetDestination(target.position);
			     agent.Resume();
			     GetComponent<Animator>().SetBool("run_rifle", true);
			 }
			else if (distance <= playerRange)// to shoot
			{
				 // Within playerRange the agent halts so the enemy stands and shoots.
				 agent.Stop();
			     GetComponent<Animator>().SetBool("run_rifle", false);
		     }
	 }
	} // func ends
	float GetRandomeRange(){
		return playerRange;
	}// func ends
} // class ends
