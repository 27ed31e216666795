/*
 * Makes an armed enemy that shoots the ScriptManager's player while in range and in raycast sight.
 * It takes damage from player melee or ApplyDamage and becomes a ragdoll when health runs out.
 * Update does the work each frame: it stops while paused or not attacked, sets the shoot animation
 * when the player is alive and the level is unfinished, and Shoot fires prefabs and sends damage
 * on separate countdown timers. Each death adds to the kill count. The final kill slows time,
 * points the camera at this enemy, switches back to the player and completes the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyShooting : MonoBehaviour {

    public Transform target;
    public Transform rayOrigin;
    public Transform muzzlePoint;
    public GameObject muzzle;
    public GameObject healthBar;
    public GameObject GameManager;
    public GameObject bullet;
    public GameObject mainCam;
    public GameObject bloodObj;
    public GameObject incomingEffect;
    private bool playerDie;
    Animator anim;

    [HideInInspector]    
    public bool enemySpotted;
    [HideInInspector]    
    public bool die;

    public AudioClip dieSound;
    public float health = 100f;
    public float range = 30;
    public float bulletForce = 1f;
    public float shootingTime = 1f;
    public float damageAmt = 2;
    public float damageTime = 1f;

    /// <summary>
    /// This counts down only on frames where the enemy is shooting. It gates the blood effect and
    /// restarts at 0.75 after each one.
    /// </summary>
    float bloodTime = 1;

    /// <summary>
    /// Both timers start at 1, so the first shot and the first damage come only after about a
    /// second of aimed countdown.
    /// </summary>
    float shootingtimer = 1f;
    float damageTimer = 1f;
    [HideInInspector]
    public bool attacked = true;

    void Start()
    {
        var scr = GameManager.GetComponent<ScriptManager>();
        target = scr.player.transform;        
        anim = GetComponent<Animator>();
        SwitchRagdoll(transform.GetComponentsInChildren<Rigidbody>(), transform.GetComponentsInChildren<Collider>(), false);
        SetDamageAmount();
    }

    void SetDamageAmount()
    {
        // Levels below 5 leave both values as they are. With the defaults, level 7 gives damageAmt
        // 2 + 2 = 4 and damageTime 1.5.
        int level = PlayerPrefs.GetInt("level", 1);
        damageAmt += level >= 5 ? level - 5 : 0;
        damageTime += level >= 5 ? 0.5f : 0;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "PlayerHand" && !die)
        {
            // A hand touch only deals 10 damage while one of HeroCtrl's attack flags is set.
            if (target.GetComponent<HeroCtrl>().doAtk1Down || target.GetComponent<HeroCtrl>().doAtk1)
            {
                ApplyDamage(10);
            }
        }
    }

    void Update()
    {
        // While time is stopped the gun audio is silenced and nothing else runs.
        if (Time.timeScale == 0)
        {
            GetComponent<AudioSource>().Stop();
            return;
        }

        if (!target || !attacked)
            return;

        if (attacked && GetComponent<ArmedEnemyShootingPoint>())
        {
            GetComponent<ArmedEnemyShootingPoint>().enabled = true;
        }

        playerDie = target.GetComponent<PlayerHealth>().die;
        var scr = GameManager.GetComponent<ScriptManager>();
       
        if (CheckTarget() && !die && !playerDie && (!scr.levelcomplete && !scr.levelfailed))
        {
            // No shooting happens while the rifle run animation is active.
            if (!anim.GetBool("run_rifle"))
            {
                anim.SetBool("shoot", true);
                Shoot();
                bloodTime -= Time.deltaTime;
            }
        }
        else
        {
            anim.SetBool("shoot", false);
            GetComponent<AudioSource>().Stop();
        }

        // This is checked every frame, so health that reaches 0 through ApplyDamage triggers Die
        // on the next Update.
        if (health <= 0)
        {
            Die();
        }
    }

    bool CheckTarget()
    {
        if (Vector3.Distance(transform.position, target.position) > range)
        {
            return false;
        }
        return true;
    }

    void Shoot()
    {        
        var direction = target.position - transform.position;
        Vector3 origin = rayOrigin.position;
        RaycastHit hit;
        // The direction is taken from the enemy's root, but the ray starts at rayOrigin and
        // reaches 100 units. The player counts as seen only if it is the first thing hit.
        if (Physics.Raycast(origin, direction, out hit, 100))
        {
            transform.LookAt(target);
            Debug.DrawRay(origin, direction);

            if (hit.transform.CompareTag("Player"))
            {
                // Shots and damage happen only once the Animator is in "rifle_shoot", not during
                // the transition into it.
                if (anim.GetCurrentAnimatorStateInfo(0).IsName("rifle_shoot"))
                {
                    enemySpotted = true;
                    StartShooting(hit.transform);
                    HandleDamage(hit.transform);
                }
            }
        }
    }

    void StartShooting(Transform hitTransform)
    {
        // The firing frame resets the timer without subtracting time. With shootingTime 1, there
        // is one shot after each second of countdown plus one frame.
        if (shootingtimer <=0)
        {
            Vector3 direction = (-transform.position + hitTransform.position).normalized;
            InstantiatePrefab(muzzle, muzzlePoint, Vector3.zero);
            InstantiatePrefab(bullet, muzzlePoint, direction);
            shootingtimer = shootingTime;
        }
        else
        {
            shootingtimer -= Time.deltaTime;
        }
    }

    void InstantiatePrefab(GameObject prefab, Transform origin,Vector3 direction)
    {
        // The prefab keeps its own rotation. Objects with a Rigidbody get an impulse of direction
        // times bulletForce, and other objects are parented to the enemy so they move with it.
        GameObject obj = Instantiate(prefab, origin.position, prefab.transform.rotation);
        if (obj.GetComponent<Rigidbody>())
        {
            obj.GetComponent<Rigidbody>().AddForce(direction*bulletForce, ForceMode.Impulse);
        }
        else
        {
            obj.transform.parent = transform;
        }        
    }

    void HandleDamage(Transform hitTransform)
    {
        if (damageTimer <= 0)
        {
            // DontRequireReceiver means no error if the hit object has no ApplyDamage.
            hitTransform.SendMessage("ApplyDamage", damageAmt, SendMessageOptions.DontRequireReceiver);
            damageTimer = damageTime;            
        }
        else
        {
            damageTimer -= Time.deltaTime;
        }
    }

    void ApplyDamage(float damage)
    {
        // A hit at 0 health only calls Die, so no damage animation and no negative health.
        if (health <= 0)
        {
            Die();
        }
        else if (health >= 0)
        {
            if (bloodTime <= 0)
            {
                BloodEffect();
                bloodTime = 0.75f;
            }

            GetComponent<Animator>().SetTrigger("attacked");
            // Health is clamped at 0. With health 5 and damage 10 it becomes 0 rather than -5.
            if (health-damage > 0)
            {
                health = health - damage;
            }
            else
            {
                health = 0;
            }
        }

        if (!attacked)
        {
            attacked = true;
            // This assumes the component exists; Update checks for it, but this line does not.
            GetComponent<ArmedEnemyShootingPoint>().enabled = true;
        }

        if (healthBar)
        {
            // Assumes a maximum of 100. For example, health 40 gives a bar height of 0.4.
            healthBar.transform.localScale = new Vector3(1, health / 100, 1.52f);
        }        
    }

    void Die()
    {
        if (!die)
        {
            die = true;
            // The muzzle prefab needs a Renderer.
            muzzle.GetComponent<Renderer>().enabled = false;
            GetComponent<AudioSource>().Stop();
            // Die stops the AudioSource first, so the one-shot death clip always starts in
            // SetSound.
            SetSound(dieSound, false, 1);
            SetDieScene();
            SwitchRagdoll(transform.GetComponentsInChildren<Rigidbody>(), transform.GetComponentsInChildren<Collider>(), true);
            CheckForCameraChanging();
        }
    }

    void SetDieScene()
    {
        GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        anim.enabled = false;
        GetComponent<BoxCollider>().enabled = false;
        // The enemy needs both a BoxCollider and a SphereCollider.
        GetComponent<SphereCollider>().enabled = false;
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
            if (item != GetComponent<Collider>())
                item.isTrigger = !onOff;
        }
    }

    void SetSound(AudioClip clip, bool isloop, float vol)
    {
        AudioSource aud = GetComponent<AudioSource>();
        aud.clip = clip;
        aud.loop = isloop;
        aud.volume = vol;
        if (!aud.isPlaying)
        {
            aud.Play();
        }
    }

    void CheckForCameraChanging()
    {
        var scr = GameManager.GetComponent<ScriptManager>();
        // The kill count is shared with other enemies through ScriptManager, so only the last
        // death reaches the camera sequence.
        scr.killCount++;
        if (scr.killCount >= scr.totalKillCount)
        {
            StartCoroutine(WaitForChangingCamera(3f));
        }
        else
        {
            Destroy(gameObject, 3f);
        }
    }

    IEnumerator WaitForChangingCamera(float time)
    {
        // WaitForSeconds uses scaled time. After timeScale drops to 0.6, the 3-second wait takes
        // about 5 real seconds.
        yield return new WaitForSeconds(0.5f);
        LastKilledEffect(0.6f, true,transform);
        yield return new WaitForSeconds(time);
        LastKilledEffect(1f, false,target);
        ScriptManager mgr = GameObject.Find("GameManager").GetComponent<ScriptManager>();
        mgr.LevelComplete();
        Destroy(this.gameObject, 2);

    }

    void LastKilledEffect(float scale , bool active,Transform currentTar)
    {
        // This sets the global time scale, so the slowdown affects the whole game until the player
        // view sets it back to 1.
        Time.timeScale = scale;
        incomingEffect.SetActive(active);
        if (currentTar!= target)
        {
            SetCamera(currentTar, 4f, 1f, 180f);
        }
        else
        {
            // The player needs a child named "Origin" for the closer follow view.
            SetCamera(currentTar.FindChild("Origin"), 1f, .5f, 0);
        }
    }

    void SetCamera(Transform curTar, float dist, float height, float angle)
    {
        var cam = mainCam.GetComponent<SmoothFollow>();
        cam.target = curTar;
        cam.distance = dist;
        cam.height = height;
        cam.angle = angle;

    }
    void BloodEffect()
    {
        // The blood effect appears 1 unit above the enemy's root and disappears after 2 seconds.
        GameObject blood = Instantiate(bloodObj,transform.position+new Vector3(0,1),transform.rotation);
        Destroy(blood, 2);
    }
}
