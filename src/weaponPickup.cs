using UnityEngine;
// attach this to a weapon prefab , set with what weapon it matches
public class weaponPickup : MonoBehaviour
{
    public GunData gun;

}
