/*
 * Marks a loot spawn area with count bounds and a radius. The editor gizmo is a flat cyan square
 * with side radius.
 */
using UnityEngine;

public class lootSpawner : MonoBehaviour
{
    public int minLoots = 1;
    public int maxLoots = 5;
    public float radius = 0;
    void OnDrawGizmos(){
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireCube(transform.position, new Vector3(radius,0.1f,radius));
    }
}
