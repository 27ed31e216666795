/*
 * Chases the target on the NavMesh while it is not sneaking and the level is not complete, and
 * fails the level when close enough. The agent and the run animation are switched off whenever the
 * chase stops, so the shout plays again at the start of each new chase.
 */
using UnityEngine;
using UnityEngine.AI;

public class CatchPlayer : MonoBehaviour
{

    public Transform Target,GM;
    NavMeshAgent agent;
    Animator anim;
    AudioSource mySource;
    public AudioClip heyClip;
    bool isCaught, isAnimSet;
    public float caughtRange = 1, maxRange = 200;
    PlayerSneaking playerSneak;
    ScriptManager mgr;


    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        mySource = GetComponent<AudioSource>();
        mgr = GM.GetComponent<ScriptManager>();
        playerSneak = Target.GetComponent<PlayerSneaking>();
    }
    void Update()
    {
        float distance = Vector3.Distance(transform.position, Target.position);

        // With the defaults caughtRange 1 and maxRange 200, the player is caught at 0.8 units,
        // chased at 50, and left alone at 250. After a catch, isCaught sends close distances to
        // the stop branch instead.
        if (!playerSneak.sneak && !mgr.levelcomplete)
        {
            if (distance <= caughtRange && !isCaught) // to shoot
            {
                StopPlayer();
                transform.LookAt(Target);
                Target.LookAt(transform);
                isCaught = true;
                Target.GetComponent<Animator>().SetTrigger("sad");
                mgr.failedText.text = "You have been caught.";
                mgr.LevelFailed();
            }
            else if (distance > caughtRange && distance < maxRange) // to chase
            {
                agent.enabled = true;
                agent.SetDestination(Target.position);
                if (!isAnimSet)
                {
                    ToggleAnimation(true);
                    isAnimSet = true;
                    SetSound();
                }
            }
            else
            {
                StopPlayer();
            }
        }
        else
        {
            StopPlayer();
        }
    } // func ends

    #region func begins

    void StopPlayer()
    {
        // The agent is stopped and disabled only while it is enabled, so repeated calls do nothing
        // extra.
        if (agent.enabled)
        {
            agent.Stop();
            agent.enabled = false;
        }
        if (isAnimSet)
        {
            ToggleAnimation(false);
            isAnimSet = false;
        }
    }

    void SetSound()
    {
        mySource.clip = heyClip;
        mySource.Play();
    }

    void ToggleAnimation(bool currentState)
    {
        anim.SetBool("run", currentState);
    }
    #endregion
}
