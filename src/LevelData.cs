/*
 * Holds a serializable snapshot of the game, filled entirely by the constructor from objects found
 * by tag. It records the player's health, max health, MP and damage, the king's health, coins, the
 * level number and the soldier roster. Each soldier other than the player is counted per type and
 * written as "type;damage;health;maxHealth", which is the format SoldierArmy.InitSavedAllies
 * splits on ';'.
 */
using System;
using UnityEngine;


[Serializable]
public class LevelData
{
    public int coins;
    public float player_currHealth, player_maxHealth;
    public float mp;
    public float damage;
    public float king_currHealth;
    public int numLevel;
    public int[] soldiers_count;
    public string[] soldiers;

    public LevelData()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        PlayerController pController = player.GetComponent<PlayerController>();
        Health heal = player.GetComponent<Health>();
        MP playerMp = player.GetComponent<MP>();
        player_currHealth = heal.health;
        player_maxHealth = heal.maxHealth;
        damage = pController.damage;
        mp = playerMp.health;
        king_currHealth = GameObject.FindGameObjectWithTag("King").GetComponent<Health>().health;
        coins = CoinsManager.coins;
        numLevel = LevelManager.numLevel;

        // There are four slots, so every numSoldier value must fall between 0 and 3.
        soldiers_count = new int[4];
        for (int i = 0; i < soldiers_count.Length; i++)
        {
            soldiers_count[i] = 0;
        }

        SoldierArmy soldierArmy = GameObject.FindGameObjectWithTag("AIEnemies").GetComponent<SoldierArmy>();
        foreach (GameObject ally in soldierArmy.allies.Keys)
        {
            if (ally != player)
            {
                soldiers_count[ally.GetComponent<SoldierOnUI>().numSoldier]++;
            }
        }

        // The array is one shorter than the key count because the player is among the keys and is
        // skipped.
        soldiers = new string[soldierArmy.allies.Keys.Count - 1];
        int index = 0;
        foreach (GameObject ally in soldierArmy.allies.Keys)
        {
            if (ally != player)
            {
                soldiers[index] = WriteSoldDataToString(ally);
                index++;
            }
        }
    }

    private string WriteSoldDataToString(GameObject sold)
    {
        Health heal = sold.GetComponent<Health>();
        // The fields are joined with ';' in the order that InitSavedAllies parses them back: type
        // index, damage, current health, max health.
        return sold.GetComponent<SoldierOnUI>().numSoldier + ";" + sold.GetComponent<SoldierController>().damage + ";" + heal.health + ";" + heal.maxHealth;
    }
}
