using UnityEngine;

/// <summary>
/// Hit points of a unit, the player or the king. At 0 or below it pays its coins, leaves its army
/// and is destroyed.
/// </summary>
public class Health : MonoBehaviour
{
    public float health, maxHealth;
    public int coins;
    /// <summary>Saved soldiers clear it so Start keeps their restored health.</summary>
    public bool isHealthMax = true;

    void Start()
    {
        if (isHealthMax)
        {
            health = maxHealth;
        }
    }

    public void Hit(float damage)
    {
        health -= damage;
        if (health > 0)
        {
            return;
        }
        CoinsManager.coins += coins;
        if (gameObject.tag == "Enemy")
        {
            GoblinArmy.instance.countDown++;
            GoblinArmy.instance.Death(gameObject);
        }
        else
        {
            SoldierArmy.instance.Death(gameObject);
        }
        Destroy(gameObject);
    }
}
