/*
 * Each frame, sweeps a sphere around the object to find nearby item and weapon pickups, then
 * redraws the loot panel from those two lists. Panel rows are ordered weapons first, then items,
 * so row i maps to weaponsAround[i] or to lootsAround[i - weapon count]. Start binds each row's
 * button to collectLoot with a fixed row index, which is resolved against the lists rebuilt by the
 * latest Update. The toggle button flips showPanel, which hides the panel while the scan keeps
 * running.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
[RequireComponent(typeof(Collider))]
public class playerInteractorer : MonoBehaviour
{
    public PlayerController player;
    public Vector3 offset;
    public Color gizmoColor = Color.magenta;
    public float checkRadius = 1;
    public LayerMask mask;
    /// <summary>
    /// Replaced with a new list on every Update, so it only holds what the most recent sweep found.
    /// </summary>
    List<pickupObject> lootsAround = new List<pickupObject>();
    List<weaponPickup> weaponsAround = new List<weaponPickup>();
    [Header("LOOTS UX")]
    GameObject lootPanelToggleBtn;
    RectTransform lootPanel;
    /// <summary>
    /// Starts true, so the panel is shown as soon as something is in range.
    /// </summary>
    bool showPanel = true ;



    private void Start()
    {
        // Takes the panel and the toggle button from the scene's ControlCanvas, because both
        // fields are private and have no other setter.
        ControlCanvas canvas = FindObjectOfType<ControlCanvas>();
        lootPanel = canvas.lootPanel;
        lootPanelToggleBtn = canvas.lootPanelToggler;
        lootPanelToggleBtn.GetComponent<Button>().onClick.AddListener(togglePanel);

        // add to all the buttons in the panels a collect function
        for (int i = 0; i < lootPanel.GetChild(0).GetComponentsInChildren<Button>().Length; i++)
        {
            Button a = lootPanel.GetChild(0).GetComponentsInChildren<Button>()[i];
            // Copies i because all lambdas would otherwise capture the same loop variable and
            // collect its final value.
            int key = i;
            a.onClick.AddListener(() => collectLoot(key));
        }

    }


    private void collectLoot(int id)
    {
        // Indices past the last weapon row are items. For example, with 2 weapons, id 3 maps to
        // lootsAround[1].
        if(id > weaponsAround.Count -1  )
        { 
            // this is an item.
            Debug.Log("weaponPickup : " + (id - weaponsAround.Count) +", " + lootsAround.Count);
            player.pickupLoot( lootsAround[id - weaponsAround.Count].item , lootsAround[id - weaponsAround.Count].count) ;
            AudioSource.PlayClipAtPoint( lootsAround[id - weaponsAround.Count].item.pickupSFX,transform.position);
            // The pickup is removed through the player's destroy request rather than destroyed
            // directly here.
            player.CmdRequestDestroy( lootsAround[id - weaponsAround.Count].gameObject);
        }
        else 
        {
            // this is a weapon.
            AudioSource.PlayClipAtPoint( weaponsAround[id].gun.pickupSFX , transform.position) ;
            player.pickupWeapon( weaponsAround[id].gun );
            player.CmdRequestDestroy( weaponsAround[id ].gameObject);
        }

    }

    private void Update()
    {
        // Casts a sphere of radius checkRadius upward for a distance of checkRadius from the
        // offset point, and keeps only hits on the mask layers.
        RaycastHit[] hits = Physics.SphereCastAll(new Ray(transform.position + offset, Vector3.up), checkRadius, checkRadius , mask);

        lootsAround = new List<pickupObject>();
        weaponsAround = new List<weaponPickup>();

        for( int i = 0;  i < hits.Length; i++)
        {
            
            if(hits[i].transform.GetComponent<pickupObject>() != null)
            {
                // this is a loot item
                pickupObject pp = hits[i].transform.GetComponent<pickupObject>();
                lootsAround.Add( pp );
            }

            // This is a separate check rather than an else, so an object carrying both components
            // lands in both lists.
            if(hits[i].transform.GetComponent<weaponPickup>() != null)
            {
                // this is a weaponPickup
                weaponPickup pp = hits[i].transform.GetComponent<weaponPickup>();
                weaponsAround.Add(pp);
            }

            

        }


        updateLootPanel( lootsAround , weaponsAround );

    }


public void updateLootPanel( List<pickupObject> loots , List<weaponPickup> weapons)
    {

        // The toggle button appears whenever something is in range, even while the panel itself is
        // hidden.
        lootPanelToggleBtn.SetActive( loots.Count > 0 || weapons.Count > 0 );


        if( showPanel)
        {
            if( loots.Count > 0 || weapons.Count > 0  )
            {
                lootPanel.gameObject.SetActive(true);
                // The height is 40 plus 120 per row. For example, 1 weapon and 2 items give 40 +
                // 360 = 400.
                lootPanel.sizeDelta  = new Vector2(lootPanel.sizeDelta.x, 40 + 120 * (loots.Count + weapons.Count));


                for(int i = 0; i < weapons.Count ; i++)
                {
                    // Expects each row under the panel's first child to hold an Image at child 0,
                    // a name Text at child 1 and a count Text at child 2.
                    GameObject p = lootPanel.GetChild(0).GetChild(i).gameObject;
                    p.SetActive(true);
                    p.transform.GetChild(0).GetComponent<Image>().sprite = weapons[i].gun.UIimg;
                    p.transform.GetChild(1).GetComponent<Text>().text = weapons[i].gun.Name;
                    // Weapons have no stack count, so the count text is cleared.
                    p.transform.GetChild(2).GetComponent<Text>().text = "";

                }

                for( int i = weapons.Count ; i < loots.Count + weapons.Count  ; i++)
                {
                    
                    
                    GameObject p = lootPanel.GetChild(0).GetChild(i).gameObject;
                    p.SetActive(true);
                    p.transform.GetChild(0).GetComponent<Image>().sprite = loots[i-weapons.Count].item.imgToShow;
                    p.transform.GetChild(1).GetComponent<Text>().text = loots[i - weapons.Count].item.name;
                    p.transform.GetChild(2).GetComponent<Text>().text = loots[i-weapons.Count].count.ToString();


                }

                // Hides any rows left over from an earlier frame that had more pickups.
                for( int i = loots.Count + weapons.Count ; i < lootPanel.GetChild(0).childCount ; i++)
                {
                    lootPanel.GetChild(0).GetChild(i).gameObject.SetActive(false);
                }

            }
            else
            {
                lootPanel.gameObject.SetActive(false);
            }
        }
        else
        {
            lootPanel.gameObject.SetActive(false);

        }

    }

    private void togglePanel()
    {
        showPanel = !showPanel;

    }

    private void OnDrawGizmos()
    {
        Gizmos.color = gizmoColor;
        Gizmos.DrawWireSphere(transform.position + offset, checkRadius);
    }

}
