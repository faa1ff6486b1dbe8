/*
 * Plays the game as host through World.Host, which boots the level as server with one local
 * player. Touch input is fed through Pointer and Click and keyboard axes through Input.axes. Time
 * is advanced in 0.02 s steps before positions, camera axes, animator states, health, ammo and
 * played sounds are checked. Walked, Armed and Fire are shared helpers. Armed gives the player a
 * chosen gun with 30 rounds in the mag, and Fire holds the shoot button until a condition holds or
 * 2 s pass.
 */
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static World;

/// <summary>Moving, looking, climbing, shooting and reloading, in one process as host.</summary>
public class PlayTests
{
    static float Walked(PlayerController p, float seconds)
    {
        // The player is put back at the origin, and only the x and z distance is returned, so
        // height does not count toward the distance walked.
        p.transform.position = Vector3.zero;
        Seconds(seconds);
        return new Vector2(p.transform.position.x, p.transform.position.z).magnitude;
    }

    [Fact]
    public void MoveJumpCrouch()
    {
        PlayerController p = Host();
        Pointer("joystick", EventTriggerType.PointerDown, 100, 100);
        Pointer("joystick", EventTriggerType.Drag, 100, 200);
        Seconds(0.5f);
        // The drag points 100 px up from the press point. Over 0.5 s the player must cover 2.5 to
        // 3.1 units along z, about 5 to 6.2 units per second.
        Assert.InRange(p.transform.position.z, 2.5f, 3.1f);
        Pointer("joystick", EventTriggerType.PointerUp, 100, 200);

        // The keyboard's axes, relative to a camera turned right.
        Find<CinemachineFreeLook>("playerNormalCamera").m_XAxis.Value = 90;
        // With the camera yawed 90 degrees, forward input moves the player along +x instead of +z.
        Input.axes["Vertical"] = 1;
        Frames();
        p.transform.position = Vector3.zero;
        Seconds(0.5f);
        Assert.InRange(p.transform.position.x, 2.5f, 3.1f);
        Assert.InRange(p.transform.position.z, -0.1f, 0.1f);
        // The player turns toward its direction of travel, but it may still be turning, so any yaw
        // from 45 to 91 is accepted.
        Assert.InRange(p.transform.eulerAngles.y, 45, 91);
        Input.axes.Clear();

        Click("jumpBtn");
        Frames(5);
        Assert.True(p.transform.position.y > 0.5f);
        Assert.True(Until(() => p.controller.isGrounded, 3));

        Click("crouchBtn");
        Frames();
        // Crouching lowers both camera follow points to 1.1, from the 1.6 standing height checked
        // later.
        Assert.Equal(1.1f, p.normalCamFollow.localPosition.y, 3);
        Assert.Equal(1.1f, p.aimCamFollow.localPosition.y, 3);
    }

    [Fact]
    public void AimingOrCrouchingHalvesSpeedAndJumpStandsUpFromCrouch()
    {
        PlayerController p = Armed(out _);
        Input.axes["Vertical"] = 1;
        float walk = Walked(p, 0.5f);
        Click("crouchBtn");
        // A second click on crouch stands back up. The halved distance is compared to one decimal
        // place.
        Assert.Equal(walk / 2, Walked(p, 0.5f), 1);
        Click("crouchBtn");
        Click("aimBtn");
        Assert.Equal(walk / 2, Walked(p, 0.5f), 1);
        Click("aimBtn");
        Input.axes.Clear();

        Click("crouchBtn");
        Frames();
        Click("jumpBtn");
        Frames(5);
        // A jump while crouched only stands the player up: it stays at y 0 and the camera follow
        // point returns to 1.6.
        Assert.Equal(0, p.transform.position.y);
        Assert.Equal(1.6f, p.normalCamFollow.localPosition.y, 3);
    }

