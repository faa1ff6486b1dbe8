/*
 * Holds pickup data: a scene component pairing an item with a stack count, and two serializable
 * list entries, one for an item and count, one for a gun.
 */
using UnityEngine;

public class pickupObject : MonoBehaviour
{
    public PickupItem item;
    public int count = 1;
}
[System.Serializable]
public class lootsListItem{
    public PickupItem item;
    public int count;
    public lootsListItem(PickupItem _item, int _count){
        item = _item;
        count = _count;
    }
}
[System.Serializable]
public class weaponsListItem{
    public GunData gun;
    public weaponsListItem(GunData _gun){
        gun = _gun;
    }
}
