/*
 * Holds a side's units in a dictionary from GameObject to an int load score, and picks targets in
 * the opposing army. NextTarget refreshes the enemy scores to each enemy's current attacker count,
 * takes the least-attacked enemy, and breaks ties by distance. It then adds the two units to each
 * other's enemies lists, so later picks spread across other targets. ready is static and shared by
 * both armies, and Level waits on it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class HumanoidArmy : MonoBehaviour
{
    public Dictionary<GameObject, int> allies = new Dictionary<GameObject, int>();

    public HumanoidArmy enemyArmy;
    /// <summary>
    /// Static, so a single flag covers both armies, and whichever Start runs first sets it.
    /// </summary>
    public static bool ready = false;
    protected Vector3 spawnPosition;

    public void Death(GameObject ally)
    {
        allies.Remove(ally);
    }

    public HumanoidController NextTarget(GameObject toAlly)
    {
        // Returns null when the enemy side has no units. enemyArmy must already be set, which the
        // subclasses do in FixedUpdate.
        if (enemyArmy.allies.Count == 0){
            return null;
        }
        GetNormEnemyArmy();
        GameObject chosenEnemy = SortTargetsByDistance(toAlly);
        if (!toAlly.GetComponent<HumanoidController>().enemies.Contains(chosenEnemy))
        {
            toAlly.GetComponent<HumanoidController>().enemies.Add(chosenEnemy);
        }
        
        HumanoidController chosenEnemyHC = chosenEnemy.GetComponent<HumanoidController>();
        if (!chosenEnemyHC.enemies.Contains(toAlly))
        {
            chosenEnemyHC.enemies.Add(toAlly);
        }
        return chosenEnemyHC;
    }

    private void GetNormEnemyArmy()
    {
        // Works on a copy of the keys because writing values while enumerating the live Keys
        // collection can invalidate the enumerator.
        List<GameObject> keysList = new List<GameObject>(enemyArmy.allies.Keys);
        foreach (GameObject ally in keysList)
        {
            if (ally == GameObject.FindGameObjectWithTag("Player"))
            {
                // The player gets a score of 999 so it sorts last. It is chosen only when every
                // other enemy already has at least 999 attackers, or when it is the last enemy
                // left.
                enemyArmy.allies[ally] = 999;
            }
            else {
                enemyArmy.allies[ally] = ally.GetComponent<HumanoidController>().enemies.Count;
            }
            
        }
    }

    private GameObject SortTargetsByDistance(GameObject toAlly)
    {
        // Sorts the enemies by score so that the first entry holds the smallest attacker count.
        var sortedDict = from entry in enemyArmy.allies orderby entry.Value ascending select entry;

        int minEnemies = sortedDict.First().Value;
        // Keeps only the enemies tied at the minimum. With scores {A:1, B:0, C:0}, only B and C
        // remain, and the nearer of the two wins.
        var listForDist = sortedDict.Where(d => d.Value == minEnemies);

        GameObject chosenEnemy = listForDist.First().Key;
        float minDist = (toAlly.transform.position - chosenEnemy.transform.position).magnitude;

        foreach (var ally in listForDist){
            float needDist = (toAlly.transform.position - ally.Key.transform.position).magnitude;
            if (needDist < minDist){
                chosenEnemy = ally.Key;
                minDist = needDist;
            }
        }

        return chosenEnemy;
    }
}
