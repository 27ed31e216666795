/*
 * Chases PlayerCar with a NavMesh agent whose speed ramps up over time. A collision with a Vehicle
 * drops its speed to zero. While it stays inside a Vehicle trigger, it heads for reverseObj
 * without turning for 3 seconds, then resumes the chase at speed 7.5.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class FollownHitCar : MonoBehaviour {

    public Transform target;
    NavMeshAgent nma;
    public Transform PlayerCar;
    public float MaxSpeed = 4f;
    public Transform reverseObj;

    bool canChangeDest;

	void Start ()
    {
        nma = GetComponent<NavMeshAgent>();
        target = PlayerCar;
	}
	
	
	void Update ()
    {
        if (Vector3.Distance(transform.position, target.position) > nma.stoppingDistance)
        {
            nma.SetDestination(target.position);
        }

        // Speed grows by 2 per second and can end slightly above MaxSpeed. With MaxSpeed 4, speed
        // 3.99 plus one step can reach about 4.02. After the reverse it is set to 7.5, above 4, so
        // it stays there.
        if (nma.speed <= MaxSpeed)
        {
            nma.speed += Time.deltaTime*2f;
        }
	}

    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Vehicle")
        {
            // The agent starts again from zero, and Update ramps it back up.
            nma.speed = 0;
        }
    }

    void OnTriggerStay(Collider col)
    {
        print("In Stay");
        // The flag lets only one reverse coroutine run until it finishes.
        if (col.gameObject.tag == "Vehicle" && !canChangeDest)
        {
            canChangeDest = true;
            StartCoroutine(ChangeDestination(3f));
        }       
    }

    IEnumerator ChangeDestination(float ReturnToOriginalTime)
    {
        print("changing Dest. ");
        // With rotation updates off, the car moves to reverseObj while keeping its heading, so it
        // backs away.
        nma.updateRotation = false;
        target = reverseObj;
        nma.stoppingDistance = 1;
        yield return new WaitForSeconds(ReturnToOriginalTime);
        canChangeDest = false;
        nma.speed = 7.5f;
        // The stopping distance is set to 3 rather than restored to the value it had before.
        nma.stoppingDistance = 3;
        nma.updateRotation = true;
        target = PlayerCar;
    }
}
