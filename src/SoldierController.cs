using UnityEngine;

/// <summary>
/// Fights the goblins; with none left it goes back to its formation point. The chosen colour goes
/// on its own renderer, the shield colour on its first child's.
/// </summary>
public class SoldierController : HumanoidController
{
    public GameObject point;
    public Material material, material_shield;

    void Start()
    {
        if (material != null)
        {
            GetComponent<Renderer>().material = material;
            transform.GetChild(0).GetComponent<Renderer>().material = material_shield;
        }
    }

    void Update()
    {
        if (!Fight(SoldierArmy.instance) && point != null)
        {
            MoveTo(point.transform.position, 0);
        }
    }
}
