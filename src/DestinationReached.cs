/*
 * Acts as a trigger zone for the player. A final zone completes the level. Any other zone waits
 * until the ScriptManager's signCount reaches signCounter, then turns on the student's
 * CatchPlayer, activates the next task and destroys itself.
 */
using UnityEngine;

public class DestinationReached : MonoBehaviour {
    public GameObject nextTask;
    public GameObject Gm;
    public GameObject StudentObject;
    public bool isFinalTask;
    public int signCounter;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (isFinalTask)
            {
                Gm.GetComponent<ScriptManager>().LevelComplete();
            }
            else
            {
                var scr = Gm.GetComponent<ScriptManager>();
                // The check runs only on entry. With signCounter 3 and signCount 2, the player has
                // to leave and re-enter after the count rises.
                if (scr.signCount >= signCounter)
                {                   
                    if (StudentObject)
                    {
                        StudentObject.GetComponent<CatchPlayer>().enabled = true;
                    }
                    if (nextTask)
                    {
                        nextTask.SetActive(true);
                    }
                    // Removing the zone makes the success branch fire only once.
                    Destroy(gameObject);
                }                
            }
        }
    }  
}
