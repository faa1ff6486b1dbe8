/*
 * Shows loot entries in a fixed pool of UI buttons under itemsParent and tracks which entry is
 * selected. Start collects the buttons, wires each one to select its own index, then hides the
 * panel. updateInventory fills buttons in order from entries that have an item and a positive
 * count, sums the storage used, resizes the content area and hides the leftover buttons.
 * updateSelectedInventoryItem darkens the selected button and enables the use button only when the
 * selected entry exists and is usable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Inventory : MonoBehaviour
{
    public List<lootsListItem> lootList; 

    public GameObject inventory;
    public RectTransform itemsParent;
    public Button[] items;

    public int selectedItemIndex = 0;

    public float heightPerItem = 120f, paddingsHeight = 40f;

    public Transform weapon1, weapon2;

    public Text storageTxt;
    public int maxStorage, usedStorage;
    public Button inventory_use_btn, inventory_drop_btn, weapon1_drop_btn, weapon2_drop_btn;

    void Start()
    {
        lootList = new List<lootsListItem>();
        // The order of the child buttons sets which index each one selects and the order in which
        // entries fill them.
        items = itemsParent.GetComponentsInChildren<Button>();

        for (int i = 0; i < items.Length; i++)
        {
            // Copy of i, so each listener captures its own index instead of the shared loop
            // variable.
            int _i = i;
            items[_i].GetComponent<Button>().onClick.AddListener(() => {setSelectedItemIndex(_i);});
        }
        updateSelectedInventoryItem();

        gameObject.SetActive(false);
    }

    public void updateInventory(List<lootsListItem> list)
    {
        lootList = new List<lootsListItem>();
        // Compares against the whole list count, including entries later skipped; a list longer
        // than the button pool shows nothing and leaves lootList empty.
        if(items.Length < list.Count)
        {
            Debug.LogError("Not enough listItems in inventory to show!!!");
            return;
        }
        
        int capacity = 0;
        int itemIndex = 0;

        for (int i = 0; i < list.Count; i++)
        {
            if(list[i] != null && list[i].item != null && list[i].count > 0)
            {
                items[itemIndex].gameObject.SetActive(true);
                items[itemIndex].transform.GetChild(0).GetComponent<Image>().sprite = list[i].item.imgToShow;
                items[itemIndex].transform.GetChild(1).GetComponent<Text>().text = list[i].item.name;
                items[itemIndex].transform.GetChild(2).GetComponent<Text>().text = list[i].count.ToString();

                lootList.Add(list[i]);
                // Storage is per-unit size times count; for example, an item of storage 3 held 4
                // times adds 12.
                capacity += list[i].item.storage * list[i].count;
                itemIndex++;
            }
            
        }
        usedStorage = capacity;
        storageTxt.text  = usedStorage + "/" + maxStorage;

        if(itemIndex > 0)
            inventory_drop_btn.interactable = true;
        else
            inventory_drop_btn.interactable = false;

        // With the default sizes, two shown items give a height of 40 + 120 * 2 = 280.
        itemsParent.sizeDelta = new Vector2(itemsParent.sizeDelta.x, paddingsHeight + heightPerItem * itemIndex);

        for (int i = itemIndex; i < items.Length; i++)
        {
            items[i].gameObject.SetActive(false);
        }
        updateSelectedInventoryItem();
    }

    public void setSelectedItemIndex(int id)
    {
        selectedItemIndex = id;
        updateSelectedInventoryItem();
    }

    public void updateSelectedInventoryItem()
    {
        foreach (Button i in items)
        {
            i.GetComponent<Image>().color = new Color(1,1,1);
        }
        items[selectedItemIndex].GetComponent<Image>().color = new Color(0.7f, 0.7f, 0.7f);

        // A selected index past the end of lootList throws and falls into the catch, which
        // disables the use button.
        try
        {
            inventory_use_btn.interactable = lootList[selectedItemIndex].item.usable;
        }catch
        {
            inventory_use_btn.interactable = false;
        }
    }
    public void toggle()
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }
}
