/*
 * Builds each level in code. Start records the server flag, installs Menu and Game as level
 * builders and loads the one for this role. Menu wires mainMenu to its panels and a client
 * carrier. Game first fills an inactive Assets root with templates (loot, decal, blood, the player
 * prefab), then makes the network manager, the world, the cameras and the match manager, and
 * builds the HUD last because the HUD sets fields on the match manager. The helpers name every
 * object they make, and Host reaches controls through GameObject.Find by those names, so renaming
 * one changes its console command.
 */
using System;
using Cinemachine;
using Mirror;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// The game's start: builds in code what the two scenes and the assets hold (level 0 the menu,
/// level 1 the game with its HUD and prefabs), wiring the game's scripts as the scenes do.
/// Art is blank placeholders.
/// </summary>
public static class Boot
{
    /// <summary>
    /// Layers are also bit positions in masks: the hitbox layer is 1 &lt;&lt; 9 = 512 in the
    /// player's weaponMask, and the loot layer is 1 &lt;&lt; 10 = 1024 in the interactor's mask.
    /// </summary>
    public const int PlayerLayer = 8, HitboxLayer = 9, LootLayer = 10;

    // Settings: the backend stand-in and the match server on this machine.
    public static string urlBase = "http://127.0.0.1:8080/";
    /// <summary>
    /// Copied into every carrier that Carrier makes, including the one Host makes under -host.
    /// </summary>
    public static string serverIP = "127.0.0.1";
    /// <summary>
    /// Set by Start and read later by Game, which copies it into serverOpt.
    /// </summary>
    public static bool server;

    /// <summary>The client build opens the menu; the server build opens the game level as the server.</summary>
    public static void Start(bool asServer)
    {
        // The builders must be installed before LoadLevel runs. Index 0 in this array is Menu and
        // index 1 is Game, matching the level numbers loaded below.
        server = asServer;
        Engine.levels = new Action[] { Menu, Game };
        Application.LoadLevel(asServer ? 1 : 0);
    }

