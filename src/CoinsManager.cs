using UnityEngine;

/// <summary>
/// The player's coins, shared by the whole game.
/// </summary>
public class CoinsManager : MonoBehaviour
{
    public static int coins;
}
