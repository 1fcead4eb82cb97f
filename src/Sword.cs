using UnityEngine;

/// <summary>
/// The player's sword: a trigger that hits each enemy entering it with damage.
/// </summary>
public class Sword : MonoBehaviour
{
    public float damage;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            other.GetComponent<Health>().Hit(damage);
        }
    }
}
