/*
 * Makes an enemy in a food fight. After a random 1–3 second delay it starts its attack animation
 * facing Target. ThrowFruit launches a projectile aimed 4 units above Target. Each paper hit turns
 * it toward Player and costs 25 health. The fourth hit turns it into a ragdoll, adds a kill to the
 * ScriptManager, and either completes the level or shows how many enemies remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class FoodFightingAI : MonoBehaviour {

    public Transform Target;
    public Transform spawnPoint;
    public Transform Player;
    public GameObject healthBar;
    public GameObject gameManager;
    public GameObject bloodObj;
    public GameObject objectToThrow;
    Animator anim;
    bool die;

    public float health = 100;
    public float throwingForce = 20f;
    float damageAmount = 25;
    

    // Use this for initialization
    void Start () {
        anim = GetComponent<Animator>();
        SwitchRagdoll(transform.GetComponentsInChildren<Rigidbody>(), transform.GetComponentsInChildren<Collider>(), false);
        StartCoroutine(WaitForAttackStart());
    }

    IEnumerator WaitForAttackStart()
    {
        // The integer Random.Range excludes its upper bound, so the delay is 1, 2 or 3 seconds.
        int rand = UnityEngine.Random.Range(1, 4);
        yield return new WaitForSeconds(rand);
        StartAttack();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Paper"))
        {
            print("yahan");
            // The paper's BoxCollider becomes solid, so the same paper does not enter as a trigger
            // again.
            other.GetComponent<BoxCollider>().isTrigger = false;
            Target = this.Player;
            transform.LookAt(Target);
            ApplyDamage();
        }
        else if (other.CompareTag("EnemyFruit"))
        {
            print("apas me");
            other.GetComponent<BoxCollider>().isTrigger = false;
        }   
    }

    void StartAttack()
    {
        anim.SetBool("attack",true);
        transform.LookAt(Target);
    }

    public void ThrowFruit()
    {
        transform.LookAt(Target);
        // The direction is not normalized, so the force grows with distance. A target 10 units
        // away at the spawn height gives about (10, 4, 0) × 20.
        var dir = (-spawnPoint.position + (Target.position + new Vector3(0, 4f, 0)));
        GameObject obj = Instantiate(objectToThrow, spawnPoint.position, Quaternion.identity);
        // The spawned projectile is made non-kinematic before the impulse, so the force moves it.
        obj.GetComponent<Rigidbody>().isKinematic = false;
        obj.GetComponent<Rigidbody>().AddForce(dir*throwingForce,ForceMode.Impulse);
        // Thrown projectiles are removed after 4 seconds whether or not they hit.
        Destroy(obj, 4f);      
    }

    public void ApplyDamage()
    {
        // Health goes 100 → 75 → 50 → 25 → 0, so the fourth hit kills.
        health -= damageAmount;

        if (health <= 0)
        {
            health = 0;
            Die();
        }
        else
        {
            anim.SetTrigger("attacked");
        }
        healthBar.transform.localScale = new Vector3(1, health / 100, 1f);
    }

    private void Die()
    {
        // die is set after the death steps run, and it stops any later hit from counting another
        // kill.
        if (!die)
        {
            SetDieScene();
            SwitchRagdoll(transform.GetComponentsInChildren<Rigidbody>(), transform.GetComponentsInChildren<Collider>(), true);
            CheckLastKilled();
            die = true;
            // Hides the bar's parent, which takes the whole health bar display off screen.
            healthBar.transform.parent.gameObject.SetActive(false);
        }
    }

    void SetDieScene()
    {
        anim.enabled = false;
        GetComponent<Collider>().enabled = false;
    }

    void CheckLastKilled()
    {
        var scr = gameManager.GetComponent<ScriptManager>();
        scr.killCount++;
        if (scr.killCount >= scr.totalKillCount)
        {
            scr.LevelComplete();
        }
        else
        {
            // For example, totalKillCount 5 and killCount 2 show "3 more to go".
            string text = (scr.totalKillCount - scr.killCount) + " more to go";
            GetComponent<ShowDescription>().Show(text);
        }
    }

    void SwitchRagdoll(Rigidbody[] rbs, Collider[] cols, bool onOff)
    {
        foreach (Rigidbody item in rbs)
        {
            if (item != GetComponent<Rigidbody>())
                item.isKinematic = !onOff;
        }
        foreach (Collider item in cols)
        {
            // Unlike a component comparison, this skips every collider on the root object and
            // switches only colliders on child objects.
            if (item.gameObject != gameObject)
                item.isTrigger = !onOff;
        }
    }
}
