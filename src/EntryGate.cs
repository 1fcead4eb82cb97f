/*
 * Sets isEntered on the EnemyController of any Enemy-tagged object entering this trigger.
 */
using UnityEngine;

public class EntryGate : MonoBehaviour
{
    private GameObject enemy;
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            enemy = other.gameObject;
            enemy.GetComponent<EnemyController>().isEntered = true;
        }
    }
}