    [Fact]
    public void LookAround()
    {
        Host();
        CinemachineFreeLook cam = Find<CinemachineFreeLook>("playerNormalCamera");
        Pointer("cameraPad", EventTriggerType.PointerDown, 500, 500);
        Pointer("cameraPad", EventTriggerType.Drag, 600, 500);
        // A 100 px horizontal drag sets the X axis to 20 degrees, 0.2 degrees per pixel, before
        // any frame runs. One frame then lets the camera follow.
        Assert.Equal(20, cam.m_XAxis.Value, 3);
        Frames();
        Assert.Equal(20, Camera.main.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void ClimbAWall()
    {
        PlayerController p = Host();
        // At z 18.5 the jump starts a wall climb. The player ends at z 19.55 facing yaw 0, and the
        // climb plays the audio manager's clip.
        p.transform.position = new Vector3(0, 0, 18.5f);
        Frames();
        Click("jumpBtn");
        Frames(2);
        Assert.True(p.anim.GetCurrentAnimatorStateInfo(0).IsName("WallClimb"));
        Assert.Equal(19.55f, p.transform.position.z, 2);
        Assert.Equal(0, p.transform.eulerAngles.y, 1);
        Assert.Contains(AudioSource.played, c => c == p.audioMgr.clip);
        Assert.True(Until(() => p.anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"), 2));
        Assert.True(p.controller.enabled);
    }

    static PlayerController Armed(out weapon gun, int index = 0)
    {
        PlayerController p = Host();
        // The index picks the gun from p.weapons. The 0.6 s wait lets the pickup settle before the
        // test acts.
        p.pickupWeapon(Gun(p, index));
        gun = p.slot1;
        gun.roundsInMag = 30;
        Seconds(0.6f);
        return p;
    }

    static bool Fire(weapon gun, System.Func<bool> hit)
    {
        // The shoot button is released whether or not the condition became true, so later steps
        // start with it up.
        Pointer("shootBtn", EventTriggerType.PointerDown, 0, 0);
        bool done = Until(hit, 2);
        Pointer("shootBtn", EventTriggerType.PointerUp, 0, 0);
        return done;
    }

    [Fact]
    public void AimAndShoot()
    {
        PlayerController p = Armed(out weapon gun);
        Click("aimBtn");
        Frames(3);
        Assert.True(Find<CinemachineFreeLook>("playerAimCamera").enabled);
        Assert.True(p.m_crosshair.visible);
        Click("aimBtn");
        Frames();
        Assert.False(p.aiming);

        // With the victim at y 0 the shot meets the head hitbox, and at y 0.4 in the next test it
        // meets the body.
        PlayerController victim = Other(new Vector3(0.6f, 0, 10));
        float spread = p.m_crosshair.curSpace;
        Assert.True(Fire(gun, () => victim.health < 100));
        Assert.Equal(100 - hitbox.getDamage(hitbox.hitBoxType.Head), victim.health);
        Assert.True(gun.roundsInMag < 30);
        Assert.True(gun.muzzleFlash.activeSelf);
        // Firing widens the crosshair spread and pushes the camera's vertical axis below 0.
        Assert.True(p.m_crosshair.curSpace > spread);
        Assert.True(Find<CinemachineFreeLook>("playerNormalCamera").m_YAxis.Value < 0);
        Assert.Contains(AudioSource.played, c => c == gun.gunData.fireSFX);
    }

    [Fact]
    public void ShotsHitByBodyPartWallsGetDecalsAndNearObstaclesStopThem()
    {
        PlayerController p = Armed(out weapon gun);
        PlayerController victim = Other(new Vector3(0.6f, 0.4f, 10));
        Assert.True(Fire(gun, () => victim.health < 100));
        Assert.Equal(100 - hitbox.getDamage(hitbox.hitBoxType.Body), victim.health);

        Object.Destroy(victim.gameObject);
        Frames();
        Assert.True(Fire(gun, () => GameObject.Find("decal(Clone)") != null));
        Assert.Equal(19.75f, GameObject.Find("decal(Clone)").transform.position.z, 2);

        // A small collider placed just in front of the shooter blocks the shot. No round is spent
        // within 2 s, and the crosshair turns inactive.
        GameObject crate = new GameObject("crate", typeof(BoxCollider));
        crate.transform.position = new Vector3(0.6f, 1.6f, 0.4f);
        crate.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        Frames();
        int rounds = gun.roundsInMag;
        Assert.False(Fire(gun, () => gun.roundsInMag < rounds));
        Assert.False(p.m_crosshair.active);
    }

    [Fact]
    public void Reload()
    {
        // Gun 1 holds 40 rounds. With 50 ammo and an empty mag, the reload loads 40 and leaves 10.
        PlayerController p = Armed(out weapon gun, 1);
        PickupItem ammo = gun.gunData.ammoType;
        gun.roundsInMag = 0;
        p.pickupLoot(ammo, 50);
        Seconds(0.6f);
        Click("reloadBtn");
        // The mag is hidden, a fake mag appears in the hand, a dropped mag shows up as a
        // Rigidbody, and when the reload ends the real mag is shown again.
        Assert.True(Until(() => !gun.mag.activeSelf, 1));
        Assert.True(p.propsMgr.fakeMagInHand.activeSelf);
        Assert.True(Until(() => Object.FindObjectsOfType<Rigidbody>().Any(), 1));
        Assert.True(Until(() => !p.reloading, 2));
        Assert.Equal(40, gun.roundsInMag);
        Assert.Equal(10, Count(p, ammo));
        Assert.True(Until(() => gun.mag.activeSelf, 1));
        Assert.False(p.propsMgr.fakeMagInHand.activeSelf);
    }

    [Fact]
    public void ReloadTakesNoMoreThanTheMagHoldsAndStartsOnAnEmptyMag()
    {
        PlayerController p = Armed(out weapon gun);
        PickupItem ammo = gun.gunData.ammoType;
        // The mag holds 25 of 30, so the reload takes 5 and leaves 45 of the 50 rounds.
        gun.roundsInMag = 25;
        p.pickupLoot(ammo, 50);
        Seconds(0.6f);
        Click("reloadBtn");
        Assert.True(Until(() => !p.reloading, 3));
        Assert.Equal(30, gun.roundsInMag);
        Assert.Equal(45, Count(p, ammo));

        gun.roundsInMag = 0;
        // Holding shoot with an empty mag starts a reload by itself, which takes 30 more rounds
        // and leaves 15.
        Pointer("shootBtn", EventTriggerType.PointerDown, 0, 0);
        Assert.True(Until(() => p.reloading, 2));
        Pointer("shootBtn", EventTriggerType.PointerUp, 0, 0);
        Assert.True(Until(() => !p.reloading, 3));
        Assert.Equal(30, gun.roundsInMag);
        Assert.Equal(15, Count(p, ammo));

        // With no ammo left, reloading stops at once.
        p.lootList.Clear();
        gun.roundsInMag = 0;
        Click("reloadBtn");
        Frames(2);
        Assert.False(p.reloading);
        Assert.Equal(0, gun.roundsInMag);
    }
}
