/*
 * Builds the two scenes out of code for the stub engine. Register stores the builders in
 * Engine.scenes, whose list index is the build index that SceneManager.LoadScene runs, and each
 * builder leaves its root script in menu or game for the example to read. Objects come from Make;
 * units and the formation point go under an inactive Prefabs root, so their scripts get no Awake,
 * Start or Update. Most script fields are set after AddComponent, so Awake sees them unset while
 * Start, run in the first frame, sees them filled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// The engine's part: the two scenes the scripts expect, built from the game's own components,
/// with blank placeholders for the art. Scene 0 is the level menu, scene 1 the game.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Points at the menu built last; once a scene load removes that object, this reference
    /// compares equal to null.
    /// </summary>
    public static MenuLevelsManager menu;
    public static LevelManager game;
    /// <summary>
    /// Level objects run 1 to 14, while the menu loop makes buttons 1 to 13.
    /// </summary>
    const int levelCount = 14;

    public static void Register()
    {
        // Clearing first and adding the menu before the game keeps the indices 0 and 1 that the
        // example loads.
        Engine.scenes.Clear();
        Engine.scenes.Add(BuildMenu);
        Engine.scenes.Add(BuildGame);
    }

    /// <summary>
    /// Parent is set before SetActive, so anything made under the inactive Prefabs root is not
    /// live, and later AddComponent calls on it run no Awake.
    /// </summary>
    static GameObject Make(string name, float z = 0, string tag = "Untagged", Transform parent = null, bool active = true)
    {
        var made = new GameObject(name) { tag = tag };
        made.transform.position = new Vector3(0, 0, z);
        made.transform.parent = parent;
        made.SetActive(active);
        return made;
    }

    /// <summary>One button per saved level: the last level has no save of its own.</summary>
    static void BuildMenu()
    {
        menu = Make("MenuLevels").AddComponent<MenuLevelsManager>();
        menu.gameObject.AddComponent<AudioSource>();
        menu.textureOpened = new Texture { name = "opened" };
        menu.textureClosed = new Texture { name = "closed" };
        for (int i = 1; i < levelCount; i++)
        {
            GameObject button = Make("Level " + i, parent: menu.transform);
            button.AddComponent<UITexture>();
            button.AddComponent<UIButtonColor>();
            // Number is child 0 and Opened mark is child 1, which the example reads to print open
            // or closed.
            Make("Number", parent: button.transform).AddComponent<UILabel>().text = i.ToString();
            Make("Opened mark", parent: button.transform);
            // Added last: on this live button, AddComponent runs any Awake at once, when the other
            // parts exist but levelNum is still 0.
            button.AddComponent<LoadLevel>().levelNum = i;
        }
    }

    static GameObject Unit<T>(string name, string tag, Transform prefabs) where T : HumanoidController
    {
        GameObject unit = Make(name, tag: tag, parent: prefabs);
        unit.AddComponent<T>();
        unit.AddComponent<Health>();
        return unit;
    }

    static List<Material> Materials(string kind) => new[] { "Red", "Blue", "Green" }.Select(c => new Material { name = c + kind }).ToList();

    static AudioMixer Mixer(string parameter)
    {
        var mixer = new AudioMixer();
        mixer.SetFloat(parameter, 0);
        return mixer;
    }

    /// <summary>
    /// The field lies between the soldier spawn (z -4) and the goblin spawn (z 14), with the gate at
    /// z 10 and the formation board at the origin; the player and the king stand behind the army.
    /// </summary>
    static void BuildGame()
    {
        Transform prefabs = Make("Prefabs", active: false).transform;
        GameObject player = Make("Player", -8, "Player");
        var playerController = player.AddComponent<PlayerController>();
        playerController.damage = 10;
        player.AddComponent<Health>().maxHealth = 100;
        player.AddComponent<MP>().health = 50;
        GameObject sword = Make("Sword", -8, parent: player.transform);
        sword.transform.localScale = new Vector3(3, 2, 3);
        sword.AddComponent<Collider>().isTrigger = true;
        playerController.sword = sword.AddComponent<Sword>();
        playerController.sword.damage = 10;
        Make("King", -12, "King").AddComponent<Health>().maxHealth = 200;

        GameObject armies = Make("AIEnemies", tag: "AIEnemies");
        armies.AddComponent<GoblinArmy>();
        armies.AddComponent<SoldierArmy>();
        Make("GoblinSpawn", 14, "GoblinSpawn");
        Make("SoldierSpawn", -4, "SoldierSpawn");
        GameObject board = Make("Chess", tag: "Chess");
        board.transform.localScale = new Vector3(10, 4, 1);
        board.AddComponent<Chess>().spawnPoint = Make("Point", parent: prefabs);
        GameObject gate = Make("EntryGate", 10);
        gate.transform.localScale = new Vector3(40, 4, 1);
        gate.AddComponent<Collider>().isTrigger = true;
        gate.AddComponent<EntryGate>();
        Make("Coins", tag: "Coins").AddComponent<TweenColor>();
        Make("SoldImages", tag: "SoldImages");
        // AddComponent, and with it Awake, runs before the right side is evaluated, so _camera is
        // still null during Awake.
        Make("CameraTarget", -8).AddComponent<RaysToCamera>()._camera = Make("Camera", -14).transform;

        // Made after the objects its fields point at; those fields are filled after its Awake, in
        // time for Start.
        game = Make("LevelManager").AddComponent<LevelManager>();
        game.materials = Materials(" soldiers");
        game.materialsEnvironment = Materials(" banners");
        for (int i = 0; i < 2; i++)
        {
            Make("Banner", -12, "Banner").AddComponent<Renderer>().material = game.materialsEnvironment[0];
        }
        game.soldCountPlus = Make("SoldCountPlus");
        game.soldiersPrefab = new List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            Transform type = Make("Type " + i, parent: game.soldCountPlus.transform).transform;
            Make("Image", parent: type);
            // Count must be child 1 of its Type, as the example reads GetChild(1) and reports each
            // active one as a purchase.
            GameObject count = Make("Count", parent: type, active: false);
            count.AddComponent<UILabel>();
            count.AddComponent<CountBuyManager>();

            GameObject soldier = Unit<SoldierController>("Soldier " + i, "Untagged", prefabs);
            soldier.AddComponent<SoldierOnUI>().numSoldier = i;
            soldier.AddComponent<Renderer>();
            // Shield must be the first child: SoldierController.Start colours GetChild(0)'s
            // renderer.
            Make("Shield", parent: soldier.transform).AddComponent<Renderer>();
            game.soldiersPrefab.Add(soldier);
        }
        // Indexed by type like soldiersPrefab: type 2 costs 20 and deals 8.
        game.cost = new List<int> { 4, 10, 20, 40 };
        game.soldierDamage = new List<float> { 2, 4, 8, 16 };
        game.enemiesPrefab = Enumerable.Range(0, 4).Select(i => Unit<EnemyController>("Goblin " + i, "Enemy", prefabs)).ToList();
        game.bossPrefab = Enumerable.Range(0, 2).Select(i => Unit<EnemyController>("Boss " + i, "Enemy", prefabs)).ToList();
        foreach (GameObject enemy in game.enemiesPrefab.Concat(game.bossPrefab))
        {
            enemy.AddComponent<Collider>();
        }
        game.bossPrefab.ForEach(b => b.transform.localScale = new Vector3(2, 2, 2));

        game.labelLevel = Make("LevelLabel").AddComponent<UILabel>();
        game.labelNewLevel = Make("NewLevelLabel", active: false);
        game.labelNewLevel.AddComponent<UILabel>();
        game.masterMixer = Mixer("musicVol");
        game.effectsMixer = Mixer("effectsVol");
        game.ads = Make("Ads").AddComponent<Ads>();
        game.rateApp = Make("RateApp", active: false);
        game.winMenu = Make("WinMenu", active: false);

        for (int i = 0; i < levelCount; i++)
        {
            Level level = Make("Level " + (i + 1), parent: game.transform, active: false).AddComponent<Level>();
            level.soldiersCount = 5;
            // 60 for level 1, 20 more per level, 320 for level 14.
            level.levelHP = 60 + 20 * i;
            // Max(i - 12, -1): -1 for levels 1 to 12, 0 for level 13 and 1 for level 14, the two
            // bossPrefab indices.
            level.boss_num = System.Math.Max(i - (levelCount - 2), -1);
        }
    }
}
