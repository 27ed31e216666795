/*
 * Drives UI buttons by setting Time.timeScale, toggling UI containers and loading scenes. Play
 * starts frozen at timeScale 0 until OkPressed hides the objective panel; pausing also mutes the
 * GM object's AudioSource and requests an interstitial.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
public class ButtonControls : MonoBehaviour {

	public GameObject pauseContainer, gameUIContainer, loadingImage, objectiveContainer, GM;
	// Use this for initialization
	void Start () {
		Time.timeScale = 0;
	}
	
	public void TogglePauseScreen(bool isPaused)
	{
		print(isPaused);
		if (isPaused)
		{
			Time.timeScale = 0;
			ConsoliAds.Instance.ShowInterstitial(3);
		}
		else
		{
			Time.timeScale = 1;
		}
		GM.GetComponent<AudioSource>().enabled = !isPaused;
		pauseContainer.SetActive(isPaused);
		gameUIContainer.SetActive(!isPaused);

	}

	public void Restart()
	{
		loadingImage.SetActive(true);
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	public void LoadMenu()
	{
		Time.timeScale = 1;
		if (GameObject.Find("SoundManager"))
		{
			GameObject.Find("SoundManager").GetComponent<AudioSource>().Play();
		}

		SceneManager.LoadScene("MainMenu");
	}

	public void NextLevel()
	{
		loadingImage.SetActive(true);
		// Time is resumed first because the scaled two-second wait below never finishes at
		// timeScale 0.
		Time.timeScale = 1;
		ConsoliAds.Instance.ShowInterstitial(1);
		StartCoroutine(WaitForLevelSelection());
	}

	IEnumerator WaitForLevelSelection()
	{
		yield return new WaitForSeconds(2);
		SceneManager.LoadScene("LevelSelect");
	}

	public void OkPressed()
	{
		objectiveContainer.SetActive(false);
		// Level 9 delays the game UI by seven scaled seconds, which only start counting once
		// timeScale becomes 1 below.
		if (!GM.GetComponent<ScriptManager>().level.Equals(9))
		{
			gameUIContainer.SetActive(true);
		}
		else
		{
			Level9Settings();
		}
		Time.timeScale = 1;
	}

	void Level9Settings()
	{
		print("aya");
		StartCoroutine(WaitForControls());
	}

	IEnumerator WaitForControls()
	{
		yield return new WaitForSeconds(7);
		gameUIContainer.SetActive(true);
	}
}
