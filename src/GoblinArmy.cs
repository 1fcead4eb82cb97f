/*
 * Runs the goblin side of the battle as a persistent singleton army. It spawns enemy units at the
 * goblin spawn point, gives each its health, damage and coin value, and counts them. Level resets
 * count and countDown before spawning and then waits on isAllDown. enemyArmy is filled in
 * FixedUpdate from SoldierArmy.instance, so it is picked up whenever that singleton exists.
 */
using UnityEngine;

public class GoblinArmy : HumanoidArmy
{
public static GoblinArmy instance = null;

    // Start is called before the first frame update
    private void Start()
    {

        if (instance == null)
        {
            instance = this;
        } 
        else if (instance != this){
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);

        spawnPosition = GameObject.FindGameObjectWithTag("GoblinSpawn").transform.position;
        ready = true;
    }

    private void FixedUpdate()
    {
        if (enemyArmy == null)
        {
            enemyArmy = SoldierArmy.instance;
        }
    }

    public void InitAllies(GameObject ally, float maxHP, float damage, int coinsDamage)
    {
        // The rotation points from the spawn point back toward the world origin, so new goblins
        // face the middle of the field.
        GameObject temp_obj = Instantiate(ally, spawnPosition, Quaternion.LookRotation(-spawnPosition));
        allies.Add(temp_obj, 0);
        Health healthTemp = temp_obj.GetComponent<Health>();
        temp_obj.GetComponent<HumanoidController>().damage = damage;
        healthTemp.maxHealth = maxHP;
        healthTemp.coins = coinsDamage;

        // count is compared against countDown in isAllDown, so every spawned goblin must pass
        // through here.
        count++;
    }

    public int countDown, count;
    public bool isAllDown
    {
        get
        {
            // Becomes true once countDown catches up with count. For example, with 5 spawned, it
            // turns true when countDown reaches 5.
            return (countDown >= count);
        }
    }
}
