/*
 * Walks a NavMesh character to a meeting point, moves its bag into another hand there, then sends
 * it on to a final point. Update compares the distance against the agent's stopping distance each
 * frame. When the character is damaged it turns into a ragdoll, adds one to the ScriptManager kill
 * count and may send a nearby partner running to that partner's final point. Entering an object
 * named "RunAway" fails the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class DamagingScript : MonoBehaviour {
    public GameObject otherMember;
    public GameObject meetingPoint;
    public GameObject finalPoint;
    public GameObject bag;
    public GameObject OtherHand;
     /// <summary>
     /// This is the current goal. It starts at meetingPoint, and either this object's coroutine or
     /// a dying partner switches it to finalPoint.
     /// </summary>
     public GameObject destination;

    ScriptManager mgr;
    NavMeshAgent agent;
    float dist;
    Animator anim;
    public bool run;
    bool isChanged;
    bool dead;

    void Start () {
        // Starts with the ragdoll off: child rigidbodies are kinematic and child colliders are
        // triggers, so the Animator and agent drive the body.
        SwitchRagdoll(transform.GetComponentsInChildren<Rigidbody>(), transform.GetComponentsInChildren<Collider>(), false);
        mgr = GameObject.Find("GameManager").GetComponent<ScriptManager>();
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        destination = meetingPoint;
    }
    
    void Update () {
        if (dead)
            return;

        dist = Vector3.Distance(transform.position, destination.transform.position);
        if (dist <= agent.stoppingDistance)
        {
            // isChanged limits each arrival to one coroutine until it resets 3 seconds later.
            // Arriving at finalPoint runs the coroutine again, and finalPoint stays the
            // destination.
            if (!isChanged)
            {
                StartCoroutine(WaitForDestinationChange());
                isChanged = true;
            }
            anim.SetBool("walk", false);
            agent.Stop();
        }
        else
        {
            agent.Resume();
            agent.SetDestination(destination.transform.position);
            if (!run)
            {
                anim.SetBool("walk", true);
            }
            else
            {
                anim.SetBool("run", true);
                agent.speed = 5;
            }            
        }        
    }

    void ExchangeBag()
    {
        bag.transform.parent = OtherHand.transform;
        bag.transform.localPosition = Vector3.zero;
        bag.transform.localEulerAngles = new Vector3(90f, 0, 0);
    }

    /// <summary>
    /// The bag moves 1 second after arrival and the destination switches after 3 seconds in total.
    /// A missing bag skips only the handover.
    /// </summary>
    IEnumerator WaitForDestinationChange()
    {
        yield return new WaitForSeconds(1);
        if (bag)
        {
            ExchangeBag();
        }
        yield return new WaitForSeconds(2);
        destination = finalPoint;
        isChanged = false;
    }

    void ApplyDamage(float damage)
    {
        // Guards against extra hits, so each character is counted only once in killCount.
        if (dead)
            return;

        if (GetComponent<Animator>().enabled == true)
            GetComponent<Animator>().enabled = false;

        agent.Stop();
        // The object is destroyed after 2 seconds, which leaves the ragdoll visible briefly.
        Destroy(this.gameObject, 2);
        dead = true;
        SwitchRagdoll(transform.GetComponentsInChildren<Rigidbody>(), transform.GetComponentsInChildren<Collider>(), true);
        mgr.killCount++;
        // The last kill completes the level and skips the partner alert.
        if (mgr.killCount >= mgr.totalKillCount)
        {
            mgr.LevelComplete();
        }
        else if (otherMember && Vector3.Distance(transform.position, otherMember.transform.position) < 10f)
        {
            var script = otherMember.GetComponent<DamagingScript>();
            script.run = true;
            script.destination = script.finalPoint;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name.Equals("RunAway"))
        {
            mgr.LevelFailed();
        }        
    }

    /// <summary>
    /// With onOff true, child rigidbodies become dynamic and child colliders solid. The root's own
    /// Rigidbody and first Collider are skipped in both directions.
    /// </summary>
    void SwitchRagdoll(Rigidbody[] rbs, Collider[] cols, bool onOff)
    {
        foreach (var item in rbs)
        {
            if (item != GetComponent<Rigidbody>())
                item.isKinematic = !onOff;
        }
        foreach (var item in cols)
        {
            if (item != GetComponent<Collider>())
                item.isTrigger = !onOff;
        }
    }
}
