using UnityEngine;

/// <summary>
/// The soldier's type, 0 to 3: its index in LevelManager.soldiersPrefab.
/// </summary>
public class SoldierOnUI : MonoBehaviour
{
    public int numSoldier;
}
