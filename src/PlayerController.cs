/*
 * Runs one networked shooter player on Mirror: the owning client reads keyboard or on-screen
 * joystick input, moves a CharacterController, steers two Cinemachine free-look cameras, raycasts
 * shots and manages two weapon slots plus a loot list. Actions other peers must see go through
 * Command methods to the server, which applies them and relays them through ClientRpc methods that
 * the owner mostly skips because it already applied them locally. Name, health and kills are
 * SyncVars written on the server. FixedUpdate drives everything: the zone check runs on every
 * copy, then only the owner runs checkFront, wallClimb, updateGunUI, shoot and move in that order.
 * When health reaches zero the owner reports its killer if shot within 2 seconds, plays death
 * everywhere and disables this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using UnityEngine.UI;
using Cinemachine;

public class PlayerController : NetworkBehaviour
{
    /// <summary>
    /// Set on the server by CmdUpdateName from the local username, so every client can show it in
    /// kill messages.
    /// </summary>
    [Header("Network")]
    [SyncVar]
    public string p_name;
    /// <summary>
    /// Lowered only on the server by damage() and the gas zone; the owner polls it each step and
    /// dies once it is zero or below.
    /// </summary>
    [SyncVar]

    public float health;

    /// <summary>
    /// Incremented on the server in CmdSendKill when this player is credited with a kill.
    /// </summary>
    [SyncVar]
    public int kills;

    /// <summary>
    /// Looked up in Start when unassigned; read only when both keyboard axes are exactly zero.
    /// </summary>
    public joystick movementJoystick;
    [Header("Movement")]
    public float speed = 6f;
    public float jumpSpeed = 10f;
    /// <summary>
    /// Smoothing time for SmoothDampAngle while moving; standing still or airborne uses five times
    /// this value, so turning is slower.
    /// </summary>
    public float turnSmoothTime = 0.1f;
    /// <summary>
    /// Applied whenever aiming, shooting, reloading, changing gun, crouched or picking up: with
    /// speed 6 this gives 3 units per second at full stick.
    /// </summary>
    public float aimingSpeedMultiplier = 0.5f;
    public CharacterController controller;
    public Transform cam;
    public CinemachineFreeLook cineCam;
    public CinemachineFreeLook aimCam;
    public Transform normalCamFollow;
    public Transform aimCamFollow;
    public Transform rootMotionCamFollow;
    /// <summary>
    /// Set by jump() and cleared by the jump branch of move() whether or not the player was
    /// grounded.
    /// </summary>
    public bool jumped = false;
    private float turnSmoothVelocity;
    public GameObject blobShadow;
    /// <summary>
    /// Hips position saved every step during the early part of a wall climb; the player is placed
    /// from it when the climb ends.
    /// </summary>
    private Vector3 lastHipsPos = Vector3.zero;

    [HideInInspector]
    public Vector3 moveDirection;

    /// <summary>
    /// Horizontal displacement for one step, already multiplied by the delta time; it is not reset
    /// while airborne, so the last grounded step repeats in the air.
    /// </summary>
    public Vector3 movingVector;
    public Vector3 crouchCamOffset;

    [Header("Shooting")]
    public bool aiming = false;
    public bool shooting = false;
    public Transform aimSpine;

    [Header("Weapons")]
    public LayerMask weaponMask;
    /// <summary>
    /// Every gun model on this player; the array index is the localId sent over the network, and
    /// slot1 and slot2 point at entries of this array.
    /// </summary>
    public weapon[] weapons;
    /// <summary>
    /// 0 means empty hands, 1 or 2 selects slot1 or slot2; a slot number whose slot is null falls
    /// back to 0.
    /// </summary>
    public int curSlotNumber = 0;
    public weapon slot1;
    public weapon slot2;
    public crosshair m_crosshair;
    public Transform weaponSlot1Position;
    public Transform weaponSlot2Position;

    [Header("Loots")]
    public Inventory inventory;
    public List<lootsListItem> lootList = new List<lootsListItem>();
    public playerInteractorer interactor;
    public float maxDist = 2f;

    [Header("Weapon UI")]
    public Image weapon1Img;
    public Image weapon2Img;

    [Header("Animations")]
    public AvatarMask legsMask;
    public Animator anim;
    public AnimatorOverrideController emptyHand;
    public AnimatorOverrideController rifle;
    public playerAnimPropsManager propsMgr;
    public audio audioMgr;
    [Header("Special Positions")]
    public float wallClimbAnimationTime = 0.7f;
    public Vector2 wallClimbPositionDiffer = new Vector2(1f, 2f);
    /// <summary>
    /// Vertical offset added when the player is snapped to a wall and again when placed at the end
    /// of the climb.
    /// </summary>
    public float heightDiffer = 0.2f;

    [Header("Front Sensor")]
    public Transform sensingObject;

    [Header("SFX")]
    public AudioClip[] footsteps;
    public Transform hips;

    [Header("Monitor")]
    public Vector3 eulerAngles;
    /// <summary>
    /// Distance to the zone centre measured in the horizontal plane only, with y ignored.
    /// </summary>
    public float distToZone;

    public bool reloading = false;
    /// <summary>
    /// Mirrors whether base layer 0 is in the WallClimb state, refreshed at the end of each
    /// wallClimb call.
    /// </summary>
    bool climbingWall = false;
    /// <summary>
    /// Makes sure the end-of-climb snap runs once per climb.
    /// </summary>
    bool wallClimbFinished = false;
    ControlCanvas _cc;
    bool pickingLoot = false;
    /// <summary>
    /// Follow-target local positions captured in Start; the crouch offset is added on top of them
    /// each step.
    /// </summary>
    Vector3 normalTargetDef;
    Vector3 aimTargetDef;
    /// <summary>
    /// Raw input from the last grounded move; the crosshair treats magnitude 0.1 or more as
    /// walking.
    /// </summary>
    Vector3 direction;
    /// <summary>
    /// lastShotTime and lastShooterID are written by RpcShot; the owner credits a kill only if
    /// death comes less than 2 seconds after the last hit.
    /// </summary>
    DateTime lastShotTime = new DateTime();
    public uint lastShooterID = 0;

    /// <summary>
    /// Shared setup runs on every copy; remote copies turn off the interactor and stop, while the
    /// owner binds cameras, HUD, crosshair and inventory buttons. _cc must be found before the
    /// weapon images and inventory are read from it.
    /// </summary>
    public void Start()
    {
        // Runs before the local-player check because CmdFire and RpcFire pick guns by localId, and
        // each copy numbers them by array position.
        giveLocalGunIds();
        StartCoroutine(startAnimator());
        if (!isLocalPlayer)
        {
            interactor.enabled = false;
            return;
        }
        _cc = FindObjectOfType<ControlCanvas>();
        // Sent to the server so the name SyncVar reaches every client.
        CmdUpdateName(PlayerPrefs.GetString("username"));
        normalTargetDef = normalCamFollow.localPosition;
        aimTargetDef = aimCamFollow.localPosition;
        Application.targetFrameRate = 60;
        if (movementJoystick == null)
        {
            movementJoystick = FindObjectOfType<joystick>();
        }
        cam = Camera.main.transform;
        if (cineCam == null)
        {
            // Cameras are found by scene object name only when not assigned in the inspector, and
            // only then are their follow and look targets set.
            cineCam = GameObject.Find("playerNormalCamera").GetComponent<CinemachineFreeLook>();
            cineCam.Follow = normalCamFollow;
            cineCam.LookAt = normalCamFollow;
        }

        if (aimCam == null)
        {
            aimCam = GameObject.Find("playerAimCamera").GetComponent<CinemachineFreeLook>();
            aimCam.Follow = aimCamFollow;
            aimCam.LookAt = aimCamFollow;
        }

        weapon1Img = _cc.weapon1Img;
        weapon2Img = _cc.weapon2Img;
        m_crosshair = FindObjectOfType<crosshair>();
        // Set locally first, then the server copy and the other clients are told through the
        // command and its Rpc.
        anim.runtimeAnimatorController = emptyHand;
        CmdUpdateAnimatorRuntimeController(0);

        updateActiveGun();

        lootList = new List<lootsListItem>();
        inventory = _cc.inventory;

        // Drop buttons call back into this owner's dropWeapon and dropItem.
        inventory.weapon1_drop_btn.onClick.AddListener(() =>
        {
            dropWeapon(1);
        });
        inventory.weapon2_drop_btn.onClick.AddListener(() =>
        {
            dropWeapon(2);
        });
        inventory.inventory_drop_btn.onClick.AddListener(() =>
        {
            dropItem();
        });
        inventory.updateInventory(lootList);
    }

    /// <summary>
    /// Each weapon's localId becomes its array index, so the third entry gets 2.
    /// </summary>
    void giveLocalGunIds()
    {
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].localId = i;
        }
    }

    /// <summary>
    /// Waits one second, then enables the NetworkAnimator on this copy.
    /// </summary>
    IEnumerator startAnimator()
    {
        yield return new WaitForSeconds(1f);
        GetComponent<NetworkAnimator>().enabled = true;
    }

    /// <summary>
    /// Runs on the server; assigning the SyncVar spreads the name to clients.
    /// </summary>
    [Command]
    public void CmdUpdateName(string _pname)
    {
        p_name = _pname;
        Debug.Log("New player " + NetworkServer.connections.Count);
    }

    /// <summary>
    /// 0 selects the empty-hand controller and 1 the rifle; other ids change nothing on the server
    /// but are still relayed.
    /// </summary>
    [Command]
    public void CmdUpdateAnimatorRuntimeController(int id)
    {
        if (id == 0)
            anim.runtimeAnimatorController = emptyHand;
        else if (id == 1)
            anim.runtimeAnimatorController = rifle;
        RpcUpdateAnimatorRuntimeController(id);
    }

    /// <summary>
    /// The owner returns at once because it set its controller before sending the command.
    /// </summary>
    [ClientRpc]
    public void RpcUpdateAnimatorRuntimeController(int id)
    {
        if (isLocalPlayer)
            return;
        if (id == 0)
            anim.runtimeAnimatorController = emptyHand;
        else if (id == 1)
            anim.runtimeAnimatorController = rifle;
    }

    /// <summary>
    /// Physics.SyncTransforms pushes the new transform to the physics scene at once instead of
    /// waiting for the next simulation step.
    /// </summary>
    [ClientRpc]
    public void RpcChangePosition(Vector3 position)
    {
        transform.position = position;
        Physics.SyncTransforms();

    }

    private void FixedUpdate()
    {
        if (FindObjectOfType<zone>() != null)
        {
            // The zone radius is half its x scale: a scale of 100 gives radius 50, so standing 51
            // units away costs 1 health per second on the server.
            distToZone = Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(FindObjectOfType<zone>().transform.position.x, 0, FindObjectOfType<zone>().transform.position.z));
            // The server takes the gas damage, so the synced health keeps it.
            if (isServer && FindObjectOfType<zone>().started && distToZone > FindObjectOfType<zone>().transform.localScale.x / 2f)
                health = health - Time.deltaTime;
        }
        // Everything below drives input, camera and HUD, so only the owning client runs it.
        if (!isLocalPlayer)
            return;


        if (FindObjectOfType<zone>() != null)
        {
            var gas = FindObjectOfType<zone>();
            if (gas.started)
            {
                if (distToZone > gas.transform.localScale.x / 2f)
                {
                    // The warning panel shows only while the zone has started and the player is
                    // outside its radius.
                    _cc.zonePanel.SetActive(true);
                }
                else
                    _cc.zonePanel.SetActive(false);
            }
        }

        _cc.killsTxt.text = $"{kills} Kills";

        // Kill credit needs a hit less than 2 seconds ago and a shooter identity that still
        // exists; Cmdie plays death on the server and others, and _die disables this component so
        // this method stops running.
        if (health <= 0)
        {
            if (DateTime.Now - lastShotTime < new TimeSpan(0,0,2) && getNetworkIdentity(lastShooterID) != null)
            {
                _cc.showMsg("You got killed by " + getNetworkIdentity(lastShooterID).GetComponent<PlayerController>().p_name);
                CmdSendKill(lastShooterID,p_name);
            }
            Cmdie();
            _die();
        }
        else
        {
            _cc.updateHealth(health);
            // Round-trip time is in seconds, so 0.045 is shown as "45 ms".
            _cc.debugTxt.text = (NetworkTime.rtt * 1000).ToString("n0") + " ms";

            eulerAngles = transform.eulerAngles;
            // Animator layer 1 being in Pickup counts as picking loot, which blocks firing and
            // slows movement.
            pickingLoot = anim.GetCurrentAnimatorStateInfo(1).IsName("Pickup");


            anim.SetBool("crouch", crouched);

            // Reset every step; shoot sets it back to true only on a step that fires.
            m_crosshair.firing = false;
            m_crosshair.walking = direction.magnitude >= 0.1f;
            m_crosshair.visible = aiming;

            if (crouched)
            {
                normalCamFollow.localPosition = normalTargetDef + crouchCamOffset;
                aimCamFollow.localPosition = aimTargetDef + crouchCamOffset;
            }
            else
            {
                normalCamFollow.localPosition = normalTargetDef;
                aimCamFollow.localPosition = aimTargetDef;
            }
            // checkFront runs first so wallClimb and move see the current obstacle; wallClimb
            // refreshes climbingWall before move is skipped or run.
            checkFront();
            wallClimb();
            updateGunUI();
            shoot();
            if (!climbingWall)
                move();
            if (aiming)
            {
                // The aim camera copies the free-look axes so both views point the same way when
                // switching. Layer 1 weight moves halfway to 1 each step (0, 0.5, 0.75, 0.875),
                // and shoot fires only when it reads exactly 1.
                aimCam.m_XAxis = cineCam.m_XAxis;
                aimCam.m_YAxis = cineCam.m_YAxis;
                anim.SetFloat("aimCamY", aimCam.m_YAxis.Value);
                anim.SetLayerWeight(1, Mathf.Lerp(anim.GetLayerWeight(1), 1, 0.5f));
            }
            else if (anim.GetCurrentAnimatorStateInfo(1).IsName("shoot") || reloading || changingGun || pickingLoot)
                anim.SetLayerWeight(1, Mathf.Lerp(anim.GetLayerWeight(1), 1, 0.5f));
            else
                anim.SetLayerWeight(1, 0);
        }
    }

    /// <summary>
    /// Moves in two calls per step: vertical from moveDirection times delta time, then horizontal
    /// from movingVector. Being airborne always cancels aiming.
    /// </summary>
    public void move()
    {
        controller.Move(moveDirection * Time.deltaTime);

        if (!controller.isGrounded)
        {
            moveDirection.y -= 9.8f * Time.deltaTime;
            aimToggle(false);
        }

        if (Input.GetKey(KeyCode.Space) || jumped)
        {
            if (controller.isGrounded)
            {
                // A grounded jump press first resets vertical velocity; if the object ahead is
                // tagged Wall it starts a climb instead of a jump.
                moveDirection.y = -1f;
                if (sensingObject != null && sensingObject.tag == "Wall")
                {

                    // The controller is disabled so the teleport beside the wall holds, and the
                    // camera follows the root-motion target during the climb.
                    controller.enabled = false;
                    anim.CrossFadeInFixedTime("WallClimb", 0.1f);
                    cineCam.LookAt = rootMotionCamFollow;
                    cineCam.Follow = rootMotionCamFollow;
                    transform.position = PlayerControllerHelper.playerPositionNearWall(sensingObject, transform.position, 0.2f) + new Vector3(0, heightDiffer);
                    transform.eulerAngles = PlayerControllerHelper.getWallRotation(sensingObject, transform.position);
                }
                else
                    moveDirection.y = jumpSpeed;
            }
            // Cleared even when airborne, so a button press in the air is dropped rather than held
            // until landing.
            jumped = false;
        }
        // Any of these states scales horizontal speed by aimingSpeedMultiplier.
        bool noRotation = aiming || shooting || reloading || changingGun || crouched || pickingLoot;

        if (controller.isGrounded)
        {

            // During the landing state on layer 0 the method returns early, which also skips the
            // horizontal Move for that step.
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("fallToLand"))
                return;
            float horizontal = 0;
            float vertical = 0;
            // Keyboard input wins whenever either axis is nonzero; otherwise the joystick is read.
            if (Input.GetAxis("Horizontal") == 0 && Input.GetAxis("Vertical") == 0)
            {
                horizontal = movementJoystick.input.x;
                vertical = movementJoystick.input.y;
            }
            else
            {
                horizontal = Input.GetAxis("Horizontal");
                vertical = Input.GetAxis("Vertical");
            }
            direction = new Vector3(horizontal, 0, vertical);
            // While aiming the blend tree gets real input for strafing; otherwise it always gets
            // forward (0, 1).
            if (aiming)
            {
                anim.SetFloat("Horizontal", horizontal);
                anim.SetFloat("Vertical", vertical);
            }
            else
            {
                anim.SetFloat("Horizontal", 0);
                anim.SetFloat("Vertical", 1);
            }
            if (direction.magnitude >= 0.1f)
            {

                // The input angle is taken relative to camera yaw: input (1, 0) gives 90 degrees,
                // so with a camera yaw of 30 the target is 120.
                float targetAngle = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg + cam.eulerAngles.y;

                float angle = Mathf.SmoothDampAngle(transform.eulerAngles.y, targetAngle, ref turnSmoothVelocity, turnSmoothTime);
                if (aiming)
                    angle = cam.transform.eulerAngles.y;

                transform.rotation = Quaternion.Euler(0, angle, 0);

                Vector3 moveDir = Quaternion.Euler(0, targetAngle, 0) * Vector3.forward;
                // Input below 0.3 is raised to 0.3. At full stick, speed 6, no slowdown and a 0.02
                // s step, this is 0.12 units, and movingSpeed becomes 1.2.
                movingVector = moveDir.normalized * (direction.magnitude < 0.3f ? 0.3f : direction.magnitude) * speed * (noRotation ? aimingSpeedMultiplier : 1) * Time.deltaTime;
                anim.SetBool("moving", true);
                anim.SetFloat("movingSpeed", new Vector3(movingVector.x,0,movingVector.z).magnitude *10f);
            }
            else if (!climbingWall)
            {
                // Standing still, the body turns toward camera yaw slowly; rotatingSpeed receives
                // this step's yaw change clamped to plus or minus 0.9, since a Lerp with t of 1
                // returns the target.
                float targetAngle = cam.transform.eulerAngles.y;
                float angle = Mathf.SmoothDampAngle(transform.eulerAngles.y, targetAngle, ref turnSmoothVelocity, turnSmoothTime * 5);
                Vector3 eulerAngle = transform.eulerAngles;
                if (aiming)
                    angle = cam.transform.eulerAngles.y;

                transform.rotation = Quaternion.Euler(0, angle, 0);

                movingVector = Vector3.zero;
                anim.SetBool("moving", false);
                anim.SetFloat("rotatingSpeed", Mathf.Lerp(anim.GetFloat("rotatingSpeed"), Mathf.Clamp(transform.eulerAngles.y - eulerAngle.y, -0.9f, 0.9f), 1));
            }


            anim.SetBool("jumping", false);
        }
        else
        {
            // In the air the body still turns toward camera yaw unless climbing, and movingVector
            // keeps its last grounded value.
            if (!climbingWall)
            {
                float targetAngle = cam.transform.eulerAngles.y;
                float angle = Mathf.SmoothDampAngle(transform.eulerAngles.y, targetAngle, ref turnSmoothVelocity, turnSmoothTime * 5);

                if (aiming)
                    angle = cam.transform.eulerAngles.y;
                transform.rotation = Quaternion.Euler(0, angle, 0);
            }
            anim.SetBool("jumping", true);
        }


        controller.Move(movingVector);
    }

    void wallClimb()
    {

        // Reloading skips the climb block for this step; the flag is recomputed from the animator
        // at the end.
        if (reloading)
            climbingWall = false;
        if (climbingWall)
        {
            aimToggle(false);
            // Before the threshold the hips position is tracked. After it, the camera target is
            // restored once and the player is placed from the hips: hips at y 3.0 with
            // heightDiffer 0.2 gives 3.0 - 0.25 + 0.2 = 2.95.
            if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime <= wallClimbAnimationTime)
            {
                wallClimbFinished = false;
                lastHipsPos = hips.position;
            }
            else
            {
                if (!wallClimbFinished)
                {
                    cineCam.LookAt = normalCamFollow;
                    cineCam.Follow = normalCamFollow;
                    // The controller is disabled around the teleport and enabled afterward; this
                    // also re-enables the controller that move() turned off when the climb began.
                    controller.enabled = false;
                    anim.CrossFadeInFixedTime("Idle", 0.01f);
                    transform.position = lastHipsPos - new Vector3(0, 0.25f, 0) + new Vector3(0, heightDiffer);
                    controller.enabled = true;
                    wallClimbFinished = true;
                }
            }

        }
        // Because this is read from the animator, it turns true only once the WallClimb crossfade
        // has entered that state.
        climbingWall = anim.GetCurrentAnimatorStateInfo(0).IsName("WallClimb");
    }
    void checkFront()
    {
        RaycastHit raycastHit = new RaycastHit();
        // The ray starts at the player's pivot, reaches 2 units and uses no layer mask.
        if (Physics.Raycast(new Ray(transform.position, transform.forward), out raycastHit, 2f))
        {
            Debug.DrawLine(transform.position, raycastHit.point, Color.red);
            sensingObject = raycastHit.transform;
        }
        else
        {
            sensingObject = null;
        }
    }
    /// <summary>
    /// Each step this resolves the held weapon, aims from the screen centre, decides whether the
    /// view is blocked, fires if allowed and runs reload. With no weapon it sets the empty-hand
    /// controller and sends the command on every step.
    /// </summary>
    void shoot()
    {
        RaycastHit raycastHit = new RaycastHit();
        weapon currWeapon = null;
        if (curSlotNumber > 0)
        {
            if ((curSlotNumber == 1 && slot1 == null) || (curSlotNumber == 2 && slot2 == null))
                curSlotNumber = 0;
        }

        if (curSlotNumber == 1)
            currWeapon = slot1;
        else if (curSlotNumber == 2)
            currWeapon = slot2;
        if (currWeapon == null)
        {
            anim.runtimeAnimatorController = emptyHand;
            CmdUpdateAnimatorRuntimeController(0);
            return;
        }
        Transform firePosition = currWeapon.firingPosition;
        float range = currWeapon.gunData.shootingRange;

        bool cast = false;

        hitbox.hitBoxType hitboxType = hitbox.hitBoxType.Arm;
        bool anEnemyWasHit = false;
        // The ray goes through the screen centre of the first Camera found, limited to the
        // weapon's range and weaponMask. Only colliders with a hitbox count as enemy hits; Arm
        // stays the default type otherwise.
        if (Physics.Raycast(FindObjectOfType<Camera>().ScreenPointToRay(new Vector2(Screen.width / 2, Screen.height / 2)), out raycastHit, range, weaponMask))
        {
            Debug.DrawLine(firePosition.transform.position, raycastHit.point);

            if (raycastHit.collider.transform.GetComponent<hitbox>())
            {
                anEnemyWasHit = true;
                hitboxType = raycastHit.collider.transform.GetComponent<hitbox>().type;
            }
            cast = true;
        }

        if (curSlotNumber > 0 && cast)
        {
            // If the hit point is nearer the player's pivot than the muzzle is, for example a wall
            // 0.5 away with the muzzle at 0.8, aiming is dropped, the crosshair is disabled and
            // nothing fires this step.
            float selfDist = Vector3.Distance(transform.position, firePosition.position);
            float otherDist = Vector3.Distance(transform.position, raycastHit.point);
            if (selfDist > otherDist)
            {
                aimToggle(false);
                m_crosshair.active = false;
                return;
            }
        }


        m_crosshair.active = true;
        if (shooting && !reloading && !changingGun && !pickingLoot)
        {
            aimToggle(true);
            // Firing also needs the weapon's readyToFire flag and upper-body layer weight at
            // exactly 1. An empty magazine with spare ammo of the gun's type starts a reload
            // instead.
            if (curSlotNumber > 0 && currWeapon.readyToFire && anim.GetLayerWeight(1) == 1)
            {
                if (currWeapon.roundsInMag > 0)
                {
                    if (anEnemyWasHit)
                    {
                        // Damage comes from the hit region on this client; the victim is the
                        // nearest NetworkIdentity above the hit collider, and the server checks
                        // both before applying.
                        CmdPingShotPlayer(raycastHit.collider.GetComponentInParent<NetworkIdentity>().netId, hitbox.getDamage(hitboxType),GetComponent<NetworkIdentity>().netId);
                    }
                    // Effects play locally at once; CmdFire replays them on the server and RpcFire
                    // on other clients, which skip the owner so effects are not doubled.
                    currWeapon.FireFx(raycastHit.collider != null, anEnemyWasHit, raycastHit.point, raycastHit.normal);
                    CmdFire(currWeapon.localId, raycastHit.collider != null, anEnemyWasHit, raycastHit.point, raycastHit.normal);
                    GetComponent<CinemachineImpulseSource>().GenerateImpulse(Camera.main.transform.forward);
                    m_crosshair.firing = true;
                }
                else if (getLootQuantity(currWeapon.gunData.ammoType) > 0)
                    reloading = true;
            }
        }

        if (reloading)
        {
            // Reload stops if no spare ammo is left or the magazine is full.
            if (getLootQuantity(currWeapon.gunData.ammoType) <= 0 || currWeapon.roundsInMag == currWeapon.gunData.roundsPerMag)
            {
                reloading = false;
            }
            else
            {
                anim.SetBool("reloading", true);
                if (anim.GetCurrentAnimatorStateInfo(1).IsName("Reloading"))
                {
                    // Ammo moves once layer 1's Reloading state passes 80%. Magazine 30 with 12
                    // loaded and 50 spare: Clamp(50, 0, 18) is 18, giving 30 loaded and 32 spare;
                    // with only 10 spare, 22 loaded and 0 spare.
                    if (anim.GetCurrentAnimatorStateInfo(1).normalizedTime > 0.8f)
                    {
                        anim.SetBool("reloading", false);
                        int amount = Mathf.Clamp(getLootQuantity(currWeapon.gunData.ammoType), 0, currWeapon.gunData.roundsPerMag - currWeapon.roundsInMag);
                        currWeapon.roundsInMag += amount;
                        updateLootQuantity(currWeapon.gunData.ammoType, -amount);
                        reloading = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs on the server copy, picking the gun by the same array position giveLocalGunIds
    /// assigned.
    /// </summary>
    [Command]
    public void CmdFire(int localGunId, bool trueHit, bool playerHit, Vector3 hitPoint, Vector3 hitNormal)
    {
        weapons[localGunId].FireFx(trueHit, playerHit, hitPoint, hitNormal);
        RpcFire(localGunId, trueHit, playerHit, hitPoint, hitNormal);
    }

    [ClientRpc]
    public void RpcFire(int localGunId, bool trueHit, bool playerHit, Vector3 hitPoint, Vector3 hitNormal)
    {
        if (isLocalPlayer)
            return;
        weapons[localGunId].FireFx(trueHit, playerHit, hitPoint, hitNormal);
    }

    /// <summary>
    /// Runs on the server on the shooter's object. It ignores unknown or self targets, non-players,
    /// a shooter whose server-side slot number is 0, and damage outside 1 to maxHitDamage(). Then
    /// it damages the victim and tells the victim's copies who shot it.
    /// </summary>
    [Command]
    public void CmdPingShotPlayer(uint netID, int amount, uint shooterID)
    {
        NetworkIdentity target = getNetworkIdentity(netID);
        if (target == null || target == netIdentity)
            return;
        PlayerController victim = target.GetComponent<PlayerController>();
        if (victim == null || curSlotNumber <= 0)
            return;
        if (amount <= 0 || amount > maxHitDamage())
            return;

        victim.damage(amount);
        victim.RpcShot(netId);
        victim.RpcPingShotPlayer();
    }

    /// <summary>
    /// Highest damage over all hitbox types: if the types give 20, 35 and 100 it returns 100.
    /// </summary>
    private static int maxHitDamage()
    {
        int max = 0;
        foreach (hitbox.hitBoxType type in Enum.GetValues(typeof(hitbox.hitBoxType)))
            max = Mathf.Max(max, hitbox.getDamage(type));
        return max;
    }

    /// <summary>
    /// Runs on every client's copy of the victim, but only the victim's owner shows the hit effect.
    /// </summary>
    [ClientRpc]
    public void RpcPingShotPlayer()
    {
        if (isLocalPlayer)
            _cc.damaged();
    }


    /// <summary>
    /// Sent by the dying owner with the killer's netId; the server raises the killer's SyncVar and
    /// tells the killer's copies.
    /// </summary>
    [Command]
    public void CmdSendKill(uint netId,string victimName)
    {
        PlayerController killer = getNetworkIdentity(netId).GetComponent<PlayerController>();
        killer.kills = killer.kills + 1;
        killer.RpcAddKill(victimName);
    }

    [ClientRpc]
    public void RpcAddKill(string victimName)
    {
        if (isLocalPlayer)
        {
            _cc.showMsg("You killed "+victimName);
        }
    }

    /// <summary>
    /// Plain subtraction with no floor, so health can go negative; the death check uses zero or
    /// below. Calls come from CmdPingShotPlayer on the server, so the SyncVar change propagates.
    /// </summary>
    public void damage(int amount)
    {
        health = health - amount;

    }

    /// <summary>
    /// Each client stamps its own local clock on its copy of the victim; only the owner's values
    /// feed the kill-credit check.
    /// </summary>
    [ClientRpc]
    public void RpcShot(uint shooterID)
    {
        lastShotTime = DateTime.Now;
        lastShooterID = shooterID;
    }

    /// <summary>
    /// The server plays death on its copy, then RpcDie plays it on every client, including the
    /// owner who already ran _die.
    /// </summary>
    [Command]
    public void Cmdie()
    {
        _die();
        RpcDie();
    }


    [ClientRpc]
    public void RpcDie()
    {
        _die();
    }

    /// <summary>
    /// Plays the death animation and stops movement on any copy. The owner also hides its controls
    /// and interactor, hands the camera to the death cam aimed at aimSpine, and this component is
    /// disabled.
    /// </summary>
    void _die()
    {

        anim.CrossFadeInFixedTime("die", 0.1f);
        controller.enabled = false;
        if (isLocalPlayer)
        {
            _cc.gameObject.SetActive(false);
            interactor.gameObject.SetActive(false);
            FindObjectOfType<CinemachineBrain>().enabled = false;
            FindObjectOfType<deathCam>().died(aimSpine);

        }
        this.enabled = false;

    }

    /// <summary>
    /// Rebuilt every step from the slots. An empty slot drops the HUD image alpha to 0.001 and
    /// disables the inventory entry's children (0 icon, 1 name, 2 drop button). A filled slot shows
    /// "rounds  /spare", such as "12  /45", tinted red when the magazine is empty.
    /// </summary>
    private void updateGunUI()
    {
        //interface image
        if (slot1 == null)
        {
            weapon1Img.color = new Color(weapon1Img.color.r, weapon1Img.color.g, weapon1Img.color.b, 0.001f);
            weapon1Img.GetComponentInChildren<Text>().text = "";

            //inventory
            inventory.weapon1.GetChild(0).GetComponent<Image>().enabled = false;
            inventory.weapon1.GetChild(1).GetComponent<Text>().text = "";
            inventory.weapon1.GetChild(2).GetComponent<Button>().interactable = false;
        }
        else
        {
            weapon1Img.color = new Color(weapon1Img.color.r, weapon1Img.color.g, weapon1Img.color.b, 1);
            weapon1Img.sprite = slot1.gunData.flatIcon;
            weapon1Img.GetComponentInChildren<Text>().text = slot1.roundsInMag + "  /" + getLootQuantity(slot1.gunData.ammoType);
            weapon1Img.color = slot1.roundsInMag > 0 ? Color.white : Color.red;

            //inventory
            inventory.weapon1.GetChild(0).GetComponent<Image>().enabled = true;
            inventory.weapon1.GetChild(0).GetComponent<Image>().sprite = slot1.gunData.inventoryIcon;
            inventory.weapon1.GetChild(1).GetComponent<Text>().text = slot1.gunData.Name;
            inventory.weapon1.GetChild(2).GetComponent<Button>().interactable = true;
        }
        if (slot2 == null)
        {
            weapon2Img.color = new Color(weapon2Img.color.r, weapon2Img.color.g, weapon2Img.color.b, 0.001f);
            weapon2Img.GetComponentInChildren<Text>().text = "";

            //inventory
            inventory.weapon2.GetChild(0).GetComponent<Image>().enabled = false;
            inventory.weapon2.GetChild(1).GetComponent<Text>().text = "";
            inventory.weapon2.GetChild(2).GetComponent<Button>().interactable = false;
        }
        else
        {
            weapon2Img.color = new Color(weapon2Img.color.r, weapon2Img.color.g, weapon2Img.color.b, 1);
            weapon2Img.sprite = slot2.gunData.flatIcon;
            weapon2Img.GetComponentInChildren<Text>().text = slot2.roundsInMag + "  /" + getLootQuantity(slot2.gunData.ammoType);
            weapon2Img.color = slot2.roundsInMag > 0 ? Color.white : Color.red;

            //inventory
            inventory.weapon2.GetChild(0).GetComponent<Image>().enabled = true;
            inventory.weapon2.GetChild(0).GetComponent<Image>().sprite = slot2.gunData.inventoryIcon;
            inventory.weapon2.GetChild(1).GetComponent<Text>().text = slot2.gunData.Name;
            inventory.weapon2.GetChild(2).GetComponent<Button>().interactable = true;
        }

    }

    /// <summary>
    /// Arrays follow weapons' index order and must be at least that long; the server applies them,
    /// then relays to other clients.
    /// </summary>
    [Command]
    public void CmdUpdateActiveWeapon(bool[] _weapons, bool[] weaponsInBack, Vector3[] weaponsInBackPos)
    {
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].gameObject.SetActive(_weapons[i]);
            weapons[i].weaponInBack.gameObject.SetActive(weaponsInBack[i]);
            weapons[i].weaponInBack.transform.localPosition = weaponsInBackPos[i];

        }
        RpcUpdateActiveWeapon(_weapons, weaponsInBack, weaponsInBackPos);
    }

    [ClientRpc]
    public void RpcUpdateActiveWeapon(bool[] _weapons, bool[] weaponsInBack, Vector3[] weaponsInBackPos)
    {
        if (isLocalPlayer)
            return;
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].gameObject.SetActive(_weapons[i]);
            weapons[i].weaponInBack.gameObject.SetActive(weaponsInBack[i]);
            weapons[i].weaponInBack.transform.localPosition = weaponsInBackPos[i];
        }
    }

    /// <summary>
    /// The server asks each player's owner to rebroadcast its current weapon state.
    /// </summary>
    [ClientRpc]

    public void RpcRequestUpdateActiveGun()
    {
        if (isLocalPlayer)
            updateActiveGun();
    }

    public override void OnStartClient()
    {
        base.OnStartClient();
        Debug.Log("NEW PLAYER JOINED!");
        // isServer is true here only where this peer is also the server, so on a host any starting
        // player object makes every player resend weapon state, which reaches a newly joined
        // client.
        if (isServer)
        {
            foreach (var item in FindObjectsOfType<PlayerController>())
            {
                item.RpcRequestUpdateActiveGun();
            }
        }
    }

    /// <summary>
    /// Validates the slot, picks the animator controller from the held gun's animType, shows only
    /// the held model, updates the slot highlight, then sends the slot number and a snapshot of
    /// every model's visibility to the server.
    /// </summary>
    void updateActiveGun()
    {
        if ((curSlotNumber == 1 && slot1 == null) || (curSlotNumber == 2 && slot2 == null))
        {
            curSlotNumber = 0;
            anim.runtimeAnimatorController = emptyHand;
            CmdUpdateAnimatorRuntimeController(0);

        }
        Debug.Log("test @" + curSlotNumber);
        if (curSlotNumber == 0)
        {
            if (isLocalPlayer)
                FindObjectOfType<ControlCanvas>().toggleGunControls(false);
            CmdUpdateAnimatorRuntimeController(0);

        }
        else
        {
            if (isLocalPlayer)
                FindObjectOfType<ControlCanvas>().toggleGunControls(true);
        }
        for (int i = 0; i < weapons.Length; i++)
        {
            // Every hand model is hidden first and only the one matching the chosen slot is shown
            // again; back copies of other guns are left unchanged.
            weapons[i].gameObject.SetActive(false);

            if (curSlotNumber == 0)
            {
                FindObjectOfType<ControlCanvas>().clearSelectedWeapon();
            }
            else if (curSlotNumber == 1 && weapons[i] == slot1)
            {
                switch (slot1.gunData.animType)
                {
                    case AnimationType.BareHands:
                        anim.runtimeAnimatorController = emptyHand;
                        CmdUpdateAnimatorRuntimeController(0);
                        break;
                    case AnimationType.Rifle:
                        anim.runtimeAnimatorController = rifle;
                        CmdUpdateAnimatorRuntimeController(1);
                        break;
                }
                weapons[i].gameObject.SetActive(true);
                weapons[i].weaponInBack.gameObject.SetActive(false);
                FindObjectOfType<ControlCanvas>().selectWeaponSlot1();

            }
            else if (curSlotNumber == 2 && weapons[i] == slot2)
            {
                switch (slot2.gunData.animType)
                {
                    case AnimationType.BareHands:
                        anim.runtimeAnimatorController = emptyHand;
                        CmdUpdateAnimatorRuntimeController(0);
                        break;
                    case AnimationType.Rifle:
                        anim.runtimeAnimatorController = rifle;
                        CmdUpdateAnimatorRuntimeController(1);
                        break;
                }
                weapons[i].gameObject.SetActive(true);
                weapons[i].weaponInBack.gameObject.SetActive(false);
                FindObjectOfType<ControlCanvas>().selectWeaponSlot2();



            }
        }
        CmdUpdateSlotNumber(curSlotNumber);
        // The snapshot is taken after the loop so it holds the final flags: with slot1 at
        // weapons[1] of three, the first array becomes false, true, false.
        bool[] _weapons = new bool[weapons.Length];
        bool[] weaponsInBack = new bool[weapons.Length];
        Vector3[] weaponsInBackPos = new Vector3[weapons.Length];
        for (int i = 0; i < weapons.Length; i++)
        {
            _weapons[i] = weapons[i].gameObject.activeSelf;
            weaponsInBack[i] = weapons[i].weaponInBack.gameObject.activeSelf;
            weaponsInBackPos[i] = weapons[i].weaponInBack.transform.localPosition;
        }
        CmdUpdateActiveWeapon(_weapons, weaponsInBack, weaponsInBackPos);
    }

    /// <summary>
    /// Keeps the server's copy of the slot number current, which CmdPingShotPlayer checks.
    /// </summary>
    [Command]
    public void CmdUpdateSlotNumber(int number)
    {
        curSlotNumber = number;
    }

    /// <summary>
    /// Refreshes the inventory view, then returns the count of the first entry for this item, or 0
    /// if there is none.
    /// </summary>
    int getLootQuantity(PickupItem lootType)
    {
        inventory.updateInventory(lootList);

        for (int i = 0; i < lootList.Count; i++)
        {
            if (lootList[i].item == lootType)
            {
                return lootList[i].count;
            }
        }
        return 0;
    }

    /// <summary>
    /// Adds amount, negative to consume, to the first matching entry. With no matching entry
    /// nothing is stored and only the view refreshes.
    /// </summary>
    void updateLootQuantity(PickupItem lootType, int amount)
    {
        for (int i = 0; i < lootList.Count; i++)
        {
            if (lootList[i].item == lootType)
            {
                lootList[i].count += amount;
                inventory.updateInventory(lootList);
                return;
            }
        }
        inventory.updateInventory(lootList);
    }

    public void pickupLoot(PickupItem loot, int count)
    {
        // Capacity rule: used 90 of 100 with an item of storage 2 and count 6 needs 12, and 102
        // exceeds 100, so the pickup is refused.
        if (inventory.usedStorage + (loot.storage * count) > inventory.maxStorage)
        {
            Debug.Log("Required space is :" + loot.storage * count + " and only " + (inventory.maxStorage - inventory.usedStorage) + " is left,");
            return;
        }
        aimToggle(false);
        anim.CrossFadeInFixedTime("Pickup", 0.01f);


        // Stacks onto an existing entry of the same item; otherwise a new entry is appended.
        for (int i = 0; i < lootList.Count; i++)
        {
            if (lootList[i].item == loot)
            {
                lootList[i].count += count;
                inventory.updateInventory(lootList);
                return;
            }
        }
        lootList.Add(new lootsListItem(loot, count));
        inventory.updateInventory(lootList);
    }

    /// <summary>
    /// A picked-up gun starts with an empty magazine and takes the first free slot: drawn at once
    /// if the hands were empty, or shown on the back if the other slot is held. With both slots
    /// full, the held slot's gun is dropped and replaced.
    /// </summary>
    public void pickupWeapon(GunData gun)
    {
        aimToggle(false);
        anim.CrossFadeInFixedTime("Pickup", 0.01f);
        findWeaponObject(gun).roundsInMag = 0;
        if (slot1 == null)
        {
            slot1 = findWeaponObject(gun);
            if(curSlotNumber==0)
                StartCoroutine(_changeSlot(1, true));
            else if(curSlotNumber==2)
            {
                slot1.weaponInBack.gameObject.SetActive(true);
                slot1.weaponInBack.localPosition = weaponSlot1Position.localPosition;
            }

        }
        else if (slot2 == null)
        {
            slot2 = findWeaponObject(gun);
            if(curSlotNumber==0)
                StartCoroutine(_changeSlot(2, true));
            else if (curSlotNumber == 1)
            {
                slot2.weaponInBack.gameObject.SetActive(true);
                slot2.weaponInBack.localPosition = weaponSlot2Position.localPosition;
            }
        }
        else
        {
            if (curSlotNumber == 1)
            {
                dropWeapon(1);

                slot1 = findWeaponObject(gun);
                // dropWeapon just reset the slot number to 0 because the held slot was dropped, so
                // this draws the new gun.
                if (curSlotNumber == 0)
                    StartCoroutine(_changeSlot(1, true));
            }
            else if (curSlotNumber == 2)
            {
                dropWeapon(2);
                slot2 = findWeaponObject(gun);
                if (curSlotNumber == 0)
                    StartCoroutine(_changeSlot(2, true));

            }

        }

        inventory.updateInventory(lootList);
        updateActiveGun();

    }

    /// <summary>
    /// The dropped gun's loaded rounds return to spare ammo (12 loaded plus 30 spare gives 42), the
    /// server spawns its loot prefab at the player's feet, and the slot is cleared.
    /// </summary>
    public void dropWeapon(int slotId)
    {
        if (slotId == 1)
        {
            if (slot1 == null)
                return;
            updateLootQuantity(slot1.gunData.ammoType, slot1.roundsInMag);
            if (curSlotNumber == 1)
                curSlotNumber = 0;
            int gunId = slot1.gunData.gunId;
            CmdSpawnGun(transform.position, gunId);
            slot1 = null;
            updateActiveGun();
            return;
        }
        if (slotId == 2)
        {
            if (slot2 == null)
                return;
            updateLootQuantity(slot2.gunData.ammoType, slot2.roundsInMag);
            if (curSlotNumber == 2)
                curSlotNumber = 0;
            int gunId = slot2.gunData.gunId;
            CmdSpawnGun(transform.position, gunId);

            slot2 = null;


            updateActiveGun();
            return;
        }

    }

    [Command]
    public void CmdSpawnGun(Vector3 position, int gunId)
    {
        // Any exception, such as Instantiate receiving null for a gunId with no match, is logged
        // instead of propagated.
        try
        {

            GameObject obj = findWeaponPrefab(gunId);

            var go = Instantiate(obj, position, obj.transform.rotation);
            NetworkServer.Spawn(go);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message + System.Environment.NewLine + e.StackTrace + System.Environment.NewLine + e.Source);
            Debug.Log(gunId + " @ pos:" + position.ToString());
        }

    }

    /// <summary>
    /// The inventory's selected entry is zeroed locally but stays in the list, and the server
    /// spawns its old count by item name; a bad index is caught and logged.
    /// </summary>
    public void dropItem()
    {
        try
        {
            lootsListItem selected = _cc.inventory.lootList[_cc.inventory.selectedItemIndex];
            int count = selected.count;
            selected.count = 0;
            _cc.inventory.updateInventory(lootList);
            CmdSpawnItem(selected.item.name, count, transform.position);
        }
        catch (Exception e)
        {
            Debug.LogError("CANNOT DROP ITEM, " + e);
        }

    }

    /// <summary>
    /// Unknown item names and counts of zero or less spawn nothing; the count is set on the pickup
    /// before Spawn.
    /// </summary>
    [Command]
    public void CmdSpawnItem(string itemName, int count, Vector3 position)
    {
        GameObject obj = findPickupPrefab(itemName);
        if (obj == null || count <= 0)
            return;

        GameObject go = Instantiate(obj, position, obj.transform.rotation);
        go.GetComponent<pickupObject>().count = count;

        NetworkServer.Spawn(go);
    }

    /// <summary>
    /// Runs on the server; Unity's overloaded bool check also rejects an object that is already
    /// destroyed.
    /// </summary>
    [Command]
    public void CmdRequestDestroy(GameObject go)
    {
        // Only loot may be taken out of the world this way.
        if (!go || (!go.GetComponent<pickupObject>() && !go.GetComponent<weaponPickup>()))
            return;
        NetworkServer.Destroy(go);
    }

    /// <summary>
    /// Returns the first weapon whose gunData is the same asset, or null.
    /// </summary>
    private weapon findWeaponObject(GunData gun)
    {
        foreach (var item in weapons)
        {
            if (item.gunData == gun)
            {
                return item;
            }
        }
        return null;
    }

    private GameObject findWeaponPrefab(int gunId)
    {
        foreach (var weapon in weapons)
        {
            if (weapon.gunData.gunId == gunId)
            {
                return weapon.gunData.lootPrefab;
            }
        }
        return null;
    }

    /// <summary>
    /// Loads every PickupItem under Resources/Loots on each call and matches by asset name.
    /// </summary>
    private GameObject findPickupPrefab(string name)
    {
        var _loots = Resources.LoadAll<PickupItem>("Loots");
        Debug.Log("Found " + _loots.Length + " Loots");

        foreach (var pickup in _loots)
        {
            if (pickup.name == name)
                return pickup.lootPrefab;
        }
        return null;
    }

    /// <summary>
    /// The first press while crouched only stands up; otherwise the flag is left for move() to act
    /// on.
    /// </summary>
    public void jump()
    {
        if (crouched)
            crouched = false;
        else
            jumped = true;
    }
    public void aimBtnClicked()
    {
        if (aiming)
            aimToggle(false);
        else
            aimToggle(true);
    }
    /// <summary>
    /// shootBtnClicked and shootBtnUp make firing a hold: shoot reads the flag every step.
    /// </summary>
    public void shootBtnClicked()
    {
        shooting = true;
    }
    public void shootBtnUp()
    {
        shooting = false;
    }

    /// <summary>
    /// Exactly one of the two free-look cameras stays enabled, matching the aiming flag.
    /// </summary>
    void aimToggle(bool value)
    {
        cineCam.enabled = !value;
        aimCam.enabled = value;
        aiming = value;
        anim.SetBool("aiming", value);
    }
    /// <summary>
    /// Read each step for the crouch animation and camera offset; jump() clears it.
    /// </summary>
    bool crouched = false;
    public void toggleCrouch()
    {
        crouched = !crouched;
    }
    /// <summary>
    /// Only requests a reload; shoot checks ammo and runs the animation.
    /// </summary>
    public void reload()
    {

        reloading = true;

    }
    /// <summary>
    /// changingGun stays true while layer 1 plays DrawGun; nextGun holds the slot changeWeapon will
    /// switch to.
    /// </summary>
    bool changingGun = false;
    int nextGun;
    public void changeSlot(int slotNumber)
    {
        // Choosing the slot already held puts the gun away by targeting slot 0.
        if (curSlotNumber == slotNumber)
            slotNumber = 0;
        StartCoroutine(_changeSlot(slotNumber, false));


    }
    /// <summary>
    /// After a pickup the switch is immediate. Otherwise DrawGun plays, then after a 0.2-second
    /// wait the flag stays true, polled every 0.1 s, while layer 1 is in DrawGun below 90%; the
    /// switch itself happens in changeWeapon.
    /// </summary>
    IEnumerator _changeSlot(int slotNumber, bool looted)
    {
        nextGun = slotNumber;
        if (looted)
        {


            curSlotNumber = nextGun;
            updateActiveGun();
        }
        else
        {
            anim.CrossFadeInFixedTime("DrawGun", 0.1f);
            yield return new WaitForSeconds(0.2f);
            while (anim.GetCurrentAnimatorStateInfo(1).IsName("DrawGun") && anim.GetCurrentAnimatorStateInfo(1).normalizedTime < 0.9f)
            {
                aimToggle(false);
                changingGun = true;
                yield return new WaitForSeconds(0.1f);
            }
            changingGun = false;
        }
    }

    /// <summary>
    /// Acts only while changingGun is true: the gun in hand goes onto its back mount, then nextGun
    /// becomes the held slot.
    /// </summary>
    public void changeWeapon()
    {
        if (changingGun)
        {
            if (curSlotNumber == 1)
            {
                slot1.weaponInBack.gameObject.SetActive(true);
                slot1.weaponInBack.localPosition = weaponSlot1Position.localPosition;
            }
            else if (curSlotNumber == 2)
            {
                slot2.weaponInBack.gameObject.SetActive(true);
                slot2.weaponInBack.localPosition = weaponSlot2Position.localPosition;
            }
            curSlotNumber = nextGun;
            updateActiveGun();
        }


    }

    /// <summary>
    /// Linear search of every NetworkIdentity in the scene on each call; returns null when no
    /// object has that netId.
    /// </summary>
    public NetworkIdentity getNetworkIdentity(uint netId)
    {
        foreach (var item in FindObjectsOfType<NetworkIdentity>())
        {
            if (item.netId == netId)
            {
                return item;
            }
        }
        return null;
    }
}
