/*
 * Fires one Animator trigger named by boolName at start, and nothing when the name is empty.
 */
using UnityEngine;

public class ChangeAnimationState : MonoBehaviour {

    public string boolName = string.Empty;

    void Start() {
        if (!string.IsNullOrEmpty(boolName)){
            ChangeAnimation();
        }
    }

    void ChangeAnimation() {
        GetComponent<Animator>().SetTrigger(boolName);
    }
}
