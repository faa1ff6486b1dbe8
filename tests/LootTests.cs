/*
 * These tests cover loot pickup, storage limits, weapon slots, damage and kill credit. Each test
 * spawns loot next to a host player and drives the UI with Click, Frames and the named-element
 * lookups from World, then checks the player's counts, slots and spawned pickups.
 */
using System.Linq;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static World;

/// <summary>Loot, inventory, weapon slots, damage and kills.</summary>
public class LootTests
{
    /// <summary>
    /// Places the loot half a unit along x from the player, close enough that the loot panel lists
    /// it two frames later.
    /// </summary>
    static GameObject Drop(GameObject prefab, PlayerController p) => Object.Instantiate(prefab, p.transform.position + new Vector3(0.5f, 0, 0), Quaternion.identity);

    /// <summary>
    /// Single throws unless exactly one item under Loots is usable.
    /// </summary>
    static PickupItem Medkit => Resources.LoadAll<PickupItem>("Loots").Single(i => i.usable);

    /// <summary>
    /// Gives the host 30 rounds of the first gun's ammo and one medkit, which the Inventory test
    /// expects to fill 40 of 100 storage.
    /// </summary>
    static PlayerController Stocked(out PickupItem ammo)
    {
        PlayerController p = Host();
        ammo = Gun(p, 0).ammoType;
        p.pickupLoot(ammo, 30);
        p.pickupLoot(Medkit, 1);
        return p;
    }

    /// <summary>
    /// The loot rows should list the gun first and the ammo second, with a count of 30, and no
    /// third row. The toggle button hides and reshows the panel.
    /// </summary>
    [Fact]
    public void PickUpLoot()
    {
        PlayerController p = Host();
        using TcpClient other = new TcpClient("127.0.0.1", 7777);
        GunData rifle = Gun(p, 0);
        GameObject ammoLoot = Drop(rifle.ammoType.lootPrefab, p);
        GameObject gunLoot = Drop(rifle.lootPrefab, p);
        Frames(2);
        Assert.True(Active("lootPanel"));
        Assert.Equal("Rifle", Text("lootRow0Name"));
        Assert.Equal("RifleAmmo", Text("lootRow1Name"));
        Assert.Equal("30", Text("lootRow1Count"));
        Assert.False(Active("lootRow2"));

        Click("lootToggleBtn");
        Frames();
        Assert.False(Active("lootPanel"));
        Click("lootToggleBtn");
        Frames();

        // Taking each row adds its contents and destroys that loot. The panel closes one frame
        // after nothing is left in reach.
        Click("lootRow1");
        Frames();
        Assert.Equal(30, Count(p, rifle.ammoType));
        Assert.True(ammoLoot == null);
        Click("lootRow0");
        Frames();
        Assert.Same(p.weapons[0], p.slot1);
        Assert.True(gunLoot == null);
        Frames();
        Assert.False(Active("lootPanel"));
    }

    [Fact]
    public void PickupsThatOverflowStorageStayAndAFullHandSwapsTheHeldGun()
    {
        PlayerController p = Host();
        // With 9 medkits stored, picking up 2 more should leave the count at 9.
        p.pickupLoot(Medkit, 9);
        GameObject medkits = Drop(Medkit.lootPrefab, p);
        medkits.GetComponent<pickupObject>().count = 2;
        Frames(2);
        Click("lootRow0");
        Frames();
        Assert.Equal(9, Count(p, Medkit));

        // Filling both slots leaves the later gun pickup no free slot, so it must replace the gun
        // in hand.
        p.pickupWeapon(Gun(p, 0));
        p.pickupWeapon(Gun(p, 1));
        p.pickupLoot(Gun(p, 0).ammoType, 1);
        Frames();
        Assert.Equal(1, p.curSlotNumber);
        p.slot1.roundsInMag = 7;
        Drop(Gun(p, 1).lootPrefab, p);
        Frames(2);
        Click("lootRow0");
        Frames();
        // The held rifle is dropped as loot with its rounds back as ammo.
        Assert.Same(p.weapons[1], p.slot1);
        // 1 stored round plus 7 from the dropped rifle's magazine gives 8.
        Assert.Equal(8, Count(p, Gun(p, 0).ammoType));
        Assert.Contains(Object.FindObjectsOfType<weaponPickup>(), w => w.gun == Gun(p, 0));
    }

    [Fact]
    public void Inventory()
    {
        PlayerController p = Stocked(out PickupItem ammo);
        Click("inventoryBtn");
        Frames();
        Assert.True(Active("Inventory"));
        Assert.Equal("RifleAmmo", Text("inventoryRow0Name"));
        Assert.Equal("30", Text("inventoryRow0Count"));
        Assert.Equal("Medkit", Text("inventoryRow1Name"));
        Assert.Equal("40/100", Text("storageTxt"));
        // Use is enabled for the usable medkit and disabled for ammo. The drop button then acts on
        // the last clicked row.
        Click("inventoryRow1");
        Assert.True(Find<Button>("useBtn").interactable);
        Click("inventoryRow0");
        Assert.False(Find<Button>("useBtn").interactable);

        Click("dropBtn");
        Frames();
        // Dropping takes all 30 rounds into one pickup of count 30, and the medkit moves up to row
        // 0.
        Assert.Equal(0, Count(p, ammo));
        Assert.Contains(Object.FindObjectsOfType<pickupObject>(), l => l.item == ammo && l.count == 30);
        Assert.Equal("Medkit", Text("inventoryRow0Name"));

        p.pickupWeapon(Gun(p, 0));
        Frames();
        Assert.Equal("Rifle", Text("inventoryWeapon1Name"));
        p.slot1.roundsInMag = 12;
        Click("inventoryWeapon1DropBtn");
        Frames();
        Assert.Null(p.slot1);
        // Storage held no ammo, so the 12 rounds in the dropped rifle's magazine give exactly 12.
        Assert.Equal(12, Count(p, ammo));
        Assert.Contains(Object.FindObjectsOfType<weaponPickup>(), w => w.gun == Gun(p, 0));
    }

