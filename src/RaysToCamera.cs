using UnityEngine;

public class RaysToCamera : MonoBehaviour
{
    public float dist = 0.3f, range = 3;
    Ray shootRay;
    RaycastHit shootHit;
    int layerObjects, layerFloor;

    public Transform _camera;
    Vector3 new_pos;

    private void Awake()
    {
        layerObjects = LayerMask.GetMask("Objects");
        layerFloor = LayerMask.GetMask("Floor");
    }

    // Update is called once per frame
    void Update()
    {
        Shoot();
    }

    /// <summary>
    /// Keeps the camera from passing through geometry. It casts from this object toward the camera.
    /// A hit on Objects puts the camera dist short of the hit point, a Floor hit puts it on the
    /// floor, and otherwise it sits range away. Ray normalises direction, so dist and range are
    /// world units.
    /// </summary>
    void Shoot()
    {
        shootRay.origin = this.transform.position;
        shootRay.direction = _camera.transform.position - shootRay.origin;

        if (Physics.Raycast(shootRay, out shootHit, range, layerObjects))
        {
            new_pos = shootHit.point - (shootRay.direction * dist);
        }
        else if (Physics.Raycast(shootRay, out shootHit, range, layerFloor))
        {
            new_pos = shootHit.point;
        }
        else{
            new_pos = shootRay.origin + (shootRay.direction * range);
        }
        _camera.transform.position = new_pos;
    }
}
