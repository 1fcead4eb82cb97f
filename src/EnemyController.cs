using UnityEngine;

/// <summary>
/// Walks toward the world origin, which it spawns facing, until the EntryGate marks it entered;
/// then it fights.
/// </summary>
public class EnemyController : HumanoidController
{
    public bool isEntered;

    void Update()
    {
        if (isEntered)
        {
            Fight(GoblinArmy.instance);
        }
        else
        {
            MoveTo(Vector3.zero, 0);
        }
    }
}