    static GameObject Make(string name, Transform parent, params Type[] types)
    {
        // Passing worldPositionStays false to SetParent makes the localPosition and localScale set
        // afterwards relative to the parent; a null parent leaves the object at the root.
        GameObject go = new GameObject(name, types);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// The object gets a RectTransform first, so every UI component added here sits on a rect
    /// object. The helper returns the component, not the object.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component => Make(name, parent, typeof(RectTransform)).AddComponent<T>();

    static Text Label(string name, Transform parent, string text)
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    static Button MakeButton(string name, Transform parent, string label, UnityAction onClick = null)
    {
        // The Image gives the button a graphic, and the label is a child named after the button
        // plus "Text". With no onClick, as for the fire and loot buttons, clicking does nothing.
        Button b = Add<Button>(name, parent);
        b.gameObject.AddComponent<Image>();
        Label(name + "Text", b.transform, label);
        if (onClick != null)
            b.onClick.AddListener(onClick);
        return b;
    }

    static void Pointer(GameObject go, EventTriggerType id, UnityAction<BaseEventData> call)
    {
        // An existing EventTrigger is reused, so down, drag and up entries on one object share a
        // single trigger. Each call appends an entry, so registering one event type twice would
        // invoke both entries.
        EventTrigger trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry { eventID = id };
        entry.callback.AddListener(call);
        trigger.triggers.Add(entry);
    }

    /// <summary>A row of a list: icon, name and count under a button.</summary>
    static Button Row(string name, Transform parent)
    {
        // Children are made in this order: icon, name, count. Both labels start empty.
        Button row = Add<Button>(name, parent);
        row.gameObject.AddComponent<Image>();
        Add<Image>(name + "Icon", row.transform);
        Label(name + "Name", row.transform, "");
        Label(name + "Count", row.transform, "");
        return row;
    }

    /// <summary>
    /// Placeholders carry only a name.
    /// </summary>
    static Sprite Blank(string name) => new Sprite { name = name };
    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>Level 0: the menu and the client carrier that outlives it.</summary>
    static void Menu()
    {
        // The canvas sits at the scene root, and mainMenu sits on a child of it.
        Transform canvas = Make("MenuCanvas", null, typeof(RectTransform)).transform;
        mainMenu menu = Make("mainMenu", canvas).AddComponent<mainMenu>();
        menu.urlBase = urlBase;
        menu.registerPanel = Make("registerPanel", canvas, typeof(RectTransform));
        // The register panel and the matchmaking panel both start hidden.
        menu.registerPanel.SetActive(false);
        menu.registerInput = Add<InputField>("registerInput", menu.registerPanel.transform);
        menu.registerBtn = MakeButton("registerBtn", menu.registerPanel.transform, "REGISTER");
        // The greeting text holds a {playerName} template.
        menu.greetingsText = Label("greetingsText", canvas, "Hello {playerName}");
        menu.startMatchBtn = MakeButton("startMatchBtn", canvas, "START");
        menu.matchMakingProgress = Make("matchMakingPanel", canvas, typeof(RectTransform));
        menu.matchMakingProgress.SetActive(false);
        menu.matchMakingTimeTxt = Label("matchMakingTimeTxt", menu.matchMakingProgress.transform, "0:00");
        menu.clientDataCarrier = Carrier();
    }

    /// <summary>The object that carries the found match's port into the game level and joins it.</summary>
    public static client Carrier()
    {
        // Each call makes a new root object named "client". Host calls this once more on the game
        // level under -host.
        client c = new GameObject("client").AddComponent<client>();
        c.serverIP = serverIP;
        return c;
    }

    /// <summary>Level 1: the network, the match, the world, the cameras, the HUD and the prefabs.</summary>
    static void Game()
    {
        // Deactivating the root keeps every template under it inactive in the hierarchy while
        // copies are made from them.
        Transform assets = Make("Assets", null).transform;
        assets.gameObject.SetActive(false);
        // Cleared first so that loading the level again does not keep the earlier "Loots" entry.
        Resources.assets.Clear();

        // Loot items and guns.
        PickupItem medkit = Item("Medkit", true, 10);
        PickupItem rifleAmmo = Item("RifleAmmo", false, 1), smgAmmo = Item("SmgAmmo", false, 1);
        // Arguments are id, name, ammo item, rounds per mag, fire rate and damage: the rifle gets
        // 30 rounds, 0.12 and 30 damage; the SMG gets 40, 0.07 and 20. The ids 0 and 1 match the
        // guns' order in the array handed to Player, and so their index in p.weapons.
        GunData rifle = Gun(0, "Rifle", rifleAmmo, 30, 0.12f, 30), smg = Gun(1, "SMG", smgAmmo, 40, 0.07f, 20);
        // Loot prefabs come after Item and Gun because Loot reads them. Each prefab is named after
        // its source, as in "MedkitLoot".
        foreach (PickupItem item in new[] { medkit, rifleAmmo, smgAmmo })
            item.lootPrefab = Loot(item.name + "Loot", assets, item, null);
        foreach (GunData gun in new[] { rifle, smg })
            gun.lootPrefab = Loot(gun.Name + "Loot", assets, null, gun);
        // Only the three pickup items are listed here; the guns are not.
        Resources.assets["Loots"] = new UnityEngine.Object[] { medkit, rifleAmmo, smgAmmo };

        // The decal and blood objects are templates handed to every weapon.
        GameObject decal = Make("decal", assets);
        decal.AddComponent<DecalDestroyer>();
        GameObject blood = Make("blood", assets);
        blood.AddComponent<ParticleSystem>();
        EventTimer bloodTimer = blood.AddComponent<EventTimer>();
        // The timer value is 1, and its event calls selfDestroy(0).
        bloodTimer.timer = 1;
        bloodTimer._event.AddListener(() => bloodTimer.selfDestroy(0));

        NetworkManager manager = Make("NetworkManager", null).AddComponent<NetworkManager>();
        // The transport component on the same object supplies the port and bind address that
        // StartServer and StartClient read. Host looks this component up to get the port.
        manager.gameObject.AddComponent<IgnoranceThreaded>();
        manager.playerPrefab = Player(assets, new[] { rifle, smg }, decal, blood);
        serverOpt opt = Make("serverOpt", null).AddComponent<serverOpt>();
        // The flag recorded by Start decides the serverOpt role; the version string is "1.0".
        opt._isServer = server;
        opt.versionInfo = "1.0";

        // The world.
        zone gas = Make("zone", null).AddComponent<zone>();
        // The zone is scaled 300 by 300 by 100.
        gas.transform.localScale = new Vector3(300, 300, 100);
        // The wall is tagged "Wall", 6 wide, 3 tall and 0.5 thick, 20 ahead on z. With a unit box
        // centred at y 1.5, it spans heights 0 to 3.
        GameObject wall = Make("Wall", null, typeof(BoxCollider), typeof(wall));
        wall.tag = "Wall";
        wall.transform.localPosition = new Vector3(0, 1.5f, 20);
        wall.transform.localScale = new Vector3(6, 3, 0.5f);
        Transform spawns = Make("spawnPositions", null).transform;
        for (int i = 0; i < 4; i++)
            Make("spawn" + i, spawns).transform.localPosition = new Vector3(i % 2 == 0 ? -30 : 30, 0, i < 2 ? -30 : 30);
        for (int i = 0; i < 3; i++)
        {
            lootSpawner spawner = Make("lootSpawner" + i, null).AddComponent<lootSpawner>();
            // The three loot spawners sit at x -15, 0 and 15, on z 5, each with radius 3.
            spawner.transform.localPosition = new Vector3(-15 + 15 * i, 0, 5);
            spawner.radius = 3;
        }
        GameObject fire = Make("fire", null, typeof(BoxCollider), typeof(ExtinguishableFire));
        fire.transform.localPosition = new Vector3(10, 0.5f, 10);
        // ExtinguishableFire stops the particle systems under it, so these flames are what it puts
        // out.
        Make("flames", fire.transform, typeof(ParticleSystem));
        // The extinguisher particles stand 5 units short of the fire on z.
        Make("extinguisher", null, typeof(ParticleSystem), typeof(ParticleCollision)).transform.localPosition = new Vector3(10, 1, 5);

        // Cameras.
        GameObject main = Make("Main Camera", null, typeof(Camera), typeof(CinemachineBrain));
        // The MainCamera tag lets Camera.main find this camera.
        main.tag = "MainCamera";
        PostProcessVolume volume = main.AddComponent<PostProcessVolume>();
        volume.profile = ScriptableObject.CreateInstance<PostProcessProfile>();
        // The profile is new and holds only a ColorGrading setting; deathCam gets the same volume.
        volume.profile.AddSettings<ColorGrading>();
        deathCam death = main.AddComponent<deathCam>();
        death.volume = volume;
        death.targetPosition = new Vector3(0, 8, 0);
        // deathCam is given a target point 8 up and a final rotation of 90 degrees on x, which
        // faces straight down.
        death.finalRotation = new Vector3(90, 0, 0);
        CinemachineFreeLook normalCam = Make("playerNormalCamera", null).AddComponent<CinemachineFreeLook>();
        CinemachineFreeLook aimCam = Make("playerAimCamera", null).AddComponent<CinemachineFreeLook>();
        // Only the normal free-look camera is enabled at the start. It is also the camera the
        // HUD's camera pad turns.
        aimCam.enabled = false;

        matchManager match = Make("matchManager", null).AddComponent<matchManager>();
        match.urlBase = urlBase;
        match.Zone = gas;
        match.spawnPositionsParent = spawns;
        // There are five loot prefabs, in this order: rifle, SMG, rifle ammo, SMG ammo, medkit.
        match.loots = new[] { rifle.lootPrefab, smg.lootPrefab, rifleAmmo.lootPrefab, smgAmmo.lootPrefab, medkit.lootPrefab };

        // Runs last because Hud fills match.countdownUI and countdownText.
        Hud(match, normalCam);
    }

    static PickupItem Item(string name, bool usable, int storage)
    {
        PickupItem item = ScriptableObject.CreateInstance<PickupItem>();
        item.name = name;
        item.usable = usable;
        item.storage = storage;
        item.imgToShow = Blank(name + "Icon");
        item.pickupSFX = Clip(name + "Pickup");
        return item;
    }

    static GunData Gun(int id, string name, PickupItem ammo, int rounds, float fireRate, float damage)
    {
        GunData gun = ScriptableObject.CreateInstance<GunData>();
        gun.gunId = id;
        gun.Name = name;
        gun.ammoType = ammo;
        gun.roundsPerMag = rounds;
        gun.fireRate = fireRate;
        gun.damage = damage;
        // Every gun built here uses the Rifle animation type.
        gun.animType = AnimationType.Rifle;
        gun.flatIcon = Blank(name + "Flat");
        gun.UIimg = Blank(name + "UI");
        gun.inventoryIcon = Blank(name + "Inventory");
        gun.fireSFX = Clip(name + "Fire");
        gun.pickupSFX = Clip(name + "Pickup");
        return gun;
    }

    static GameObject Loot(string name, Transform assets, PickupItem item, GunData gun)
    {
        GameObject loot = Make(name, assets, typeof(BoxCollider));
        // The loot layer is the only layer in the interactor's mask.
        loot.layer = LootLayer;
        loot.transform.localScale = new Vector3(0.6f, 0.3f, 0.6f);
        if (gun != null)
            loot.AddComponent<weaponPickup>().gun = gun;
        else
        {
            pickupObject p = loot.AddComponent<pickupObject>();
            p.item = item;
            // A medkit loot holds 1, and an ammo loot holds 30.
            p.count = item.usable ? 1 : 30;
        }
        return loot;
    }

    /// <summary>The player prefab: controller, network parts, model with animator, hitboxes and guns.</summary>
    static GameObject Player(Transform assets, GunData[] guns, GameObject decal, GameObject blood)
    {
        GameObject root = Make("Player", assets, typeof(NetworkIdentity), typeof(CharacterController), typeof(CinemachineImpulseSource));
        root.layer = PlayerLayer;
        // NetworkAnimator is added but starts disabled.
        root.AddComponent<NetworkAnimator>().enabled = false;
        PlayerController p = root.AddComponent<PlayerController>();
        p.health = 100;
        p.controller = root.GetComponent<CharacterController>();
        p.crouchCamOffset = new Vector3(0, -0.5f, 0);
        // Evaluates to 1 | 512 = 513: layer 0 (Default, where the wall and most world objects
        // stay) plus the hitbox layer, but not the player or loot layers.
        p.weaponMask = 1 << 0 | 1 << HitboxLayer;
        // The follow targets sit over the right shoulder, so the screen centre ray passes beside the player.
        p.normalCamFollow = Make("normalCamFollow", root.transform).transform;
        // The aim follow target is one unit further forward than the normal one.
        p.normalCamFollow.localPosition = new Vector3(0.6f, 1.6f, 0);
        p.aimCamFollow = Make("aimCamFollow", root.transform).transform;
        p.aimCamFollow.localPosition = new Vector3(0.6f, 1.6f, 1);

        GameObject model = Make("model", root.transform, typeof(Animator), typeof(AudioSource));
        p.anim = model.GetComponent<Animator>();
        // Controller also sets p.audioMgr as a side effect, so it must run before anything reads
        // that field.
        RuntimeAnimatorController controller = Controller(p);
        // Both override controllers wrap the same base controller and differ only in name here.
        p.emptyHand = new AnimatorOverrideController(controller) { name = "emptyHand" };
        p.rifle = new AnimatorOverrideController(controller) { name = "rifle" };
        characterAudioManager steps = model.AddComponent<characterAudioManager>();
        // The two clips are for the playFootStep events of the Run state.
        steps.footSteps = new[] { Clip("step1"), Clip("step2") };
        p.hips = Make("hips", model.transform).transform;
        p.hips.localPosition = new Vector3(0, 1, 0);
        p.rootMotionCamFollow = Make("rootMotionCamFollow", p.hips).transform;
        // With hips at y 1, this target ends up at (0.6, 1.6, 0) in the model, the same offset as
        // normalCamFollow while the hips stay put.
        p.rootMotionCamFollow.localPosition = new Vector3(0.6f, 0.6f, 0);
        p.aimSpine = Make("spine", p.hips).transform;
        // The spine sits at height 1.4; the two weapon slots sit 0.2 to either side of it and 0.2
        // behind it.
        p.aimSpine.localPosition = new Vector3(0, 0.4f, 0);
        p.weaponSlot1Position = Make("weaponSlot1Position", p.aimSpine).transform;
        p.weaponSlot1Position.localPosition = new Vector3(0.2f, 0, -0.2f);
        p.weaponSlot2Position = Make("weaponSlot2Position", p.aimSpine).transform;
        p.weaponSlot2Position.localPosition = new Vector3(-0.2f, 0, -0.2f);

        playerAnimPropsManager props = model.AddComponent<playerAnimPropsManager>();
        props.player = p;
        props.fakeMagInHand = Make("fakeMagInHand", p.hips);
        // The fake mag starts hidden, with a mesh child and the magOut and magIn clips. The
        // Reloading state's takeMagToHand, dropMagInHand and reloadMag events belong to this
        // stage.
        props.fakeMagInHand.SetActive(false);
        Make("magMesh", props.fakeMagInHand.transform);
        props.magOut = Clip("magOut");
        props.magIn = Clip("magIn");
        p.propsMgr = props;

        foreach (var (part, y, size) in new[] { (hitbox.hitBoxType.Head, 1.65f, 0.3f), (hitbox.hitBoxType.Body, 1.2f, 0.5f), (hitbox.hitBoxType.Leg, 0.6f, 0.5f) })
        {
            // Names come from the enum, as in "HeadHitbox".
            GameObject box = Make(part + "Hitbox", model.transform, typeof(BoxCollider), typeof(hitbox));
            box.layer = HitboxLayer;
            box.GetComponent<hitbox>().type = part;
            box.transform.localPosition = new Vector3(0, y, 0);
            // Assuming unit boxes, the head spans heights 1.5 to 1.8, the body 0.95 to 1.45 and
            // the legs 0.35 to 0.85, all on the hitbox layer that weaponMask includes.
            box.transform.localScale = new Vector3(0.5f, size, 0.3f);
        }

        // The array follows the order of guns, so p.weapons[0] is the rifle (gunId 0).
        p.weapons = new weapon[guns.Length];
        for (int i = 0; i < guns.Length; i++)
        {
            weapon w = Make(guns[i].Name, model.transform, typeof(AudioSource)).AddComponent<weapon>();
            // Every weapon starts inactive, and so does its copy on the back.
            w.gameObject.SetActive(false);
            w.transform.localPosition = new Vector3(0.3f, 1.3f, 0.4f);
            w.gunData = guns[i];
            w.audioSource = w.GetComponent<AudioSource>();
            w.muzzleFlash = Make("muzzleFlash", w.transform);
            w.mag = Make("mag", w.transform);
            w.firingPosition = Make("firingPosition", w.transform).transform;
            // Shots start one unit ahead of the weapon.
            w.firingPosition.localPosition = new Vector3(0, 0, 1);
            // All weapons share the same decal and blood templates.
            w.decal = decal;
            w.blood = blood;
            w.weaponInBack = Make(guns[i].Name + "InBack", p.aimSpine).transform;
            w.weaponInBack.gameObject.SetActive(false);
            p.weapons[i] = w;
        }

        playerInteractorer interactor = Make("interactor", root.transform, typeof(BoxCollider)).AddComponent<playerInteractorer>();
        interactor.gameObject.layer = PlayerLayer;
        interactor.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        interactor.player = p;
        // The interactor is a 0.1 box on the player layer. It is given a check radius of 1.5 and a
        // mask of the loot layer only.
        interactor.checkRadius = 1.5f;
        interactor.mask = 1 << LootLayer;
        p.interactor = interactor;
        return root;
    }

    /// <summary>The placeholder animator controller: the states and events that the scripts name.</summary>
    static RuntimeAnimatorController Controller(PlayerController p)
    {
        // The climb sound lives in a StateMachineBehaviour attached to the WallClimb state, and
        // the same instance is stored on the player.
        p.audioMgr = ScriptableObject.CreateInstance<audio>();
        p.audioMgr.clip = Clip("climb");
        RuntimeAnimatorController c = new RuntimeAnimatorController { name = "player" };
        // States default to layer 0; the Empty, Pickup, DrawGun, Reloading and shoot states sit on
        // layer 1. The events name the methods that the player scripts define: playFootStep,
        // changeWeapon, takeMagToHand, dropMagInHand and reloadMag.
        c.states.AddRange(new[]
        {
            new AnimatorState { name = "Idle" },
            new AnimatorState { name = "Run", enterBool = "moving", length = 0.6f, events = new[] { (0.25f, "playFootStep"), (0.75f, "playFootStep") } },
            new AnimatorState { name = "WallClimb", length = 1.2f, behaviours = new StateMachineBehaviour[] { p.audioMgr } },
            new AnimatorState { name = "fallToLand", length = 0.4f },
            new AnimatorState { name = "die", length = 3600 },
            new AnimatorState { name = "Empty", layer = 1 },
            new AnimatorState { name = "Pickup", layer = 1, length = 0.5f },
            new AnimatorState { name = "DrawGun", layer = 1, length = 0.5f, events = new[] { (0.5f, "changeWeapon") } },
            new AnimatorState { name = "Reloading", layer = 1, enterBool = "reloading", length = 2,
                events = new[] { (0.2f, "takeMagToHand"), (0.4f, "dropMagInHand"), (0.7f, "reloadMag") } },
            new AnimatorState { name = "shoot", layer = 1, length = 0.1f },
        });
        return c;
    }

    /// <summary>The HUD: ControlCanvas with its parts, the inventory, crosshair, joystick and camera pad.</summary>
    static void Hud(matchManager match, CinemachineFreeLook normalCam)
    {
        Transform canvas = Make("ControlCanvas", null, typeof(RectTransform)).transform;
        ControlCanvas cc = canvas.gameObject.AddComponent<ControlCanvas>();
        cc.debugTxt = Label("debugTxt", canvas, "");
        cc.aliveTxt = Label("aliveTxt", canvas, "");
        cc.killsTxt = Label("killsTxt", canvas, "");
        cc.messageTxt = Label("messageTxt", canvas, "");
        // The message text and the blood panel start fully transparent, and the zone warning panel
        // starts hidden, blinking to red once it is shown.
        cc.messageTxt.color = new Color(1, 1, 1, 0);
        cc.healthBar = Add<Image>("healthBar", canvas);
        cc.bloodPanel = Add<Image>("bloodPanel", canvas);
        cc.bloodPanel.color = new Color(1, 0, 0, 0);
        cc.zonePanel = Make("zonePanel", canvas, typeof(RectTransform), typeof(Image), typeof(imageBlinker));
        cc.zonePanel.GetComponent<imageBlinker>().color2 = Color.red;
        Label("zoneText", cc.zonePanel.transform, "Get into the zone!");
        cc.zonePanel.SetActive(false);
        // These two fields belong to the match manager, which is why Game builds it first.
        match.countdownUI = Make("countdownUI", canvas, typeof(RectTransform));
        match.countdownText = Label("countdownText", match.countdownUI.transform, "");

        MakeButton("jumpBtn", canvas, "JUMP", cc.jump);
        MakeButton("crouchBtn", canvas, "CROUCH", cc.crouch);
        Button aim = MakeButton("aimBtn", canvas, "AIM", cc.onAimBtnClicked);
        Button shoot = MakeButton("shootBtn", canvas, "FIRE");
        // Firing uses pointer down and up rather than onClick, so it can be held. From the
        // console, use "down shootBtn x y" and "up shootBtn x y".
        Pointer(shoot.gameObject, EventTriggerType.PointerDown, e => cc.onShootBtnClicked());
        Pointer(shoot.gameObject, EventTriggerType.PointerUp, e => cc.onShootBtnUp());
        Button reload = MakeButton("reloadBtn", canvas, "RELOAD", cc.reload);
        // aimBtn, shootBtn and reloadBtn are the controls listed in gunControls.
        cc.gunControls = new[] { aim.gameObject, shoot.gameObject, reload.gameObject };
        Button slot1 = MakeButton("slot1Btn", canvas, "", () => cc.changeSlot(1));
        Button slot2 = MakeButton("slot2Btn", canvas, "", () => cc.changeSlot(2));
        // Each slot button's own Image doubles as its weapon picture, and the selected marker is a
        // child of the button.
        cc.weapon1Img = slot1.GetComponent<Image>();
        cc.weapon2Img = slot2.GetComponent<Image>();
        cc.weaponSlot1Selected = Make("slot1Selected", slot1.transform, typeof(RectTransform));
        cc.weaponSlot2Selected = Make("slot2Selected", slot2.transform, typeof(RectTransform));

        // The loot toggle button has no listener. The panel holds eight empty rows.
        cc.lootPanelToggler = MakeButton("lootToggleBtn", canvas, "LOOT").gameObject;
        cc.lootPanel = (RectTransform)Make("lootPanel", canvas, typeof(RectTransform)).transform;
        Transform lootRows = Make("lootRows", cc.lootPanel, typeof(RectTransform)).transform;
        for (int i = 0; i < 8; i++)
            Row("lootRow" + i, lootRows);

        Inventory inv = Make("Inventory", canvas, typeof(RectTransform)).AddComponent<Inventory>();
        MakeButton("inventoryBtn", canvas, "BAG", inv.toggle);
        cc.inventory = inv;
        // The inventory has a storage limit of 100 and ten empty rows.
        inv.maxStorage = 100;
        inv.itemsParent = (RectTransform)Make("inventoryItems", inv.transform, typeof(RectTransform)).transform;
        for (int i = 0; i < 10; i++)
            Row("inventoryRow" + i, inv.itemsParent);
        inv.storageTxt = Label("storageTxt", inv.transform, "");
        inv.inventory_use_btn = MakeButton("useBtn", inv.transform, "USE");
        inv.inventory_drop_btn = MakeButton("dropBtn", inv.transform, "DROP");
        inv.weapon1 = Make("inventoryWeapon1", inv.transform, typeof(RectTransform)).transform;
        inv.weapon2 = Make("inventoryWeapon2", inv.transform, typeof(RectTransform)).transform;
        // Each weapon entry gets its children in this order: icon (0), name (1), drop button (2).
        foreach (Transform w in new[] { inv.weapon1, inv.weapon2 })
        {
            Add<Image>(w.name + "Icon", w);
            Label(w.name + "Name", w, "");
            MakeButton(w.name + "DropBtn", w, "DROP");
        }
        // GetChild(2) relies on the order of the loop above; changing that order would bind the
        // wrong child.
        inv.weapon1_drop_btn = inv.weapon1.GetChild(2).GetComponent<Button>();
        inv.weapon2_drop_btn = inv.weapon2.GetChild(2).GetComponent<Button>();

        crosshair cross = Make("crosshair", canvas, typeof(RectTransform)).AddComponent<crosshair>();
        cross.up = Add<Image>("crossUp", cross.transform).GetComponent<RectTransform>();
        cross.down = Add<Image>("crossDown", cross.transform).GetComponent<RectTransform>();
        cross.left = Add<Image>("crossLeft", cross.transform).GetComponent<RectTransform>();
        cross.right = Add<Image>("crossRight", cross.transform).GetComponent<RectTransform>();
        // The crosshair has four arm rects and a centre image.
        cross.center = Add<Image>("crossCenter", cross.transform);

        joystick stick = Make("joystick", canvas, typeof(RectTransform)).AddComponent<joystick>();
        stick.joystickObj = Make("joystickBase", stick.transform, typeof(RectTransform));
        stick.joystickObj.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
        // The joystick base is 200 by 200, placed at (200, 200), with the knob as its child.
        stick.joystickObj.transform.localPosition = new Vector3(200, 200, 0);
        Make("joystickKnob", stick.joystickObj.transform, typeof(RectTransform));
        Pointer(stick.gameObject, EventTriggerType.PointerDown, stick.onDown);
        Pointer(stick.gameObject, EventTriggerType.Drag, stick.onDrag);
        Pointer(stick.gameObject, EventTriggerType.PointerUp, stick.onUp);

        cameraJoystick pad = Make("cameraPad", canvas, typeof(RectTransform)).AddComponent<cameraJoystick>();
        pad.cineCam = normalCam;
        pad.senstivityX = 2;
        pad.senstivityY = 0.01f;
        // The camera pad handles only pointer down and drag; it has no up entry. The pad is given
        // sensitivities of 2 on X and 0.01 on Y.
        Pointer(pad.gameObject, EventTriggerType.PointerDown, pad.onDown);
        Pointer(pad.gameObject, EventTriggerType.Drag, pad.onDrag);
    }
}
