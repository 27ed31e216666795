/*
 * Checks the UI scripts in built scenes: the objective briefing, letter-by-letter text, pause and
 * level menus, the shop, and the rule for ending a level. Each test wires panels and buttons onto
 * a component, advances the scene with Host.Frame or Host.Play, and asserts on active flags,
 * Time.timeScale, saved PlayerPrefs and the name of the active scene. Ad requests are checked
 * through the strings recorded on ConsoliAds.Instance.asked.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The panels, menus and shop, and how a level ends.
public class MenuTests : SceneTest
{
    [Fact]
    public void ObjectiveBriefingShowsWhenThePlayerWalksIn()
    {
        // The briefing is a trigger; a plain object with a collider does not set it off, and the
        // game UI stays active.
        GetTasks tasks = Trigger<GetTasks>(Make("Tasks"));
        tasks.gameUIPanel = Make("GameUI");
        tasks.sneakBtn = Make("Sneak", active: false);
        tasks.objectivePanel = Make("Objective", active: false);
        Text objective = Label(tasks.objectivePanel);
        Make("Student").AddComponent<BoxCollider>();
        Host.Frame();
        Assert.True(tasks.gameUIPanel.activeSelf);

        // Once the player walks in, the game UI is hidden, the sneak button and objective are
        // shown, and about a second later the trigger object is destroyed.
        Player();
        Host.Frame();
        Assert.False(tasks.gameUIPanel.activeSelf);
        Assert.True(tasks.sneakBtn.activeSelf);
        Assert.True(tasks.objectivePanel.activeSelf);
        Assert.StartsWith("Go and kill two person", objective.text);
        Host.Play(1.1f);
        Assert.False(tasks);
    }

    [Fact]
    public void TextIsTypedLetterByLetterOnScaledOrRealTime()
    {
        AnimateText typer = Make("Typer").AddComponent<AnimateText>();
        AudioSource source = typer.gameObject.AddComponent<AudioSource>();
        typer.letterType = new AudioClip();
        typer.okBtn = Make("OK").AddComponent<Button>();
        typer.okBtn.interactable = false;
        Text scaled = Make("Scaled").AddComponent<Text>(), real = Make("Real").AddComponent<Text>();
        Host.Frame();
        // With time stopped, only the real-time call makes progress; the scaled call types nothing
        // until timeScale is 1 again.
        Time.timeScale = 0;
        typer.DoTypeLetters("Hi!", scaled, false);
        typer.DoTypeLetters("Hi!", real, true);

        // At 0.06 one letter of "Hi!" is shown and the letter sound plays; by 0.18 all three are
        // shown and the OK button becomes interactable.
        Host.Play(0.06f);
        Assert.Equal("H", real.text);
        Assert.True(source.isPlaying);
        Assert.False(typer.okBtn.interactable);
        Host.Play(0.12f);
        Assert.Equal("Hi!", real.text);
        Assert.True(typer.okBtn.interactable);
        Assert.Equal("", scaled.text);
        Time.timeScale = 1;
        Host.Play(0.2f);
        Assert.Equal("Hi!", scaled.text);
    }

    [Fact]
    public void MenusRunPauseAndOpenTheNextLevel()
    {
        ButtonControls buttons = new GunfightLevel().buttons;
        ScriptManager manager = buttons.GetComponent<ScriptManager>();
        // After the first frame time is stopped while the briefing is open, and OK starts it
        // again.
        Host.Frame();
        Assert.Equal(0, Time.timeScale);

        buttons.OkPressed();
        Assert.False(buttons.objectiveContainer.activeSelf);
        Assert.True(buttons.gameUIContainer.activeSelf);
        Assert.Equal(1, Time.timeScale);

        // Pausing stops time, swaps the game UI for the pause panel, turns off the manager's audio
        // and requests an interstitial; resuming reverses each of these.
        buttons.TogglePauseScreen(true);
        Assert.Equal(0, Time.timeScale);
        Assert.True(buttons.pauseContainer.activeSelf);
        Assert.False(buttons.gameUIContainer.activeSelf);
        Assert.False(manager.GetComponent<AudioSource>().enabled);
        Assert.Equal(new[] { "interstitial 3" }, ConsoliAds.Instance.asked);
        buttons.TogglePauseScreen(false);
        Assert.Equal(1, Time.timeScale);
        Assert.False(buttons.pauseContainer.activeSelf);
        Assert.True(buttons.gameUIContainer.activeSelf);
        Assert.True(manager.GetComponent<AudioSource>().enabled);

        // NextLevel shows the loading image at once; the scene is still "Game" at 1.9 and
        // "LevelSelect" by 2.1, which also destroys the manager.
        buttons.NextLevel();
        Assert.True(buttons.loadingImage.activeSelf);
        Assert.Equal("interstitial 1", ConsoliAds.Instance.asked.Last());
        Host.Play(1.9f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Host.Play(0.2f);
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
        Assert.False(manager);
    }

    [Fact]
    public void MenuBranches_Level9GetsItsControlsLater_RestartAndMenuLoadScenes()
    {
        // At saved level 9, time runs after OK but the game controls only appear between 6.9 and
        // 7.1.
        PlayerPrefs.SetInt("level", 9);
        ButtonControls buttons = new GunfightLevel().buttons;
        ScriptManager manager = buttons.GetComponent<ScriptManager>();
        Host.Frame();
        buttons.OkPressed();
        Assert.Equal(1, Time.timeScale);
        Host.Play(6.9f);
        Assert.False(buttons.gameUIContainer.activeSelf);
        Host.Play(0.2f);
        Assert.True(buttons.gameUIContainer.activeSelf);

        // Restart reloads "Game" straight away, destroying the current objects.
        buttons.Restart();
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.False(manager);

        // LoadMenu plays the SoundManager's audio and resets timeScale to 1 before opening
        // "MainMenu".
        AudioSource sound = Make("SoundManager").AddComponent<AudioSource>();
        Time.timeScale = 0;
        buttons.LoadMenu();
        Assert.True(sound.isPlaying);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Three shop items, of which only the first is active; each has a Locked child at index 0,
    /// active, and an Unlocked child at index 1, inactive.
    /// </summary>
    static GameObject[] Items(string kind) => Enumerable.Range(0, 3).Select(i =>
    {
        GameObject item = Make(kind + i, active: i == 0);
        Make("Locked", parent: item.transform);
        Make("Unlocked", parent: item.transform, active: false);
        return item;
    }).ToArray();

    [Fact]
    public void ShopStepsThroughItemsUnlocksAndSelects()
    {
        PlayerPrefs.SetInt("TotalCoins", 150);
        CarShopScript shop = Make("Shop").AddComponent<CarShopScript>();
        shop.Players = Items("Player");
        shop.playerUpgrades = Items("PlayerUpgrade");
        shop.weapons = Items("Weapon");
        shop.weaponUpgrades = Items("WeaponUpgrade");
        shop.btnBack = Make("Back", active: false);
        shop.btnNext = Make("Next");
        shop.warningPanel = Make("Warning", active: false);
        shop.coinsText = Make("Coins").AddComponent<Text>();
        Host.Frame();
        Assert.Equal("150", shop.coinsText.text);
        // Stepping to item 1 shows both Back and Next; at item 2, the last, Next is hidden.
        shop.GoNext();
        Assert.False(shop.Players[0].activeSelf);
        Assert.True(shop.Players[1].activeSelf && shop.playerUpgrades[1].activeSelf);
        Assert.True(shop.btnBack.activeSelf && shop.btnNext.activeSelf);
        shop.GoNext();
        Assert.False(shop.btnNext.activeSelf);

        // UnlockCar reads an index and a price from one string: a price of 151 is more than the
        // 150 coins held, so it shows the warning and saves no unlock.
        shop.UnlockCar("2 151");
        Assert.True(shop.warningPanel.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("UpgradedPlayer2", 0));
        shop.OkPressed();
        Assert.False(shop.warningPanel.activeSelf);
        // A price of 100 unlocks item 2, leaving 150 - 100 = 50 coins and swapping Locked for
        // Unlocked; a price of exactly 50 is still affordable.
        shop.UnlockCar("2 100");
        Assert.Equal(1, PlayerPrefs.GetInt("UpgradedPlayer2", 0));
        Assert.Equal(50, PlayerPrefs.GetInt("TotalCoins", 0));
        Assert.Equal("50", shop.coinsText.text);
        Assert.False(shop.playerUpgrades[2].transform.GetChild(0).gameObject.activeSelf);
        Assert.True(shop.playerUpgrades[2].transform.GetChild(1).gameObject.activeSelf);
        shop.UnlockCar("0 50");
        Assert.True(shop.playerUpgrades[0].transform.GetChild(1).gameObject.activeSelf);

        // Switching to weapons restarts at item 0 with Back hidden, and stepping forward then back
        // returns there.
        shop.OpenRespectiveInventory(false);
        Assert.True(shop.weapons[0].activeSelf && shop.weaponUpgrades[0].activeSelf);
        Assert.False(shop.Players[2].activeSelf || shop.btnBack.activeSelf);
        shop.GoNext();
        shop.GoBack();
        Assert.False(shop.btnBack.activeSelf);
        Assert.True(shop.weapons[0].activeSelf);
        shop.WatchRewardedVideo();
        Assert.Equal(new[] { "rewarded video 6" }, ConsoliAds.Instance.asked);

        // In the weapon view, selecting item 1 saves it as the selected weapon and opens level
        // select.
        shop.SelectCar(1);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedWeapon", 0));
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
        shop.BackToMain();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LevelEndShowsItsPanelAndTheFirstEndStands()
    {
        // Whichever end comes first stands: the second call shows no panel and sets no flag, and
        // either end hides the game UI.
        ScriptManager won = Manager();
        won.gameUI.SetActive(true);
        won.LevelComplete();
        won.LevelFailed();
        Assert.True(won.levelcomplete && won.levelCompletePanel.activeSelf);
        Assert.False(won.levelfailed || won.levelFailedPanel.activeSelf || won.gameUI.activeSelf);

        Host.Reset();
        ScriptManager lost = Manager();
        lost.gameUI.SetActive(true);
        lost.failedText.text = "You have been caught.";
        lost.LevelFailed();
        lost.LevelComplete();
        Assert.True(lost.levelfailed && lost.levelFailedPanel.activeSelf);
        // The failed panel shows the failed text as it was set before the level failed.
        Assert.Equal("You have been caught.", lost.levelFailedPanel.GetComponentInChildren<Text>().text);
        Assert.False(lost.levelcomplete || lost.levelCompletePanel.activeSelf || lost.gameUI.activeSelf);
    }
}
