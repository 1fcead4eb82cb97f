using UnityEngine;

/// <summary>
/// The player's mana points.
/// </summary>
public class MP : MonoBehaviour
{
    public float health;
}
