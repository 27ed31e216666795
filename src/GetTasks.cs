/*
 * When the player enters the trigger, the game UI is swapped for the objective panel, the sneak
 * button appears, and the text set in Start is written to the panel's first child Text. This
 * trigger object is removed one second later.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetTasks : MonoBehaviour {

    public GameObject objectivePanel;
	public GameObject gameUIPanel;
    public GameObject sneakBtn;

    string Objective = string.Empty;

	void Start () {
        Objective = "Go and kill two person to join our team. \nHint : Go towards enemy with sneaking otherwise they will attack you.";
	}

    void OnTriggerEnter(Collider other)
    {
		if (other.CompareTag ("Player")) {
			gameUIPanel.SetActive (false);
            sneakBtn.SetActive(true);

			//Show Objective panel
			objectivePanel.GetComponentInChildren<Text>().text = Objective;

			objectivePanel.SetActive(true);
			Destroy (this.gameObject,1);
		}
    }
}
