/*
 * Owns the level sequence. Each level is a child of this object with a Level component and is
 * activated by the static numLevel, which survives scene loads and is set by the level menu. Start
 * applies saved options, then either opens the first level as the starting level or restores the
 * saved LevelData before opening the level that numLevel points to. Level calls NeedNextLevel, and
 * once the flag is set, Update saves and opens the next child, or shows the win menu after the
 * last child.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using System.Collections.Generic;
using System.Collections;

public class LevelManager : MonoBehaviour
{
    public string[] soldiers;
    public static int numLevel = 0;

    public List<GameObject> soldiersPrefab;
    public List<int> soldierMaxHealth = new List<int>() { 50, 100, 180, 300 };
    public List<int> cost;
    public List<float> soldierDamage = new List<float>() { 0.2f, 1f, 2.8f, 6f };

    public List<Material> materials = new List<Material>();
    public List<Material> materialsEnvironment = new List<Material>();
    public Material material;
    public Material materialShield;
    public List<GameObject> enemiesPrefab;
    public List<int> enemyMaxHealth = new List<int>() { 10, 20, 30, 50, 80, 100, 140, 180, 240, 300 };
    public List<GameObject> bossPrefab;
    public List<int> bossMaxHealth = new List<int>() { 100, 300 };

    public GameObject soldImages;
    public GameObject soldCountPlus;
    public UILabel labelLevel;
    public GameObject labelNewLevel;
    public AudioMixer masterMixer, effectsMixer;
    public GameObject rateApp;

    public GameObject winMenu;
    private bool isLevelFinished = false;

    GameObject currentLevel;
    Level levelScript;
    public bool gameIsWin = false;
    public Ads ads;

    // Start is called before the first frame update
    void Start()
    {
        soldImages = GameObject.FindGameObjectWithTag("SoldImages");
        LoadOptions();
        if (numLevel == 0){
            StartCoroutine(NextLevel());
            // levelScript is already set because NextLevel runs synchronously up to its first
            // yield. The Level's Start runs later, so it still sees this flag.
            levelScript.isStartLevel = true;
        }
        else{
            // The save number equals the index of the child still to open. Finishing child 0
            // leaves numLevel at 1, which saves level_1, and level_1 later restores into child 1.
            LoadSaved();
            StartCoroutine(NextLevel());
        }
    }

    private void LoadOptions()
    {
        material = materials[0];
        // Defaults to index 0 of both material lists when no settings file exists.
        materialShield = materialsEnvironment[0];
        OptionsData data = SaveSystem.LoadOptions();
        if (data == null)
        {
            return;
        }
        masterMixer.SetFloat("musicVol", GetVolume(data.musicVol));
        effectsMixer.SetFloat("effectsVol", GetVolume(data.effectsVol));
        // A single saved index selects the entry in both material lists.
        material = materials[data.numMaterial];
        materialShield = materialsEnvironment[data.numMaterial];
        GameObject[] shieldBorders = GameObject.FindGameObjectsWithTag("Banner");
        foreach (GameObject shieldBorder in shieldBorders){
            shieldBorder.GetComponent<Renderer>().material = materialShield;
        }
    }

    private float GetVolume(float sliderValue)
    {
        // Maps a 0..1 slider value to decibels. 0 gives -80, 0.5 gives -20 and 1 gives 0.
        float volume = -80f;
        if (sliderValue != 0)
        {
            volume = (sliderValue * 40) - 40;
        }
        return volume;
    }

    void LoadSaved()
    {
        LevelData data = SaveSystem.LoadLevel(numLevel);
        CoinsManager.coins = data.coins;
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        PlayerController pController = player.GetComponent<PlayerController>();
        Health heal = player.GetComponent<Health>();
        MP mp = player.GetComponent<MP>();
        heal.health = data.player_currHealth;
        heal.maxHealth = data.player_maxHealth;
        pController.sword.damage = pController.damage = data.damage;
        mp.health = data.mp;
        GameObject king = GameObject.FindGameObjectWithTag("King");
        king.GetComponent<Health>().health = data.king_currHealth;
        soldiers = data.soldiers;
    }

    IEnumerator NextLevel()
    {
        // Uses numLevel as the child index before it is incremented, so the label shows a 1-based
        // number.
        currentLevel = transform.GetChild(numLevel).gameObject;
        currentLevel.SetActive(true);
        levelScript = currentLevel.GetComponent<Level>();
        labelLevel.text = (++numLevel).ToString();
        yield return new WaitForSeconds(Time.timeScale);
    }

    private void Update()
    {
        if (numLevel < transform.childCount && isLevelFinished){
            // These checks run after the increment, so they match the number of levels opened so
            // far.
            if (numLevel == 2 || numLevel == 10 || numLevel == 13)
            {
                ads.StartInterstitial();
            }
            isLevelFinished = false;
            SaveSystem.SaveLevel(numLevel);
            labelNewLevel.SetActive(true);
            labelNewLevel.GetComponent<UILabel>().text = "Level " + (numLevel + 1);
            StartCoroutine(NextLevel());
        }
        // Reached after the last child has been opened and its finish has been flagged.
        if (numLevel == transform.childCount && isLevelFinished){
            isLevelFinished = false;
            gameIsWin = true;
            winMenu.SetActive(true);
        }
    }

    public void NeedNextLevel()
    {
        // Sets the flag only when the player can no longer afford the cheapest soldier.
        if (CoinsManager.coins < cost[0])
        {
            isLevelFinished = true;
        }
    }
}
