using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game as Unity would and prints what a player would see.
///   (no arguments)       a new game, from level 1 to the win
///   menu N               the level menu, then a click on level N
///   settings C M E       what the settings screen saves: colour C, music M and effects E (0 to 1)
/// Saves and settings go to GAME_DATA, or ./save without it.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Application.persistentDataPath = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA") ?? "save");
        Directory.CreateDirectory(Application.persistentDataPath);
        Scenes.Register();
        if (args.Length == 4 && args[0] == "settings")
        {
            SaveSystem.SaveOptions(int.Parse(args[1]), float.Parse(args[2], CultureInfo.InvariantCulture), float.Parse(args[3], CultureInfo.InvariantCulture));
            Console.WriteLine("Settings saved in " + Application.persistentDataPath);
        }
        else if (args.Length == 2 && args[0] == "menu")
        {
            if (Click(int.Parse(args[1])))
            {
                Play();
            }
        }
        else
        {
            SceneManager.LoadScene(1);
            Play();
        }
    }

    /// <summary>Opens the menu, shows each button and clicks one; true when the game scene loaded.</summary>
    public static bool Click(int levelNum)
    {
        SceneManager.LoadScene(0);
        Engine.Frame();
        MenuLevelsManager menu = Scenes.menu;
        AudioSource click = menu.GetComponent<AudioSource>();
        LoadLevel clicked = null;
        for (int i = 0; i < menu.transform.childCount; i++)
        {
            LoadLevel button = menu.transform.GetChild(i).GetComponent<LoadLevel>();
            Console.WriteLine("Level " + button.levelNum + ": " + (button.transform.GetChild(1).gameObject.activeSelf ? "open" : "closed"));
            clicked = button.levelNum == levelNum ? button : clicked;
        }
        clicked?.gameObject.SendMessage("LoadLevelOnScene");
        if (menu != null)
        {
            Console.WriteLine("Level " + levelNum + " is not open: nothing happened");
            return false;
        }
        Console.WriteLine("Click sound: " + click.isPlaying + "; continuing after level " + levelNum);
        return true;
    }

    /// <summary>Runs frames until the win menu shows, or until nothing has changed for a long while.</summary>
    public static void Play()
    {
        LevelManager game = Scenes.game;
        Engine.Frame();
        game.masterMixer.GetFloat("musicVol", out float music);
        game.effectsMixer.GetFloat("effectsVol", out float effects);
        Console.WriteLine($"Music {music} dB, effects {effects} dB, colour {game.material.name}");
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        Health health = player.GetComponent<Health>();
        Console.WriteLine($"Coins {CoinsManager.coins}, player health {health.health}/{health.maxHealth}, damage {player.GetComponent<PlayerController>().damage}, MP {player.GetComponent<MP>().health}, king {GameObject.FindGameObjectWithTag("King").GetComponent<Health>().health}");
        string label = null, newLevel = null;
        int goblins = 0;
        for (int idle = 0; idle < 50000 && !game.winMenu.activeSelf; idle++)
        {
            Engine.Frame();
            var army = GoblinArmy.instance.allies.Keys;
            var seen = new List<string>();
            if (game.labelNewLevel.activeSelf && newLevel != game.labelNewLevel.GetComponent<UILabel>().text)
            {
                newLevel = game.labelNewLevel.GetComponent<UILabel>().text;
                seen.Add($"Saved level_{LevelManager.numLevel - 1}.fun; shows \"{newLevel}\"");
            }
            if (label != game.labelLevel.text)
            {
                seen.Add("Level " + (label = game.labelLevel.text) + " starts");
            }
            if (goblins == 0 && army.Count > 0)
            {
                seen.Add($"Goblins: {army.Count}, {army.Sum(g => g.GetComponent<Health>().maxHealth)} hp in all, against {SoldierArmy.instance.allies.Count - 1} soldiers");
            }
            else if (goblins > 0 && army.Count == 0)
            {
                seen.Add("All goblins down, coins " + CoinsManager.coins);
            }
            goblins = army.Count;
            if (game.rateApp.activeSelf)
            {
                // The player closes the rate prompt, and time runs again.
                seen.Add($"Rate prompt shown, time paused (time scale {Time.timeScale}); the player closes it");
                game.rateApp.SetActive(false);
                Time.timeScale = 1;
            }
            for (int i = 0; i < game.soldCountPlus.transform.childCount; i++)
            {
                GameObject bought = game.soldCountPlus.transform.GetChild(i).GetChild(1).gameObject;
                if (bought.activeSelf)
                {
                    // The "+N" fades once shown.
                    seen.Add("Bought " + bought.GetComponent<UILabel>().text + " soldiers of type " + i);
                    bought.SetActive(false);
                }
            }
            if (seen.Count > 0)
            {
                seen.ForEach(Console.WriteLine);
                idle = 0;
            }
        }
        Console.WriteLine(game.winMenu.activeSelf ? "You win: the win menu shows" : "Nothing changes any more");
    }
}
