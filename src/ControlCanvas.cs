/*
 * Drives the in-game HUD each frame and passes on-screen button presses to the local player.
 * Update fades the message text in for five seconds after showMsg resets its timer, then fades it
 * out. It also looks for the local PlayerController while none is set, shows how many
 * PlayerController objects exist, and fades the blood overlay that damaged raises to full. The
 * input handlers call straight into player, so they rely on Update having found it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlCanvas : MonoBehaviour
{
    public PlayerController player;

    public Text debugTxt, aliveTxt;
    public GameObject lootPanelToggler, weaponSlot1Selected, weaponSlot2Selected;
    public Image weapon1Img, weapon2Img;
    public Image healthBar;
    public GameObject zonePanel;
    public RectTransform lootPanel;

    public GameObject[] gunControls;

    public Image bloodPanel;
    /// <summary>
    /// Alpha of the blood overlay; damaged sets it to 1 and Update lowers it by elapsed time, so
    /// the overlay fades out over about one second.
    /// </summary>
    private float bloodAlpha = 0f;

    public Text killsTxt;
    public Text messageTxt;
    /// <summary>
    /// Seconds since the last showMsg; below 5 the message alpha eases toward 1, otherwise toward
    /// 0.
    /// </summary>
    private float msgT;

    public Inventory inventory;


    void Update()
    {
        if(msgT < 5)
        {
            msgT += Time.deltaTime;
            // Lerp with t 0.5 moves alpha halfway to its target each frame, so fade speed follows
            // frame rate rather than time.
            messageTxt.color = new Color(messageTxt.color.r,
                                         messageTxt.color.g,
                                         messageTxt.color.b,
                                         Mathf.Lerp(messageTxt.color.a, 1, 0.5f));
        }
        else
        {
            messageTxt.color = new Color(messageTxt.color.r,
                                         messageTxt.color.g,
                                         messageTxt.color.b,
                                         Mathf.Lerp(messageTxt.color.a, 0, 0.5f));
        }
        if (player == null)
        {
            // Runs every frame while player is null and stops once a PlayerController with
            // isLocalPlayer is found.
            PlayerController[] ps = FindObjectsOfType<PlayerController>();
            for (int i = 0; i < ps.Length; i++)
            {
                if(ps[i].isLocalPlayer)
                {
                    player = ps[i];
                    break;
                }
            }
        }

        // Counts every PlayerController in the scene, the local one included.
        aliveTxt.text = FindObjectsOfType<PlayerController>().Length.ToString();

        if(bloodAlpha > 0)
            bloodAlpha -= Time.deltaTime;
        bloodPanel.color = new Color(bloodPanel.color.r, bloodPanel.color.g, bloodPanel.color.b, bloodAlpha);
    }

    public void showMsg(string msg)
    {
        messageTxt.text = msg;
        msgT = 0;
    }

    public void damaged()
    {
        bloodAlpha = 1;
    }

    public void updateHealth(float health)
    {
        // Health is read on a 0 to 100 scale; for example 65 gives fillAmount 0.65 and the pale
        // yellow tint, since it is not above 80 but is above 50.
        healthBar.fillAmount =  health / 100;
        if(health > 80)
            healthBar.color = Color.white;
        else if(health > 50)
            healthBar.color = new Color32(255, 255, 170, 255);
        else
            healthBar.color = new Color32(255, 110, 110, 255);
    }

    public void selectWeaponSlot1()
    {
        weaponSlot1Selected.SetActive(true);
        weaponSlot2Selected.SetActive(false);
    }

    public void selectWeaponSlot2()
    {
        weaponSlot1Selected.SetActive(false);
        weaponSlot2Selected.SetActive(true);
    }

    public void clearSelectedWeapon()
    {
        weaponSlot1Selected.SetActive(false);
        weaponSlot2Selected.SetActive(false);
    }

    public void toggleGunControls(bool value)
    {
        for (int i = 0; i < gunControls.Length; i++)
        {
            gunControls[i].SetActive(value);
        }
    }

    /// <summary>
    /// These handlers are UI button targets and need player to have been found by Update first.
    /// </summary>
    public void jump()
    {
        player.jump();
    }

    public void onAimBtnClicked()
    {
        player.aimBtnClicked();
    }
    public void onShootBtnClicked()
    {
        player.shootBtnClicked();
    }
    public void onShootBtnUp()
    {
        player.shootBtnUp();
    }

    public void reload()
    {
        player.reload();
    }

    public void crouch()
    {
        player.toggleCrouch();
    }

    public void changeSlot(int id)
    {
        player.changeSlot(id);
    }
}
