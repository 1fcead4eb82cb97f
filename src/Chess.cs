/*
 * Spawns a zigzag row of spawnPoint copies across this object's scaled width; each Points call
 * destroys the previous set and returns the live list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Chess: MonoBehaviour{
    public GameObject spawnPoint;
    List<GameObject> points = new List<GameObject>();
    private List<Vector3> pointPositions = new List<Vector3>();
    
    private float zLine1;
    private float zLine2;
    private float maxX;
    private int countOnL1;
    private int countOnL2;
    private Vector3 pos;

    public List<GameObject> Points(int countPoints)
    {
        foreach (var point in points)
        {
            Destroy(point);
        }
        
        points.Clear();
        pointPositions.Clear();
        
        
        zLine1 = transform.localScale.y/2;
        zLine2 = -transform.localScale.y / 2;
        maxX = transform.localScale.x;
        // With 5 points and width 8 the step is 2 (x 0 to 8); one point gets 0, avoiding division
        // by zero.
        float countX = countPoints > 1 ? maxX / (countPoints - 1) : 0;

        for (int i = 0; i < countPoints; i++)
        {
            // Even indices go on the lower line, odd on the upper.
            NewPoint(new Vector2(i * countX, i % 2 == 0 ? zLine2 : zLine1));
        }

        return points;
    }

    private void NewPoint(Vector2 position){        
        // Centres the row on this object's x, with y flattened to 0.
        pos.x = position.x + (transform.position.x - maxX/2);
        pos.y = 0;
        pos.z = position.y + transform.position.z;

        points.Add(Instantiate(spawnPoint, pos, Quaternion.LookRotation(pos)));
    }
}
