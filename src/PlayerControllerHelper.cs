/*
 * Both helpers classify a point against a wall's footprint. The footprint is centred on the wall's
 * position and takes its full width and depth from localScale x and z. The tests run in the same
 * order in both helpers: beyond the +x face, beyond the -x face, before the -z face, then beyond
 * the +z face. The first match wins, so a point past a corner counts as an x-side case. A point
 * inside the footprint matches none of the tests; the helper then logs the inputs and returns
 * Vector3.zero.
 */
using UnityEngine;
using Mirror;
using UnityEngine.UI;
using Cinemachine;
public static class PlayerControllerHelper{
    /// <summary>
    /// Adds 270, 90, 0 or 180 degrees of yaw to the wall's euler angles for the +x, -x, -z and +z
    /// cases. For example, a point on the -x side of an unrotated wall gives (0,90,0).
    /// </summary>
    public static Vector3 getWallRotation(Transform wall, Vector3 playerPos){
        
        if(playerPos.x > wall.transform.position.x + wall.transform.localScale.x/2){
            return wall.eulerAngles + new Vector3(0,270,0);
        }else if(playerPos.x < wall.transform.position.x - wall.transform.localScale.x/2 ){
            return wall.eulerAngles + new Vector3(0,90,0);
        }
        else if(playerPos.z < wall.transform.position.z - wall.transform.localScale.z/2){
            return wall.eulerAngles + new Vector3(0,0,0);
        }
        else if(playerPos.z > wall.transform.position.z + wall.transform.localScale.z/2){
            return wall.eulerAngles + new Vector3(0,180,0);
        }
        Debug.Log("No results found");
        Debug.Log(playerPos);
        Debug.Log(wall.position);
        Debug.Log(wall.localScale);
        return Vector3.zero;
    }
    /// <summary>
    /// Puts the point on the matched face pushed out by offset along that axis and keeps its other
    /// coordinates. For example, a wall at x 0 with x scale 2, a player at x 3 and an offset of 0.5
    /// give x = 0 + 1 + 0.5 = 1.5.
    /// </summary>
    public static Vector3 playerPositionNearWall(Transform wall, Vector3 playerPos, float offset){
        if(playerPos.x > wall.transform.position.x + wall.transform.localScale.x/2){
            return new Vector3(wall.transform.position.x + wall.transform.localScale.x/2 + offset,playerPos.y, playerPos.z);
        }else if(playerPos.x < wall.transform.position.x - wall.transform.localScale.x/2 ){
            return new Vector3(wall.transform.position.x - wall.transform.localScale.x/2 - offset,playerPos.y, playerPos.z);
        }
        else if(playerPos.z < wall.transform.position.z - wall.transform.localScale.z/2){
            return new Vector3(playerPos.x,playerPos.y, wall.transform.position.z - wall.transform.localScale.z/2 - offset);
        }
        else if(playerPos.z > wall.transform.position.z + wall.transform.localScale.z/2){
            return new Vector3(playerPos.x,playerPos.y, wall.transform.position.z + wall.transform.localScale.z/2 + offset);
        }
        Debug.Log("No results found");
        Debug.Log(playerPos);
        Debug.Log(wall.position);
        Debug.Log(wall.localScale);
        return Vector3.zero;
    }
}
