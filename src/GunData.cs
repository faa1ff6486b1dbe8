/*
 * Asset describing one gun: icons, ammunition item, magazine size, fire rate, sounds, animation
 * type, loot prefab, damage, range and recoil; it is created from the ScriptableObjects/Gun asset
 * menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Gun", menuName = "ScriptableObjects/Gun", order = 1)]
public class GunData : ScriptableObject
{
    public Sprite flatIcon, UIimg;
    public Sprite inventoryIcon;

    public int gunId = 0;

    public string Name;

    /// <summary>
    /// The PickupItem asset used as this gun's ammunition.
    /// </summary>
    public PickupItem ammoType;

    public int roundsPerMag;
    public float fireRate;
    public AudioClip fireSFX, pickupSFX;

    public AnimationType animType;

    public GameObject lootPrefab;

    public float damage;
    public float shootingRange = 300f;

    public float verticalRecoil = 1f;
    public float horizontalRecoil = 2f;
}
