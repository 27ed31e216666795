using System;
using UnityEngine;

// The start: the gunfight level played on the engine stand-in to its end, what happens printed as it comes.
public static class Program
{
    public static void Main()
    {
        Host.Reset("Gunfight");
        GunfightLevel level = new GunfightLevel();
        // One frame first, so every Awake and Start has run before the time scale is read.
        Host.Frame(0.02f);
        Console.WriteLine("Level opens paused: time scale " + Time.timeScale);
        level.buttons.OkPressed();
        Console.WriteLine("OK pressed: the enemies come");

        PlayerHealth health = level.player.GetComponent<PlayerHealth>();
        float shownHealth = health.health;
        int shownKills = 0;
        for (float time = 0; time < 120 && !level.manager.levelcomplete && !level.manager.levelfailed; time += 0.5f)
        {
            // Half a second is 25 frames of 0.02 s; the loop stops at 120 s or when the level
            // ends.
            Host.Play(0.5f);
            // The hero's weapon: a shot at the first enemy that has spotted the player and still stands.
            GameObject enemy = GameObject.Find("Enemy(Clone)");
            EnemyShooting target = enemy ? enemy.GetComponent<EnemyShooting>() : null;
            if (target && target.enemySpotted && !target.die && !health.die)
                enemy.SendMessage("ApplyDamage", 5f);
            if (health.health != shownHealth)
                Console.WriteLine(string.Format("{0,5:F1} s  player's health {1}", time, shownHealth = health.health));
            if (level.manager.killCount != shownKills)
                Console.WriteLine(string.Format("{0,5:F1} s  enemy down: {1} of {2}", time, shownKills = level.manager.killCount, level.manager.totalKillCount));
        }
        Host.Play(4f);
        Console.WriteLine(level.manager.levelcomplete ? "Level complete: the level complete panel shows"
            : level.manager.levelfailed ? "Level failed: " + level.manager.failedText.text : "The level did not end");
    }
}
