using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A fighting unit. With no live target it asks its army for the next one, walks up to it and,
/// once in reach, deals it damage per second.
/// </summary>
public class HumanoidController : MonoBehaviour
{
    public float damage;
    public List<GameObject> enemies = new List<GameObject>();

    const float speed = 4, reach = 1.5f;
    HumanoidController target;

    /// <summary>Returns false when the army has no enemy left to give.</summary>
    protected bool Fight(HumanoidArmy army)
    {
        if (target == null)
        {
            target = army.NextTarget(gameObject);
            if (target == null)
            {
                return false;
            }
        }
        if (!MoveTo(target.transform.position, reach))
        {
            target.GetComponent<Health>().Hit(damage * Time.deltaTime);
        }
        return true;
    }

    /// <summary>Steps toward the position; false once it is within distance.</summary>
    protected bool MoveTo(Vector3 position, float distance)
    {
        Vector3 way = position - transform.position;
        if (way.magnitude <= distance)
        {
            return false;
        }
        transform.position = transform.position + way.normalized * System.Math.Min(speed * Time.deltaTime, way.magnitude - distance);
        return true;
    }
}
