/*
 * Holds the level's counters and flags and ends the level at most once. LevelComplete and
 * LevelFailed both return early once either flag is set, so whichever comes first wins. Ending
 * shows that outcome's panel and hides gameUI, so both must be assigned first. Start reads the
 * saved level, which is 1 when none is saved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The game manager, on the object named "GameManager": the level's state, and its end.
public class ScriptManager : MonoBehaviour
{
    public int level;
    public bool levelcomplete, levelfailed;
    public List<Transform> destinations = new List<Transform>();
    public int signCount;
    public bool isStickingSign;
    public GameObject Joystick;
    public int killCount, totalKillCount;
    public Text failedText;
    public GameObject player;
    public GameObject levelCompletePanel, levelFailedPanel, gameUI;

    void Start()
    {
        level = PlayerPrefs.GetInt("level", 1);
    }

    public void LevelComplete()
    {
        if (levelcomplete || levelfailed)
            return;
        levelcomplete = true;
        ShowEndPanel(levelCompletePanel);
    }

    public void LevelFailed()
    {
        if (levelcomplete || levelfailed)
            return;
        levelfailed = true;
        ShowEndPanel(levelFailedPanel);
    }

    void ShowEndPanel(GameObject panel)
    {
        panel.SetActive(true);
        gameUI.SetActive(false);
    }
}
