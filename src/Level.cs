/*
 * Drives a single level through a state machine that advances each Update. It waits for the armies
 * to be ready, spawns the player's soldiers and the goblins, waits until all goblins are down,
 * then rewards the player and spends coins on soldiers. Soldiers come from a starting squad or
 * from the saved roster held by LevelManager. Goblins are either a boss wave or random draws that
 * use up levelHP. The finish step ends by deactivating this object and asking LevelManager to
 * advance, which it does only once coins fall below the cheapest soldier cost.
 */
using UnityEngine;
using System.Collections;

public class Level : MonoBehaviour
{
    public bool isStartLevel;

    public int levelMinCount = 3;
    public int soldiersCount;
    public int levelHP;
    /// <summary>
    /// A value of -1 means a normal level. Any other value indexes both bossPrefab and
    /// bossMaxHealth.
    /// </summary>
    public int boss_num = -1;

    private enum State{
        InitLevel,
        StartLoadLevel,
        LevelLoaded,
        FinishLevel,
        /// <summary>
        /// FinishedLevel has no case in Update, so the level does nothing further once it is
        /// reached.
        /// </summary>
        FinishedLevel

    }

    LevelManager levelManager;
    SoldierArmy soldierArmy;
    GoblinArmy goblinArmy;

    Health playerHealth;
    PlayerController pController;
    Material material, materialShield;
    TweenColor tweenColorCoins;

    State state;

    // Start is called before the first frame update
    void Start()
    {
        GameObject tempObj = GameObject.FindGameObjectWithTag("AIEnemies");
        goblinArmy = tempObj.GetComponent<GoblinArmy>();
        soldierArmy = tempObj.GetComponent<SoldierArmy>();
        levelManager = GetComponentInParent<LevelManager>();
        playerHealth = GameObject.FindGameObjectWithTag("Player").GetComponent<Health>();
        pController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        material = levelManager.material;
        materialShield = levelManager.materialShield;

        tweenColorCoins = GameObject.FindGameObjectWithTag("Coins").GetComponent<TweenColor>();

        state = State.InitLevel;
    }

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            case State.InitLevel:
                Init();
                break;

            case State.StartLoadLevel:
                LoadLevel();
                break;

            case State.LevelLoaded:
                LevelLoaded();
                break;