    [Fact]
    public void DropTakesTheItemShownAfterAnotherRunsOut()
    {
        PlayerController p = Stocked(out PickupItem ammo);
        // Emptying the ammo entry and refreshing after the inventory opens shows the medkit in row
        // 0. The drop must take that medkit, not the empty ammo entry.
        p.lootList[0].count = 0;
        Click("inventoryBtn");
        p.inventory.updateInventory(p.lootList);
        Click("inventoryRow0");
        Click("dropBtn");
        Frames();
        Assert.Equal(0, Count(p, Medkit));
        Assert.Contains(Object.FindObjectsOfType<pickupObject>(), l => l.item == Medkit && l.count == 1);
    }

    [Fact]
    public void WeaponSlots()
    {
        PlayerController p = Host();
        // The shoot button stays hidden until a gun is held.
        Assert.False(Active("shootBtn"));
        p.pickupWeapon(Gun(p, 0));
        p.pickupWeapon(Gun(p, 1));
        Frames();
        Assert.Equal(1, p.curSlotNumber);
        // Two pickups leave slot 1 in hand, with slot 2 shown on the back.
        Assert.True(p.slot2.weaponInBack.gameObject.activeSelf);
        Assert.True(Active("shootBtn"));
        Assert.Equal("0  /0", Find<Image>("slot1Btn").GetComponentInChildren<Text>().text);
        Assert.Equal(Color.red, Find<Image>("slot1Btn").color);

        // Clicking slot 2 switches to it within a second and moves slot 1 to the back. Clicking
        // slot 2 again goes to slot 0, which hides both guns and the shoot button.
        Click("slot2Btn");
        Assert.True(Until(() => p.curSlotNumber == 2, 1));
        Assert.True(p.slot1.weaponInBack.gameObject.activeSelf);
        Assert.True(p.slot2.gameObject.activeSelf);
        Assert.False(p.slot1.gameObject.activeSelf);
        Seconds(0.5f);

        Click("slot2Btn");
        Assert.True(Until(() => p.curSlotNumber == 0, 1));
        Assert.False(p.slot2.gameObject.activeSelf);
        Assert.False(Active("shootBtn"));
    }

    [Fact]
    public void DamageDeathAndKills()
    {
        PlayerController p = Host();
        ControlCanvas cc = Object.FindObjectOfType<ControlCanvas>();
        PlayerController other = Other(new Vector3(5, 0, 5));
        other.p_name = "bob";
        // The command is sent from the other player with the host's netId, and the kill is
        // credited to the host.
        other.CmdSendKill(p.netId, "bob");
        Frames();
        Assert.Equal(1, p.kills);
        Assert.Equal("You killed bob", cc.messageTxt.text);
        Assert.Equal("1 Kills", cc.killsTxt.text);

        other.curSlotNumber = 1;
        other.CmdPingShotPlayer(p.netId, 30, other.netId);
        Frames();
        // A 30-point hit shows as 0.7 on the bar.
        Assert.Equal(0.7f, cc.healthBar.fillAmount, 3);
        Assert.True(cc.bloodPanel.color.a > 0.9f);
        Vector3 view = Camera.main.transform.position;
        // A further 80 points takes the 70 remaining health past zero, so the kill goes to the
        // shooter. The canvas hides and the die state plays.
        other.CmdPingShotPlayer(p.netId, 80, other.netId);
        Frames();
        Assert.Equal("You got killed by bob", cc.messageTxt.text);
        Assert.Equal(1, other.kills);
        Assert.False(Active("ControlCanvas"));
        Assert.True(p.anim.GetCurrentAnimatorStateInfo(0).IsName("die"));
        UnityEngine.Rendering.PostProcessing.ColorGrading grading = null;
        Object.FindObjectOfType<UnityEngine.Rendering.PostProcessing.PostProcessVolume>().profile.TryGetSettings(out grading);
        // About five seconds after death, saturation reaches -100 and the camera sits 8 units
        // higher.
        Seconds(5.1f);
        Assert.Equal(-100, grading.saturation.value, 0);
        Assert.Equal(view.y + 8, Camera.main.transform.position.y, 1);
    }

    [Fact]
    public void HealthBarColoursAndNoKillerWithoutARecentShotOrAShooter()
    {
        PlayerController p = Host();
        ControlCanvas cc = Object.FindObjectOfType<ControlCanvas>();
        // At 90 health the bar should be white, at 60 pale yellow and at 40 light red.
        foreach (var (health, colour) in new[] { (90f, Color.white), (60f, (Color)new Color32(255, 255, 170, 255)), (40f, (Color)new Color32(255, 110, 110, 255)) })
        {
            p.health = health;
            Frames();
            Assert.Equal(colour, cc.healthBar.color);
        }
        // Dying with no shot in the last two seconds names no killer.
        p.health = 0;
        Frames();
        Assert.Equal("", cc.messageTxt.text);
        Assert.False(Active("ControlCanvas"));

        // Nor does dying just after the shooter has left.
        p = Host();
        cc = Object.FindObjectOfType<ControlCanvas>();
        PlayerController other = Other(new Vector3(5, 0, 5));
        other.curSlotNumber = 1;
        other.CmdPingShotPlayer(p.netId, 30, other.netId);
        Object.Destroy(other.gameObject);
        Frames();
        p.health = 0;
        Frames();
        Assert.Equal("", cc.messageTxt.text);
        Assert.False(Active("ControlCanvas"));
    }
}
