/*
 * Turns this object toward the first of the ScriptManager's destinations each frame, keeping its
 * roll at zero. It moves a light onto that destination, shown only while the target is active.
 * When the list runs out, both this object and the light are turned off.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour {

    public Transform Target;
    public GameObject GameManager;
    public GameObject destinationLight;
    ScriptManager mgr;

    void Start () {
        mgr = GameManager.GetComponent<ScriptManager>();
    }

    void Update ()
    {
        SetTarget();
        this.transform.LookAt(Target);
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0);
    }

    void SetTarget()
    {
        if (mgr.destinations.Count > 0)
        {
            // Only the head entry is dropped, one per frame. Any later destroyed entries are
            // removed on following frames once they reach the front.
            if (mgr.destinations[0] == null)
            {
                mgr.destinations.RemoveAt(0);
                if (mgr.destinations.Count <= 0)
                {
                    return;
                }
            }
            Target = mgr.destinations[0];
            destinationLight.transform.position = mgr.destinations[0].position;
            // The light follows the target's own active state, so an inactive destination keeps
            // the arrow but shows no light.
            destinationLight.SetActive(Target.gameObject.activeSelf);
        }
        else
        {
            // Once this object is inactive, its Update no longer runs, so it does not turn itself
            // back on when destinations are added.
            gameObject.SetActive(false);
            destinationLight.SetActive(false);
        }
    }
}
