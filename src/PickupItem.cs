/*
 * Asset for a loot item: prefab, inventory sprite, pickup sound, display name, usable flag and
 * per-unit storage size, which Inventory multiplies by count.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName="Data", menuName="ScriptableObjects/LootItem", order = 1)]
public class PickupItem : ScriptableObject
{
    public GameObject lootPrefab;
    public Sprite imgToShow;

    public AudioClip pickupSFX;

    public string name;

    public bool usable;

    public int storage;//The Size of the item
}
