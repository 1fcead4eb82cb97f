/*
 * Plays whole levels by loading scene 1 (scene 0 for the level menu) and stepping Engine.Frame
 * until a condition holds, then checks labels, armies, coins, upgrades, saves, ads and settings. A
 * level counts as finished once its level_N.fun save appears in the test's own data folder. Tests
 * that need a saved game write it, call Engine.Clear, set LevelManager.numLevel and load the scene
 * again, so the second load begins from the state they set.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>A whole game, played in the example's own scenes.</summary>
public class GameTests : SceneTest
{
    /// <summary>
    /// Runs after SceneTest's constructor, so scenes are registered into an already cleared engine.
    /// </summary>
    public GameTests()
    {
        Scenes.Register();
    }

    /// <summary>
    /// The folder is the per-test path that SceneTest also assigns to
    /// Application.persistentDataPath.
    /// </summary>
    bool Saved(int level) => File.Exists(Path.Combine(dataPath, "level_" + level + ".fun"));

    /// <summary>
    /// Stops early once done holds and gives up after 20000 frames; done is evaluated once more for
    /// the assertion, so a state that is never reached fails the test instead of hanging it.
    /// </summary>
    static void Until(Func<bool> done)
    {
        for (int i = 0; i < 20000 && !done(); i++)
        {
            Engine.Frame();
        }
        Assert.True(done());
    }

    /// <summary>
    /// The army's allies dictionary and its count must both equal count.
    /// </summary>
    static bool Spawned(int count) => GoblinArmy.instance != null && GoblinArmy.instance.allies.Count == count && GoblinArmy.instance.count == count;

    [Fact]
    public void ANewGamePlaysLevelOneBuysSoldiersSavesAndStartsLevelTwo()
    {
        SceneManager.LoadScene(1);
        LevelManager game = Scenes.game;
        // The goblin count may be anywhere from 3 to 6, but their max health must still total 60,
        // so the level's hit points are divided among however many spawn.
        Until(() => GoblinArmy.instance != null && GoblinArmy.instance.count > 0);
        Assert.Equal("1", game.labelLevel.text);
        Assert.Equal(6, SoldierArmy.instance.allies.Count);
        Assert.InRange(GoblinArmy.instance.count, 3, 6);
        Assert.Equal(60, GoblinArmy.instance.allies.Keys.Sum(g => g.GetComponent<Health>().maxHealth));

        // By the time level 1's save is written, the label already reads level 2.
        Until(() => Saved(1));
        Assert.Equal("2", game.labelLevel.text);
        Assert.Equal("Level 2", game.labelNewLevel.GetComponent<UILabel>().text);
        Assert.True(game.transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal("+1", game.soldCountPlus.transform.GetChild(0).GetChild(1).GetComponent<UILabel>().text);
        Assert.Equal(2, CoinsManager.coins);
        PlayerController player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        // Damage and health are floats, so they are compared to three decimal places.
        Assert.Equal(13, player.sword.damage, 3);
        Assert.Equal(130, player.GetComponent<Health>().maxHealth, 3);
    }

    [Fact]
    public void BossLevelsBringTheirBossesAnAdAndTheRatePrompt()
    {
        SceneManager.LoadScene(1);
        Frames(3);
        // Six soldiers from prefab index 3 are put into the army, and that state is saved as level
        // 12.
        SoldierArmy.instance.InitAllies(6, Scenes.game.soldiersPrefab[3], 300, 16, null, null);
        Engine.Frame();
        SaveSystem.SaveLevel(12);
        Engine.Clear();
        // With numLevel 12 the reload plays level 13, whose single goblin is Boss 0; winning it
        // moves the label to 14, and that level spawns both bosses.
        LevelManager.numLevel = 12;
        SceneManager.LoadScene(1);
        LevelManager game = Scenes.game;

        Until(() => Spawned(1));
        Assert.Equal("Boss 0", GoblinArmy.instance.allies.Keys.Single().name);
        Until(() => game.labelLevel.text == "14");
        // Boss 0's interstitial, and the one after level 13.
        Assert.Equal(2, game.ads.interstitialsShown);
        Until(() => Spawned(2));
        Assert.Equal(new[] { "Boss 0", "Boss 1" }, GoblinArmy.instance.allies.Keys.Select(g => g.name).OrderBy(n => n));
        // While the rate prompt is open, Time.timeScale must read 0.
        Until(() => game.rateApp.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void AnInterstitialFollowsLevelTwo()
    {
        SceneManager.LoadScene(1);
        Until(() => Saved(1));
        Assert.Equal(0, Scenes.game.ads.interstitialsShown);
        Until(() => Saved(2));
        Assert.Equal(1, Scenes.game.ads.interstitialsShown);
    }

    [Fact]
    public void TheLastLevelWinsTheGame()
    {
        SceneManager.LoadScene(1);
        // Once Program.Play returns, the game must be flagged as won and the win menu must be
        // active.
        Program.Play();
        Assert.True(Scenes.game.gameIsWin);
        Assert.True(Scenes.game.winMenu.activeSelf);
    }

    [Fact]
    public void TheMenuOpensSavedLevelsOnlyAndLoadsTheClickedOne()
    {
        SceneManager.LoadScene(1);
        Frames(3);
        SaveSystem.SaveLevel(1);
        // Level 1 is saved and numLevel reset, so the menu should show only the first button as
        // open.
        LevelManager.numLevel = 0;
        SceneManager.LoadScene(0);
        Engine.Frame();
        MenuLevelsManager menu = Scenes.menu;
        AudioSource click = menu.GetComponent<AudioSource>();
        // The open button shows textureOpened, has UIButtonColor enabled and its child 1 active;
        // the closed button has the reverse.
        GameObject open = menu.transform.GetChild(0).gameObject, closed = menu.transform.GetChild(1).gameObject;
        Assert.Same(menu.textureOpened, open.GetComponent<UITexture>().mainTexture);
        Assert.True(open.GetComponent<UIButtonColor>().enabled);
        Assert.True(open.transform.GetChild(1).gameObject.activeSelf);
        Assert.Same(menu.textureClosed, closed.GetComponent<UITexture>().mainTexture);
        Assert.False(closed.GetComponent<UIButtonColor>().enabled);
        Assert.False(closed.transform.GetChild(1).gameObject.activeSelf);

        // Clicking a closed level does nothing: the menu survives, no click sound plays and
        // numLevel stays 0.
        closed.SendMessage("LoadLevelOnScene");
        Assert.True(menu != null);
        Assert.False(click.isPlaying);
        Assert.Equal(0, LevelManager.numLevel);
        // Clicking the open level destroys the menu at once, plays the click and sets numLevel to
        // 1 before the game scene takes over.
        open.SendMessage("LoadLevelOnScene");
        Assert.True(menu == null);
        Assert.True(click.isPlaying);
        Assert.Equal(1, LevelManager.numLevel);
        Assert.True(Scenes.game != null);
        // The armies kept from the first game stay; the new scene's copy goes.
        Engine.Frame();
        Assert.Same(GoblinArmy.instance.gameObject, GameObject.FindGameObjectsWithTag("AIEnemies").Single());
    }

    [Fact]
    public void ALevelSpawnsWhatFitsItsHpEvenBelowItsMinimumCount()
    {
        SceneManager.LoadScene(1);
        // With levelHP 15 there is room for only one 10-hp goblin, which is fewer than the level's
        // minimum count.
        Scenes.game.transform.GetChild(0).GetComponent<Level>().levelHP = 15;
        // The spawn loop could spin forever, so the frames run aside under a time limit.
        Assert.True(Task.Run(() => Until(() => Spawned(1))).Wait(TimeSpan.FromSeconds(10)));
        Assert.Equal(10, GoblinArmy.instance.allies.Keys.Single().GetComponent<Health>().maxHealth);
    }

    [Fact]
    public void ContinuingRestoresTheSavedGame()
    {
        SceneManager.LoadScene(1);
        Until(() => Saved(1));
        LevelData saved = SaveSystem.LoadLevel(1);
        // Coins are zeroed and numLevel set to the saved level, so everything checked below must
        // come from the save.
        Engine.Clear();
        CoinsManager.coins = 0;
        LevelManager.numLevel = 1;
        SceneManager.LoadScene(1);
        Until(() => SoldierArmy.instance != null && SoldierArmy.instance.allies.Count > 1);
        Engine.Frame();

        // A LevelData taken now is compared field by field with the loaded save; numLevel reads 2
        // because the save was written after level 1.
        var now = new LevelData();
        Assert.Equal(2, now.numLevel);
        Assert.Equal(saved.coins, now.coins);
        Assert.Equal(saved.player_currHealth, now.player_currHealth);
        Assert.Equal(saved.player_maxHealth, now.player_maxHealth);
        Assert.Equal(saved.damage, now.damage);
        Assert.Equal(saved.damage, GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().sword.damage);
        Assert.Equal(saved.mp, now.mp);
        Assert.Equal(saved.king_currHealth, now.king_currHealth);
        // Both soldier lists are sorted first, so only their contents are compared and not their
        // order.
        Assert.Equal(saved.soldiers.OrderBy(s => s), now.soldiers.OrderBy(s => s));
        // Every ally after the first must have been given a point when it was restored.
        Assert.All(SoldierArmy.instance.allies.Keys.Skip(1), s => Assert.True(s.GetComponent<SoldierController>().point != null));
    }

    /// <summary>
    /// Checks both mixer values and that the last soldier, its first child and every Banner use the
    /// materials at index colour.
    /// </summary>
    static void AssertSettings(int colour, float music, float effects)
    {
        LevelManager game = Scenes.game;
        game.masterMixer.GetFloat("musicVol", out float musicNow);
        game.effectsMixer.GetFloat("effectsVol", out float effectsNow);
        Assert.Equal(music, musicNow);
        Assert.Equal(effects, effectsNow);
        GameObject soldier = SoldierArmy.instance.allies.Keys.Last();
        Assert.Same(game.materials[colour], soldier.GetComponent<Renderer>().material);
        Assert.Same(game.materialsEnvironment[colour], soldier.transform.GetChild(0).GetComponent<Renderer>().material);
        Assert.All(GameObject.FindGameObjectsWithTag("Banner"), b => Assert.Same(game.materialsEnvironment[colour], b.GetComponent<Renderer>().material));
    }

    [Fact]
    public void SettingsSetVolumesAndColourAndNoFileKeepsTheDefaults()
    {
        SceneManager.LoadScene(1);
        Frames(3);
        // With no settings file, colour 0 and both mixer values at 0 are kept.
        AssertSettings(0, 0, 0);
        Engine.Clear();
        LevelManager.numLevel = 0;
        // The saved 1, 0.5 and 0 must come back as colour 1, music -20 and effects -80.
        SaveSystem.SaveOptions(1, 0.5f, 0);
        SceneManager.LoadScene(1);
        Frames(3);
        AssertSettings(1, -20, -80);
    }
}
