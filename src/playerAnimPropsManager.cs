/*
 * Reload and weapon-switch handlers. They show, hide and spawn magazine props, play the magazine
 * sounds, and forward a weapon switch to the PlayerController. Each handler returns at once when
 * player is unassigned.
 */
using UnityEngine;

public class playerAnimPropsManager : MonoBehaviour
{
    public PlayerController player;
    public GameObject fakeMagInHand;
    public AudioClip magOut;
    public AudioClip magIn;
    public void takeMagToHand(){
        if(player == null){
            return;
        }
        print("TAKING MAG TO HAND");
        // Only the local player's current-weapon magazine is hidden: slot1 when curSlotNumber is
        // 1, otherwise slot2. The hand prop is shown on every instance.
        if(player.isLocalPlayer){
            (player.curSlotNumber == 1 ? player.slot1 : player.slot2).mag.SetActive(false);
        }
        fakeMagInHand.SetActive(true);
        AudioSource.PlayClipAtPoint(magOut, transform.position);
    }
    public void dropMagInHand(){
        if(player == null){
            return;
        }
        // Spawns a copy of the hand prop that falls under physics and is destroyed after 10
        // seconds. Its first child gets a convex collider, which Unity requires for a mesh
        // collider under a non-kinematic Rigidbody. The hand prop stays visible until reloadMag.
        GameObject temp = Instantiate(fakeMagInHand, fakeMagInHand.transform.position, fakeMagInHand.transform.rotation);
        temp.AddComponent<Rigidbody>();
        temp.transform.GetChild(0).gameObject.AddComponent<MeshCollider>().convex = true;
        Destroy(temp, 10);
    }
    public void reloadMag(){
        if(player == null){
            return;
        }
        fakeMagInHand.SetActive(false);
        if(player.isLocalPlayer){
            (player.curSlotNumber == 1 ? player.slot1 : player.slot2).mag.SetActive(true);
        }
        AudioSource.PlayClipAtPoint(magIn, transform.position);
    }
    public void changeWeapon(){
        if(player == null){
            return;
        }
        // Only the local player's instance performs the switch.
        if(player.isLocalPlayer){
            player.changeWeapon();
        }
    }
}
