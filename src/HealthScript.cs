/*
 * Tracks health as damage arrives and shows it on a 0–1 slider. At zero or below, Blast runs once:
 * the rigidbody becomes dynamic, an explosion effect and sound spawn, the body is pushed, and a
 * player reports level failure to GM's ScriptManager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HealthScript : MonoBehaviour {

    public bool dead;
    public GameObject explosionFx;
    public GameObject explosionFxSound;
    public GameObject GM;
    public float health = 100f;
    public Slider healthBar;
    public bool isPlayer = true;
    public float explosionPower = 100f;
    public float explosionRadius = 5f;

    void ApplyExplosionForce()
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        rb.useGravity = true;
        rb.mass = 1;
        rb.isKinematic = false;
        // The explosion centre sits one unit below the body, so with the upward modifier of 2 the
        // push throws it up and away.
        Vector3 explosionPos = transform.position + new Vector3(0, -1, 0);
        
        InstantiateExplosionFx();
        InstantiateSound();
        rb.AddExplosionForce(explosionPower, explosionPos, explosionRadius, 2);
        rb.AddForce((Vector3.back + new Vector3(1,0,0)) * explosionPower/2);
    }

    void InstantiateExplosionFx()
    {
        GameObject explosion = Instantiate(explosionFx, transform.position, Quaternion.identity);
        // Parented so the effect follows the flying body.
        explosion.transform.parent = transform;
    }

    void InstantiateSound()
    {
        GameObject explosion_sound = Instantiate(explosionFxSound, transform.position, Quaternion.identity);
        Destroy(explosion_sound, 2);
    }

    IEnumerator WaitForExplosion(float time, Rigidbody rb)
    {
        yield return new WaitForSeconds(time);

        Vector3 explosionPos = transform.position;
        InstantiateExplosionFx();
        InstantiateSound();
        rb.AddExplosionForce(explosionPower, explosionPos, explosionRadius);
    }

    public void Blast()
    {
        // The dead flag makes every lethal hit after the first do nothing.
        if (dead)
            return;
        ScriptManager mgr = GM.GetComponent<ScriptManager>();

        dead = true;

        ApplyExplosionForce();
        if (isPlayer)
            mgr.LevelFailed();
    }

    public void ApplyDamage(float damageAmt)
    {
        health -= damageAmt;
        // Health is shown as a fraction of 100, so 100 minus 30 damage gives 0.7.
        healthBar.value = health / 100f;
        if (health <= 0)
            Blast();
    }
}
