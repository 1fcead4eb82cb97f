/*
 * Runs the player's side as a persistent singleton army. Its allies dictionary starts with the
 * player, followed by each soldier spawned. The starting squad and the restored roster are placed
 * on formation points from Chess.Points. Purchased reinforcements are placed at the soldier spawn
 * point. InitSoldier is the shared final step for every new soldier.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class SoldierArmy : HumanoidArmy
{
public static SoldierArmy instance = null;

    GameObject chess;
    public List<GameObject> points;

    private void Start()
    {
        if (instance == null){
            instance = this;
        } else if (instance != this){
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);

        spawnPosition = GameObject.FindGameObjectWithTag("SoldierSpawn").transform.position;
        // The player is added first so that it is the first key. GivePoints and LevelData both
        // skip it on that basis.
        allies.Add(GameObject.FindGameObjectWithTag("Player"), 0);
        ready = true;

        chess = GameObject.FindGameObjectWithTag("Chess");
    }

    public void GivePoints(int needCount)
    {
        // With a positive needCount, this only fetches that many points and the caller assigns
        // them. Otherwise it uses one point per non-player soldier. With the player plus 4
        // soldiers, count is 4, and keys 1 to 4 receive points 0 to 3.
        int count = (needCount > 0) ? needCount : allies.Count-1;
        points = chess.GetComponent<Chess>().Points(count);
        int i = 1,
            j = 0;
        // i starts at 1 to skip the player key. j indexes points from 0.
        while (needCount <= 0 && i <= count){
            allies.Keys.ElementAt(i).GetComponent<SoldierController>().point = points[j];
            i++;
            j++;
        }
    }

    private void FixedUpdate()
    {
        if (enemyArmy == null)
        {
            enemyArmy = GoblinArmy.instance;
        }
    }

    public void InitAlliesStartLevel(int firstCountAllies, GameObject ally, float maxHP, float damage, Material material, Material materialShield)
    {
        GivePoints(firstCountAllies);
        for (int i = 0; i < firstCountAllies; i++)
        {
            // Each soldier is placed on its formation point and faces toward the world origin.
            GameObject temp_obj = Instantiate(ally, points[i].transform.position, Quaternion.LookRotation(-points[i].transform.position));
            temp_obj.GetComponent<SoldierController>().point = points[i];
            InitSoldier(temp_obj, maxHP, damage, material, materialShield);
        }
    }

    public void InitAllies(int firstCountAllies, GameObject ally, float maxHP, float damage, Material material, Material materialShield)
    {
        for (int i = 0; i < firstCountAllies; i++)
        {
            // No point is assigned here. The next level's GivePoints(-1) call gives these soldiers
            // one.
            GameObject temp_obj = Instantiate(ally, spawnPosition, Quaternion.LookRotation(-spawnPosition));
            InitSoldier(temp_obj, maxHP, damage, material, materialShield);

        }
    }

    public void InitSavedAllies(string[] soldiers, List<GameObject> soldiersPrefab, Material material, Material materialShield)
    {
        GivePoints(soldiers.Length);
        for (int i = 0; i < soldiers.Length; i++)
        {
            // Parses the string format that LevelData writes: type;damage;health;maxHealth.
            string[] tempSoldier = soldiers[i].Split(';');
            float damage = float.Parse(tempSoldier[1]);
            float currHealth = float.Parse(tempSoldier[2]);
            float maxHealth = float.Parse(tempSoldier[3]);
            GameObject temp_obj = Instantiate(soldiersPrefab[int.Parse(tempSoldier[0])], points[i].transform.position, Quaternion.LookRotation(-points[i].transform.position));
            SoldierController soldCon = temp_obj.GetComponent<SoldierController>();
            soldCon.point = points[i];
            InitSoldier(temp_obj, maxHealth, damage, material, materialShield);
            Health healthTemp = temp_obj.GetComponent<Health>();
            // Runs after InitSoldier so that the saved current health and max health replace the
            // values it set.
            healthTemp.isHealthMax = false;
            healthTemp.health = currHealth;
            healthTemp.maxHealth = maxHealth;
        }
    }

    private void InitSoldier(GameObject tempObj, float maxHP, float damage, Material material, Material materialShield)
    {
        SoldierController soldController = tempObj.GetComponent<SoldierController>();
        // A null material leaves the prefab's own material in place.
        if (material != null)
        {
            soldController.material = material;
            soldController.material_shield = materialShield;
        }
        soldController.damage = damage;
        // Registers the soldier with a score of 0. HumanoidArmy refreshes the score before the
        // enemy picks targets.
        allies.Add(tempObj, 0);
        tempObj.GetComponent<Health>().maxHealth = maxHP;
    }

}
