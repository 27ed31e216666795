/*
 * Drives a shop screen with two tabs, players and weapons. Each tab is a pair of parallel arrays
 * in which an item and its upgrade panel share an index. Purchases and selections are kept in
 * PlayerPrefs, and the coin total is loaded at start and written back after each purchase. Next
 * and Back step through the current tab, hiding the old item before showing the new one, and
 * switching tabs resets to the first item.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

public class CarShopScript : MonoBehaviour {

	public GameObject[] Players, playerUpgrades, weapons, weaponUpgrades;
	public GameObject btnBack,btnNext,warningPanel, parentObject;
    public Text coinsText;
    int currentIndex;
    bool isPlayers = true;
    [HideInInspector]
    public int totalCoins;

    void Start ()
	{
        Time.timeScale = 1;
        totalCoins = PlayerPrefs.GetInt("TotalCoins", 0);
        RefreshUpgrades();
    }

	/// <summary>
	/// Loops over the length of playerUpgrades for both lists, so weaponUpgrades needs at least as
	/// many entries. In each bought upgrade panel, child 0 is hidden and child 1 shown.
	/// </summary>
	public void RefreshUpgrades() {
		for (int i = 0; i < playerUpgrades.Length; i++)
		{
			bool playerUpgraded = PlayerPrefs.GetInt("UpgradedPlayer" + i, 0) > 0;
			bool weaponUpgraded = PlayerPrefs.GetInt("UpgradedWeapon" + i, 0) > 0;
			if (playerUpgraded)
			{
				playerUpgrades[i].transform.GetChild(0).gameObject.SetActive(false);
				playerUpgrades[i].transform.GetChild(1).gameObject.SetActive(true);
			}

			if (weaponUpgraded)
			{
				weaponUpgrades[i].transform.GetChild(0).gameObject.SetActive(false);
				weaponUpgrades[i].transform.GetChild(1).gameObject.SetActive(true);
			}
		}

		coinsText.text = totalCoins.ToString();
	}
	
	/// <summary>
	/// There is no bounds check here; the index stays in range only because SetThingsActive hides
	/// Next on the last item and Back on the first.
	/// </summary>
	public void GoNext()
	{
		SetThingsDeActive(currentIndex);
		SetThingsActive(currentIndex + 1);
	}

	public void GoBack()
	{
		SetThingsDeActive(currentIndex);
		SetThingsActive(currentIndex - 1);
	}

	void SetThingsActive(int index)
	{
        print(index);
        if (isPlayers)
        {
            // Example with three items: index 2 is the last, so Next is hidden, while index 1
            // keeps it shown.
            if (index >= Players.Length - 1) // <= Used only f for *Next*, as we need an object > currentOne[To show more right]
            {
                btnNext.SetActive(false);
            }
            else
            {
                btnNext.SetActive(true);
            } 
        }
        else
        {
            if (index >= weapons.Length - 1) // <= Used only f for *Next*, as we need an object > currentOne[To show more right]
            {
                btnNext.SetActive(false);
            }
            else
            {
                btnNext.SetActive(true);
            }
        }

        if (index <= 0) // <= Used only f for *Back*, as we need an object < currentOne[To show more left]
        {
            btnBack.SetActive(false);
        }
        else
        {
            btnBack.SetActive(true);
        }				
			

		if (isPlayers)
		{
            Players[index].SetActive(true);
            playerUpgrades[index].SetActive(true);
		}
		else
		{
            weapons[index].SetActive(true);
            weaponUpgrades[index].SetActive(true);
        }
       


		currentIndex = index;
	}

    void SetThingsDeActive(int index) {
        if (isPlayers)
        {
            Players[index].SetActive(false);
            playerUpgrades[index].SetActive(false);
        }
        else
        {
            weapons[index].SetActive(false);
            weaponUpgrades[index].SetActive(false);
        }
    }

	/// <summary>
	/// Expects the index and the price in one string separated by a space, such as "2 500". With
	/// 700 coins, that marks item 2 of the current tab as bought and leaves 200. Text that is not a
	/// number makes int.Parse throw.
	/// </summary>
	public void UnlockCar(string carParams)
	{
		string[] param = carParams.Split(' '); // Intergers 1,2;
		int carIndex = int.Parse(param[0]);
		int carPrice = int.Parse(param[1]);
        print("up no " + carIndex + " price " + carPrice);
		if (totalCoins >= carPrice)
		{
            if (isPlayers)
            {
                PlayerPrefs.SetInt("UpgradedPlayer" + carIndex, 1);
            }
            else
            {
                PlayerPrefs.SetInt("UpgradedWeapon" + carIndex, 1);
            }
			totalCoins -= carPrice;
			PlayerPrefs.SetInt("TotalCoins", totalCoins);
			RefreshUpgrades();
		}
		else
		{
			warningPanel.SetActive(true);
		}
	} // func ends


	/// <summary>
	/// Stores the choice under the key for the current tab, saves, and loads the level select
	/// scene.
	/// </summary>
	public void SelectCar(int carIndex)
	{
        if (isPlayers)
        {
            PlayerPrefs.SetInt("SelectedPlayer", carIndex);
        }
        else
        {
            PlayerPrefs.SetInt("SelectedWeapon", carIndex);
        }
		PlayerPrefs.Save();
		SceneManager.LoadScene("LevelSelect");
	}

	public void OkPressed()
	{
		warningPanel.SetActive(false);
	}

	public void WatchRewardedVideo(){
		ConsoliAds.Instance.ShowRewardedVideo (6);
	} // func ends

    /// <summary>
    /// Returns early if that tab is already open. Otherwise only the first item of the new tab is
    /// shown and the whole other tab is hidden. isPlayers changes last, so later calls use the
    /// arrays of the tab just picked.
    /// </summary>
    public void OpenRespectiveInventory(bool isPlayer){
        if (isPlayers.Equals(isPlayer))
        {
            return;
        }

        currentIndex = 0;
        btnNext.SetActive(true);
        btnBack.SetActive(false);

        if (isPlayer)
        {
            ToggleThings(true, Players[0]);
            ToggleThings(true, playerUpgrades[0]);
            ToggleThings(false, weapons);
            ToggleThings(false, weaponUpgrades);
        }
        else
        {
            ToggleThings(true, weapons[0]);
            ToggleThings(true, weaponUpgrades[0]);
            ToggleThings(false, Players);
            ToggleThings(false, playerUpgrades);
        }

        isPlayers = isPlayer;
    }

    void ToggleThings(bool activate, GameObject obj) {
        obj.SetActive(activate);
    }
    void ToggleThings(bool activate, GameObject[] objs) {
        foreach (var obj in objs)
        {
            obj.SetActive(activate);
        }
    }

	public void BackToMain()
	{
		SceneManager.LoadScene("MainMenu");
	}
}
