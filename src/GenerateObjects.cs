/*
 * At start, creates one copy of ObjectToGenerate at each spawn point and activates it. Flags then
 * adjust each copy: PoliceHitting gets finalPoint, an Animator trigger is chosen in rotation, the
 * copy is parented with its NavMeshAgent disabled, or its GrabShootingPoint uses the matching
 * change point.
 */
using UnityEngine;

public class GenerateObjects : MonoBehaviour {

    public Transform[] spawnPoints;
    public Transform[] parentObject;
    public Transform[] changePoints;
    public GameObject ObjectToGenerate;
    public GameObject finalPoint;
    public string[] triggers;

    public bool canChangeParent;
    public bool canChangeShootingPoint;

    public bool canTrigger= true;

    void Start ()
    {
        GenerateObject();
    }

    void GenerateObject()
    {
        // Copies 0 and 1 go under parentObject[0], and every later copy goes under
        // parentObject[1]. With four spawns, the parents are 0, 0, 1, 1.
        int parentIndex = 0;
        for (int i = 0; i < spawnPoints.Length; i++)
        {
            Vector3 position = spawnPoints[i].position;
            GameObject obj = Instantiate(ObjectToGenerate, position, spawnPoints[i].rotation);
            obj.SetActive(true);
            if (obj.GetComponent<PoliceHitting>())
            {
                obj.GetComponent<PoliceHitting>().objectToOpen = finalPoint;
            }
            if (canTrigger)
            {
                ChangeTriggers(obj);
            }
            if (canChangeParent)
            {
                // The offset is set before the agent is disabled, so it still applies if the agent
                // is turned back on.
                obj.GetComponent<UnityEngine.AI.NavMeshAgent>().baseOffset = .62f;
                obj.transform.parent = parentObject[parentIndex];
                if (i == 1)
                {
                    parentIndex++;
                }
                obj.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
            }
            if (canChangeShootingPoint)
            {
                // changePoints must have at least as many entries as spawnPoints, matched by
                // index.
                obj.GetComponent<GrabShootingPoint>().shootingPoint = changePoints[i];
            }
        }           
    }

    /// <summary>
    /// This keeps counting across calls, so the rotation continues from where the last enemy left
    /// off.
    /// </summary>
    int triggerCount;

    void ChangeTriggers(GameObject enemy)
    {
        // Returning on an empty array avoids a modulo by zero.
        if (triggers.Length == 0)
            return;
        // The triggers rotate in order. With triggers {a, b}, three enemies get a, b, a.
        int triggerIndex = triggerCount++ % triggers.Length;
        enemy.GetComponent<Animator>().SetTrigger(triggers[triggerIndex]);
    }
}
