/*
 * Catches the player inside this trigger while the manager reports a sign being stuck. It plays
 * the alarm, hides the joystick, stops the parent's sweep and shows the teacher.
 */
using UnityEngine;
using UnityEngine.AI;

public class CameraWatching : MonoBehaviour {

    public GameObject Teacher;
    public ScriptManager Mgr;
    bool isCaught;
    AudioSource source;

  void Start()
    {
        source = GetComponent<AudioSource>();
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // isCaught makes the catch run once; later stays fall to the else branch, which
            // silences the audio after the level fails.
            if (Mgr.isStickingSign && !isCaught)
            {
                print("pakra gaya");
                GetComponent<AudioSource>().Play();
                isCaught = true;
                Mgr.Joystick.SetActive(false);
                transform.parent.GetComponent<CameraRotateLeftRight>().StopRotation();
                Teacher.SetActive(true);
            }
            else if (Mgr.levelfailed)
            {
                source.Stop();
            }
        }
    }
}