            case State.FinishLevel:
                FinishLevel();
                break;
        }
    }

    private void Init()
    {
        // Both army singletons set ready in their Start, so spawning waits until at least one army
        // has initialised.
        if (HumanoidArmy.ready == false)
        {
            return;
        }
        state = State.StartLoadLevel;
    }

    private void LoadLevel()
    {
        if (isStartLevel)
        {
            soldierArmy.InitAlliesStartLevel(soldiersCount, levelManager.soldiersPrefab[0], levelManager.soldierMaxHealth[0], levelManager.soldierDamage[0], material, materialShield);
        }
        else{
            if (levelManager.soldiers != null && levelManager.soldiers.Length != 0){
                soldierArmy.InitSavedAllies(levelManager.soldiers, levelManager.soldiersPrefab, material, materialShield);
                // Cleared so that the saved roster is restored only once.
                levelManager.soldiers = null;
            }
            
        }
        // Passing -1 reassigns formation points to every soldier except the player, including
        // soldiers bought at the end of the previous level.
        soldierArmy.GivePoints(-1);

        CreateRandomEnemies();

        state = State.LevelLoaded;
    }

    private void CreateRandomEnemies()
    {

        int enemyInd, enemiesHP, boss_hp, countEnemies = 0;
        // Reset before spawning so that isAllDown counts only this level's goblins.
        goblinArmy.count = 0;
        goblinArmy.countDown = 0;
        // The cheapest enemy is taken from index 0, which is 10 with the defaults. The random draw
        // stops once levelHP falls below this value.
        int minHP = levelManager.enemyMaxHealth[0];
        
        if (boss_num > -1)
        {
            boss_hp = levelManager.bossMaxHealth[boss_num];
            // Damage and coin value scale with boss health. A 300 hp boss deals 6 damage and is
            // worth 30 coins.
            goblinArmy.InitAllies(levelManager.bossPrefab[boss_num], boss_hp, boss_hp / 50f, boss_hp / 10);
            // The last boss brings every earlier boss along with it. Their prefab assets are reset
            // to unit scale before spawning.
            if (boss_num == levelManager.bossPrefab.Count-1){
                for (int i=0; i<boss_num; i++)
                {
                    boss_hp = levelManager.bossMaxHealth[i];
                    levelManager.bossPrefab[i].transform.localScale = new Vector3(1, 1, 1);
                    goblinArmy.InitAllies(levelManager.bossPrefab[i], boss_hp, boss_hp / 50f, boss_hp / 10);
                }
            }
            
        }
        else{
            // Keeps drawing random enemies until levelHP is below minHP, and levelHP itself is
            // consumed. Until more than levelMinCount enemies exist, a pick is taken only if the
            // remaining hp still covers the remaining minimum at minHP each, or could never cover it.
            // With minCount 3, minHP 10 and levelHP 60, a first pick of 50 is refused because 10 < 20.
            while (levelHP >= minHP)
            {
                // The integer Random.Range excludes its upper bound, so every prefab index can be
                // drawn.
                enemyInd = Random.Range(0, levelManager.enemiesPrefab.Count);
                enemiesHP = levelManager.enemyMaxHealth[enemyInd];
                if (countEnemies > levelMinCount || (levelHP - enemiesHP >= (levelMinCount - countEnemies - 1)*minHP ) || levelHP < (levelMinCount - countEnemies)*minHP)
                {
                    // A pick that would push levelHP below zero is skipped and drawn again. With
                    // levelHP 25 and minHP 10, a 30 is skipped, then a 20 is taken and leaves 5,
                    // which ends the loop.
                    if (levelHP - enemiesHP >= 0)
                    {
                        goblinArmy.InitAllies(levelManager.enemiesPrefab[enemyInd], enemiesHP, enemiesHP / 50f, enemiesHP / 10);
                        levelHP -= enemiesHP;
                        countEnemies++;
                    }
                }
            }
        }
        
    }

    private void LevelLoaded()
    {
        // Requires both the counter check and an empty allies dictionary before the level counts
        // as finished.
        if (goblinArmy.isAllDown && goblinArmy.allies.Count == 0)
        {
            state = State.FinishLevel;
        }

    }

    private void FinishLevel()
    {
        // Boss levels 0 and 2 show an interstitial ad. Boss level 1 pauses time and opens the rate
        // panel instead.
        if (boss_num == 0 || boss_num == 2){
            levelManager.ads.StartInterstitial();
        }
        if (boss_num == 1){
            Time.timeScale = 0;
            levelManager.rateApp.SetActive(true);
        }
        FixPlayer();
        StartCoroutine(BuySoldiers());
        state = State.FinishedLevel;
    }

    private void FixPlayer()
    {
        // Each cleared level scales the player's stats by 1.3, so 100 health becomes 130.
        playerHealth.health *= 1.3f;
        playerHealth.maxHealth *= 1.3f;
        // The chained assignment multiplies the controller's damage and then copies the result to
        // the sword.
        pController.sword.damage = pController.damage *= 1.3f;
    }

    IEnumerator BuySoldiers()
    {
        int count = 0;
        // Called before buying so that a player who already has too few coins advances straight
        // away.
        levelManager.NeedNextLevel();
        // Walks from the most expensive type down and stops once coins drop below cost[0]. With
        // 250 coins and costs [10,50,100,200], it buys one of type 3 and one of type 1, which
        // leaves 0 coins.
        for (int i = levelManager.soldiersPrefab.Count - 1; i >= 0 && CoinsManager.coins >= levelManager.cost[0]; i--)
        {
            count = CoinsManager.coins / levelManager.cost[i];
            if (count > 0)
            {
                soldierArmy.InitAllies(count, levelManager.soldiersPrefab[i], levelManager.soldierMaxHealth[i], levelManager.soldierDamage[i], material, materialShield);
                GameObject countObj = levelManager.soldCountPlus.transform.GetChild(i).GetChild(1).gameObject;
                countObj.SetActive(true);
                countObj.GetComponent<CountBuyManager>().SetCountPlus(count);
                // The coins for a tier are deducted only after this short wait.
                yield return new WaitForSeconds(0.01f);
                CoinsManager.coins -= count * levelManager.cost[i];
                count = 0;
            }
        }
        gameObject.SetActive(false);
        // Called again because the purchases may have brought coins below the cheapest cost.
        levelManager.NeedNextLevel();
    }
}
