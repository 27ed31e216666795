/*
 * ApplyDamage lowers health; at zero or below it clamps health to 0, sets die, ignores later hits
 * and fails the level through GameManager.
 */
using UnityEngine;

public class PlayerHealth : MonoBehaviour
{
    public float health = 100f;
    [HideInInspector]
    public bool die;

    // The message an enemy's shot sends.
    void ApplyDamage(float damage)
    {
        if (die)
            return;
        health -= damage;
        if (health <= 0)
        {
            health = 0;
            die = true;
            GameObject.Find("GameManager").GetComponent<ScriptManager>().LevelFailed();
        }
    }
}
