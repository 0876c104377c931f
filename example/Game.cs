/*
 * Registers the host's screen sizes, quality levels, physics layers and input. It then hands the
 * engine two kinds of callbacks: MakePrefabs, which builds the prefabs, and one builder per scene.
 * MakePrefabs keeps the shared objects in static fields and registers the rest under resource
 * paths. The scene builders read those fields, so they depend on MakePrefabs having run first.
 * Small helpers (Node, Box, Mesh, Source, Clip) assemble every object, and the path strings that
 * spawn points name must match the registered ones exactly.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityStandardAssets.Characters.FirstPerson;

/// <summary>
/// The host's part of the build: its settings, the prefabs and the scenes (Logo first, then
/// Level1), built in code with the scripts' fields set as the scenes set them. Art and sound are
/// blank placeholders. The tests reuse it.
/// </summary>
public static class Game
{
    /// <summary>
    /// Layer 2 is Unity's built-in Ignore Raycast layer: raycasts with the default layer mask skip
    /// it, which is why trigger volumes and Flyman's proximity box are put on it.
    /// </summary>
    const int IgnoreRaycastLayer = 2;
    /// <summary>
    /// Unity's user layers start at 8. The prefabs set these numbers directly, so changing one here
    /// must keep the names given in Setup and the collision rule in step.
    /// </summary>
    const int PlayerLayer = 8;
    const int PlayerWeaponLayer = 9;
    const int EnemyLayer = 10;
    const int EnemyProjectileLayer = 11;
    /// <summary>
    /// Used both to register the player prefab and by every Checkpoint spawn point, so both always
    /// name the same resource.
    /// </summary>
    const string PlayerPath = "Prefabs/Player/Player";

    /// <summary>
    /// Filled by MakePrefabs and read afterwards by other prefab builders and the scene builders;
    /// until MakePrefabs has run they are null.
    /// </summary>
    static Font font;
    static AudioMixerGroup mixerGroup;
    static GameObject levelControllerPrefab;
    static GameObject mainMenuPrefab;
    static GameObject nakedPlayerPrefab;
    static GameObject qualityAdaptationPrefab;
    static GameObject wandProjectilePrefab;
    static GameObject grassPrefab;

    /// <summary>
    /// The two scene lambdas capture lowFps, so the scene that is built adds a LowFpsSimulator only
    /// when the flag was set here.
    /// </summary>
    public static void Setup(bool lowFps)
    {
        // 1280 by 720 is passed first and also appears in the list of sizes that follows, which
        // runs from smallest to largest.
        Engine.SetScreen(1280, 720, Size(800, 600), Size(1024, 768), Size(1280, 720), Size(1920, 1080));
        // The six names run from lowest to highest, Fastest at index 0, because QualityAdaptation
        // lowers quality by stepping to the index one below the current one.
        Engine.SetQuality(5, "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic");
        Engine.SetLayer(PlayerLayer, "Player");
        Engine.SetLayer(PlayerWeaponLayer, "PlayerWeapon");
        Engine.SetLayer(EnemyLayer, "Enemy");
        Engine.SetLayer(EnemyProjectileLayer, "EnemyProjectile");
        // Objects on the EnemyProjectile layer, such as FlyProjectile shots, pass through anything
        // on the Enemy layer instead of colliding with it.
        Physics.IgnoreLayerCollision(EnemyProjectileLayer, EnemyLayer);
        Engine.AddButton("Fire1", KeyCode.Mouse0, KeyCode.LeftControl);
        Engine.AddButton("Fire2", KeyCode.Mouse1, KeyCode.E);
        // Each axis takes two key lists: A or Left Arrow against D or Right Arrow here, and S or
        // Down Arrow against W or Up Arrow on the next line.
        Engine.AddAxis("Horizontal", new[] { KeyCode.A, KeyCode.LeftArrow }, new[] { KeyCode.D, KeyCode.RightArrow });
        Engine.AddAxis("Vertical", new[] { KeyCode.S, KeyCode.DownArrow }, new[] { KeyCode.W, KeyCode.UpArrow });
        // MakePrefabs is passed as a callback, not called here.
        Engine.Asset(MakePrefabs);
        Engine.AddScene("Logo", () => BuildLogo(lowFps));
        Engine.AddScene("Level1", () => BuildLevel1(lowFps));
    }

    static Resolution Size(int width, int height)
    {
        return new Resolution { width = width, height = height };
    }

    static AudioClip Clip(string name)
    {
        // A one-second mono clip (44100 samples at 44100 Hz) with no sample data written; only its
        // name tells the clips apart.
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }

    static AudioClip[] Clips(params string[] names)
    {
        // One clip per name, in the order given; for example, Clips("PlayerHit1", "PlayerHit2")
        // gives a two-element array.
        return names.Select(Clip).ToArray();
    }

    static Texture2D Texture(string name, int width, int height)
    {
        return new Texture2D(width, height) { name = name };
    }

    static Material Material(string name)
    {
        // Every call makes a new Material on Unity's Standard shader, so two calls with the same
        // name never share an instance. MakeFlyman keeps one in a variable where two scripts must
        // get the same one.
        return new Material(Shader.Find("Standard")) { name = name };
    }

    static GameObject Node(string name, Vector3 position, GameObject parent = null)
    {
        var go = new GameObject(name);
        // With worldPositionStays false, the position set next is relative to the parent; for a
        // root object local and world position coincide.
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = position;
        return go;
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false, Vector3 center = default(Vector3))
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        // The centre defaults to the origin, so the box is centred on the object unless a centre
        // is passed. For example, the pickups pass (0, 1, 0) so a 2 m tall box spans y 0 to 2.
        box.center = center;
        box.isTrigger = trigger;
        return box;
    }

    static T Mesh<T>(GameObject go, string material) where T : Renderer
    {
        var renderer = go.AddComponent<T>();
        renderer.material = Material(material);
        return renderer;
    }

    static void Mesh(GameObject go, string material)
    {
        Mesh<MeshRenderer>(go, material);
    }

    static AudioSource Source(GameObject go, string clip = null)
    {
        var source = go.AddComponent<AudioSource>();
        // A null name leaves the AudioSource without a clip, for objects whose scripts are handed
        // their clips separately.
        source.clip = clip == null ? null : Clip(clip);
        return source;
    }

    static void Animated(GameObject go, params string[] clips)
    {
        var animation = go.AddComponent<Animation>();
        // Each clip is registered under its own name, so a script has to use exactly the string
        // given here, such as "Shoot".
        foreach (var clip in clips)
            animation.AddClip(new AnimationClip { name = clip }, clip);
    }

    static GameObject Effect(string name, string sound = null)
    {
        var go = new GameObject(name);
        go.AddComponent<ParticleSystem>();
        if (sound != null)
            Source(go, sound);
        return go;
    }

    static GameObject Projectile(string name, string tag, int layer, GameObject explosion)
    {
        // Both projectile prefabs share this shape. Each gets a 0.2 m trigger box, particles, and
        // a sound named after the projectile plus "Shot" (WandProjectileShot, FlyProjectileShot).
        // Its WeaponProjectile is given the explosion passed in.
        var go = new GameObject(name) { tag = tag, layer = layer };
        Box(go, Vector3.one * 0.2f, true);
        go.AddComponent<ParticleSystem>();
        Source(go, name + "Shot");
        go.AddComponent<WeaponProjectile>().ExplosionPrefab = explosion;
        return go;
    }

    static void Highlight(GameObject pickup)
    {
        // The highlight floats 1 m above the pickup's origin, and its sparks orbit at 0.5 m.
        var highlight = Node("Highlight", new Vector3(0, 1, 0), pickup).AddComponent<PickupHighlight>();
        highlight.SparkMaterial = Material("Spark");
        highlight.OrbitRadius = 0.5f;
    }

    static void MakePrefabs()
    {
        // These two come first because MakePlayer, MakeLevelController and MakeMainMenu copy them
        // into their scripts.
        font = new Font("Sample Serif");
        mixerGroup = new AudioMixerGroup { name = "Master" };
        // One explosion object serves both projectiles and both enemies.
        var explosion = Effect("Explosion", "Explosion");
        // Kept in a field as well as registered, because BuildWorldScripts hands the same prefab
        // to the standing Wand.
        wandProjectilePrefab = Projectile("WandProjectile", "WeaponProjectile", PlayerWeaponLayer, explosion);
        Engine.AddResource("Prefabs/Effects/Weapons/WandProjectile", wandProjectilePrefab);
        // The enemy shot is left untagged and goes on the EnemyProjectile layer, unlike the wand's
        // shot.
        Engine.AddResource("Prefabs/Effects/Fly/FlyProjectile", Projectile("FlyProjectile", "Untagged", EnemyProjectileLayer, explosion));
        Engine.AddResource("Prefabs/Player/Weapons/Wand/Wand", MakeWand());
        Engine.AddResource(PlayerPath, MakePlayer());
        Engine.AddResource("Prefabs/Enemies/Flyman", MakeFlyman(explosion));
        Engine.AddResource("Prefabs/Enemies/FlyingFly", MakeFlyingFly(explosion));
        Engine.AddResource("Prefabs/Pickups/HealthPickup", MakeHealthPickup());
        Engine.AddResource("Prefabs/Pickups/DoucheExpander", MakeExpanderPickup());
        // This must be set before MakeMainMenu runs, since that method copies this field;
        // BuildLevel1's spawner is given the same object.
        qualityAdaptationPrefab = new GameObject("QualityAdaptation") { tag = "QualityAdaptation" };
        qualityAdaptationPrefab.AddComponent<QualityAdaptation>();
        // These are only stored in fields, not registered, because only BuildLevel1 passes them
        // on, to its GameModeSelector.
        levelControllerPrefab = MakeLevelController();
        mainMenuPrefab = MakeMainMenu();
        nakedPlayerPrefab = new GameObject("NakedPlayer");
        Mesh(nakedPlayerPrefab, "Player");
        grassPrefab = new GameObject("Grass");
        Mesh(grassPrefab, "Grass");
    }

    /// <summary>
    /// Feet at the object's origin; the camera 1.6 m up holds the weapon node.
    /// </summary>
    static GameObject MakePlayer()
    {
        var player = new GameObject("Player") { tag = "Player", layer = PlayerLayer };
        var controller = player.AddComponent<CharacterController>();
        controller.height = 1.8f;
        controller.radius = 0.4f;
        // A height of 1.8 around a centre at 0.9 puts the capsule's bottom at 0.9 - 0.9 = 0 and
        // its top at 1.8.
        controller.center = new Vector3(0, 0.9f, 0);
        var camera = Node("FirstPersonCharacter", new Vector3(0, 1.6f, 0), player);
        // Camera.main finds cameras by this tag; Host.Where reads it. The logo, menu and dead
        // cameras carry the same tag.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // The weapon parent sits at the camera's origin, so anything attached under it turns with
        // the view.
        var weaponNode = Node("WeaponParent", Vector3.zero, camera);
        weaponNode.tag = "PlayerWeaponParentNode";
        Source(weaponNode, "EmptyClick");

        player.AddComponent<FirstPersonController>();
        var bar = player.AddComponent<ProgressBar>();
        bar.EmptyTexture = Texture("HealthBarEmpty", 60, 20);
        bar.FullTexture = Texture("HealthBarFull", 60, 20);
        bar.IconTexture = Texture("HealthIcon", 30, 30);
        player.AddComponent<Health>();
        var hud = player.AddComponent<PlayerHud>();
        hud.HitSoundClips = Clips("PlayerHit1", "PlayerHit2");
        hud.PlayerDeadClip = Clip("PlayerDead");
        // The HUD is handed the same ProgressBar instance that was added to the player, not a
        // second one.
        hud.HealthProgressBar = bar;
        hud.Font = font;
        var crosshair = player.AddComponent<Crosshair>();
        crosshair.NormalTexture = Texture("Crosshair", 32, 32);
        crosshair.UsableTexture = Texture("CrosshairUsable", 48, 48);
        player.AddComponent<PlayerControl>();
        return player;
    }

    /// <summary>
    /// The model's up axis points forward: the wand shoots along it.
    /// </summary>
    static GameObject MakeWand()
    {
        var wand = new GameObject("Wand");
        var model = Node("WandModel", Vector3.zero, wand);
        model.tag = "WeaponModel";
        // Turning 90 degrees about x points the model's up axis along the wand's +z.
        model.transform.localRotation = Quaternion.Euler(90, 0, 0);
        Mesh(model, "Wand");
        Animated(model, "Shoot", "ShotgunReload");
        model.AddComponent<AnimationControl>();
        // The expander starts inactive, 0.3 m forward; WandWeapon gets a reference to it below.
        var expander = Node("DoucheExpander", new Vector3(0, 0, 0.3f), wand);
        Mesh(expander, "Expander");
        expander.SetActive(false);
        // The hands sit 0.1 m below and 0.2 m behind the wand's origin, and they carry the reload
        // sound.
        var hands = Node("PlayerHands", new Vector3(0, -0.1f, -0.2f), wand);
        hands.tag = "PlayerHands";
        Mesh(hands, "Hands");
        Animated(hands, "HandsWandShoot");
        hands.AddComponent<AnimationControl>();
        Source(hands, "WandReload");
        var weapon = wand.AddComponent<WandWeapon>();
        // The shot leaves from 0.5 m forward along the wand's z axis.
        weapon.ShootPoint = Node("ShootPoint", new Vector3(0, 0, 0.5f), wand).transform;
        weapon.DoucheExpander = expander;
        // Recoil records the wand root's local pose in Start and moves that root, so the model,
        // the hands and the shoot point all kick back together.
        wand.AddComponent<Recoil>();
        return wand;
    }

    /// <summary>
    /// Its origin is its centre, 1 m up; it senses the player within 8 m.
    /// </summary>
    static GameObject MakeFlyman(GameObject explosion)
    {
        // One material instance, given to both FlymanAI and EnemyHitEffect below.
        var hitMaterial = Material("EnemyHit");
        var flyman = new GameObject("Flyman") { tag = "Enemy", layer = EnemyLayer };
        // The box is 2 m tall and centred on the origin, so it spans y -1 to 1.
        Box(flyman, new Vector3(1, 2, 1));
        var body = Node("Body", Vector3.zero, flyman);
        body.layer = EnemyLayer;
        Mesh<SkinnedMeshRenderer>(body, "Flyman");
        body.AddComponent<Rigidbody>();
        var proximity = Node("Proximity", Vector3.zero, flyman);
        // On layer 2 so default raycasts pass through it. The 16 by 16 trigger reaches 16 / 2 = 8
        // m from the centre each way.
        proximity.layer = IgnoreRaycastLayer;
        Box(proximity, new Vector3(16, 4, 16), true);
        proximity.AddComponent<SimplePlayerProximityDetection>();
        Animated(flyman, "FlymanWalk", "FlymanIdle", "FlymanAttack");
        Source(flyman);

        var ai = flyman.AddComponent<FlymanAI>();
        ai.EnemyHitMaterial = hitMaterial;
        ai.DeathExplosionPrefab = explosion;
        ai.DeathRemainsPrefab = Effect("FlymanRemainsEffect");
        // A fresh object with a mesh and a Remains script, handed to the AI as the object it
        // leaves behind.
        ai.RemainsObjectPrefab = new GameObject("Remains");
        Mesh(ai.RemainsObjectPrefab, "Remains");
        ai.RemainsObjectPrefab.AddComponent<Remains>();
        ai.DeathAudioClip = Clip("FlymanDeath");
        ai.StepAudioClips = Clips("FlymanStep1", "FlymanStep2");
        ai.GrowlAudioClips = Clips("FlymanGrowl1", "FlymanGrowl2");
        ai.HitTakenAudioClips = Clips("FlymanHit");
        ai.AttackAudioClips = Clips("FlymanAttack");
        // Gets hitMaterial too, the same instance as the AI.
        flyman.GetComponent<EnemyHitEffect>().EnemyHitMaterial = hitMaterial;
        flyman.AddComponent<Health>();
        flyman.AddComponent<CharacterControl>();
        flyman.AddComponent<RagdollControl>();
        flyman.AddComponent<Flyman>();
        return flyman;
    }

    static GameObject MakeFlyingFly(GameObject explosion)
    {
        var fly = new GameObject("FlyingFly") { tag = "Enemy", layer = EnemyLayer };
        // A 0.8 m cube centred on the origin.
        Box(fly, Vector3.one * 0.8f);
        var body = Node("Body", Vector3.zero, fly);
        body.layer = EnemyLayer;
        Mesh<SkinnedMeshRenderer>(body, "Fly");
        Animated(fly, "FlyFly");
        Source(fly);
        var ai = fly.AddComponent<FlyingFlyAI>();
        ai.DeathExplosionPrefab = explosion;
        ai.FlyingAudioClips = Clips("FlyBuzz");
        ai.DamageTakenAudioClip = Clip("FlyHit");
        ai.DeathAudioClip = Clip("FlyDeath");
        // Here the hit effect gets its own new material, and the AI is given none.
        fly.GetComponent<EnemyHitEffect>().EnemyHitMaterial = Material("EnemyHit");
        var health = fly.AddComponent<Health>();
        // 50 health and 50 kill score; Flyman keeps Health's own defaults.
        health.MaxHealth = 50;
        health.KillScore = 50;
        return fly;
    }

    static GameObject MakeHealthPickup()
    {
        var pickup = new GameObject("HealthPickup") { tag = "HealthPickup" };
        // 1 by 2 by 1 around (0, 1, 0), so the trigger spans y 0 to 2 from the ground point.
        Box(pickup, new Vector3(1, 2, 1), true, new Vector3(0, 1, 0));
        Mesh(Node("Model", new Vector3(0, 0.5f, 0), pickup), "Health");
        pickup.AddComponent<HealthPickup>().SoundEffect = Clip("HealthPickup");
        Highlight(pickup);
        return pickup;
    }

    static GameObject MakeExpanderPickup()
    {
        // Unlike HealthPickup, this prefab is left untagged.
        var pickup = new GameObject("DoucheExpanderPickup");
        Box(pickup, new Vector3(1.5f, 2, 1.5f), true, new Vector3(0, 1, 0));
        var model = Node("Model", new Vector3(0, 1, 0), pickup);
        Mesh(model, "Expander");
        var script = pickup.AddComponent<DoucheExpanderPickup>();
        // The script is given the model child, not the root.
        script.ExpanderModel = model;
        script.SoundEffect = Clip("ExpanderVoiceOver");
        Highlight(pickup);
        return pickup;
    }

    static GameObject MakeLevelController()
    {
        var go = new GameObject("LevelController") { tag = "LevelController" };
        var controller = go.AddComponent<SimpleLevelController>();
        controller.KilledFirstFlymanVoiceOver = Clip("KilledFirstFlymanVoiceOver");
        controller.KilledFirstFlyVoiceOver = Clip("KilledFirstFlyVoiceOver");
        controller.InitialSpawnVoiceOver = Clip("StartVoiceOver");
        controller.RestoreOnCheckpointSound = Clip("CheckpointRestore");
        controller.Music = Clip("Music");
        controller.MusicMixerGroup = mixerGroup;
        // Both mixer fields point at the one Master group.
        controller.LoudVoiceOverMixerGroup = mixerGroup;
        // The dead camera carries the MainCamera tag as well.
        controller.DeadCameraPrefab = new GameObject("DeadCamera") { tag = "MainCamera" };
        controller.DeadCameraPrefab.AddComponent<Camera>();
        controller.DeadCameraPrefab.AddComponent<DeadCamera>();
        return go;
    }

    static GameObject MakeMainMenu()
    {
        var menu = new GameObject("MainMenu") { tag = "MainMenu" };
        // The menu root sits at (0, 1.7, -6), and its camera sits at that root's origin.
        menu.transform.position = new Vector3(0, 1.7f, -6);
        var camera = Node("MenuCamera", Vector3.zero, menu);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // The title is its own root, not parented to the menu. Its camera, 2 m toward -z, looks
        // along +z at it.
        var title = new GameObject("GameTitle");
        Mesh(title, "GameTitle");
        Node("TitleCamera", new Vector3(0, 0, -2), title).AddComponent<Camera>();

        var mainMenu = menu.AddComponent<MainMenu>();
        mainMenu.Font = font;
        mainMenu.BlowUpShot = Clip("BlowUpShot");
        mainMenu.SubtitleBleep = Clip("SubtitleBleep");
        mainMenu.MenuButtonHover = Clip("MenuHover");
        mainMenu.MenuButtonClick = Clip("MenuClick");
        mainMenu.QualityAdaptationPrefab = qualityAdaptationPrefab;
        mainMenu.GameTitlePrefab = title;
        return menu;
    }

    static void BuildLogo(bool lowFps)
    {
        // A camera's default view is along +z, so at z -10 it sees the logo at the origin 10 m
        // ahead.
        var camera = Node("Main Camera", new Vector3(0, 0, -10));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var logo = Node("Logo", Vector3.zero);
        Mesh(logo, "Logo");
        logo.AddComponent<LogoEffect>().Font = font;
        if (lowFps)
            Node("LowFpsSimulator", Vector3.zero).AddComponent<LowFpsSimulator>();
    }

    static SpawnPoint Spawn(string name, Vector3 position, SpawnPointType type, string prefabPath, string tag = null)
    {
        // The tag stays null unless given; the level passes "Atrium" or "AtriumCorridor".
        var point = Node(name, position).AddComponent<SpawnPoint>();
        point.SpawnPointType = type;
        point.PrefabPath = prefabPath;
        point.Tag = tag;
        return point;
    }

    static SpawnPoint Checkpoint(float z)
    {
        // For example, Checkpoint(12) makes "Checkpoint12" at (0, 0, 12), a Player spawn for
        // PlayerPath. The level creates them at z 0, 3, 12 and 17.
        return Spawn("Checkpoint" + z, new Vector3(0, 0, z), SpawnPointType.Player, PlayerPath);
    }

    /// <summary>
    /// A wall across the level at z with the door in a 4 m gap at x 0; the door slides up to open.
    /// </summary>
    static SlidingDoor Door(string name, float z, bool locked, SlidingDoor.DoorSide side)
    {
        var frame = Node(name + "Wall", new Vector3(0, 0, z));
        // Each wall is 18 m wide and centred at x ±11, so the left one spans -20 to -2 and the
        // right one 2 to 20. That leaves the 4 m gap and matches the floor's 40 m width; both are
        // 4 m high, from y 0 to 4.
        Box(Node("WallLeft", new Vector3(-11, 2, 0), frame), new Vector3(18, 4, 0.5f));
        Box(Node("WallRight", new Vector3(11, 2, 0), frame), new Vector3(18, 4, 0.5f));
        // The 3 m tall door is centred at y 1.5 when closed, spanning 0 to 3. Open at y 4.6 it
        // spans 3.1 to 6.1, so the gap below is clear.
        var open = Node(name + "Open", new Vector3(0, 4.6f, 0), frame);
        var closed = Node(name + "Closed", new Vector3(0, 1.5f, 0), frame);
        // The door starts at the closed marker's position.
        var doorObject = Node(name, closed.transform.localPosition, frame);
        Box(doorObject, new Vector3(4, 3, 0.3f));
        Mesh(doorObject, "Door");
        Source(doorObject);
        var door = doorObject.AddComponent<SlidingDoor>();
        door.OpenPosition = open.transform;
        door.ClosedPosition = closed.transform;
        door.OpeningAudioClip = Clip("DoorOpening");
        door.ClosingAudioClip = Clip("DoorClosing");
        door.LockedAudioClip = Clip("DoorLocked");
        door.IsLocked = locked;
        door.OpenableFromSide = side;
        // Placed at x 2.5, just past the gap's edge at 2, and 0.4 m toward -z from the wall.
        var indicatorObject = Node(name + "Indicator", new Vector3(2.5f, 1.5f, -0.4f), frame);
        Mesh(indicatorObject, "Indicator");
        var indicator = indicatorObject.AddComponent<DoorStateIndicator>();
        indicator.Door = door;
        indicator.IndicatorSide = SlidingDoor.DoorSide.Back;
        return door;
    }

    static T Trigger<T>(string name, Vector3 position, Vector3 size) where T : MonoBehaviour
    {
        var go = Node(name, position);
        // Layer 2 keeps these volumes out of default raycasts, so Host.Where looks through them.
        go.layer = IgnoreRaycastLayer;
        Box(go, size, true);
        return go.AddComponent<T>();
    }

    static void BuildLevel1(bool lowFps)
    {
        // A box 1 m tall centred at y -0.5 puts its top at y 0. It spans x -20 to 20 and, centred
        // at z 15, z -10 to 40.
        var floor = Node("Floor", new Vector3(0, -0.5f, 15));
        Box(floor, new Vector3(40, 1, 50));
        Mesh(floor, "Floor");

        var selector = Node("GameModeSelector", Vector3.zero).AddComponent<GameModeSelector>();
        selector.LevelControllerPrefab = levelControllerPrefab;
        // The first checkpoint, at z 0, is given to the selector.
        selector.InitialCheckpoint = Checkpoint(0);
        selector.MainMenuPrefab = mainMenuPrefab;
        selector.NakedPlayerPrefab = nakedPlayerPrefab;
        var pauseMenuObject = Node("PauseMenu", Vector3.zero);
        pauseMenuObject.tag = "PauseMenu";
        var pauseMenu = pauseMenuObject.AddComponent<PauseMenu>();
        pauseMenu.Font = font;
        pauseMenu.MenuButtonHover = Clip("MenuHover");
        pauseMenu.MenuButtonClick = Clip("MenuClick");
        Node("ScreenResolutionTracker", Vector3.zero).AddComponent<ScreenResolutionTracker>();
        Node("AudioHelper", Vector3.zero).AddComponent<AudioHelper>().MixerGroup = mixerGroup;
        Node("QualityAdaptationSpawner", Vector3.zero).AddComponent<QualityAdaptationSpawner>().QualityAdaptationPrefab = qualityAdaptationPrefab;

        var terminal = Node("Terminal", new Vector3(-2, 0, 2));
        Box(terminal, new Vector3(1, 2, 0.5f), false, new Vector3(0, 1, 0));
        Mesh(terminal, "Terminal");
        terminal.AddComponent<UsableTest>();

        // Locked and openable from both sides; it is handed to the wand pickup at z 3 together
        // with Checkpoint(3).
        var door1 = Door("Door1", 6, true, SlidingDoor.DoorSide.Both);
        var wandPickupObject = Node("WandPickup", new Vector3(0, 0, 3));
        Box(wandPickupObject, new Vector3(1.5f, 2, 1.5f), true, new Vector3(0, 1, 0));
        var wandModel = Node("WandModel", new Vector3(0, 1, 0), wandPickupObject);
        Mesh(wandModel, "Wand");
        Highlight(wandPickupObject);
        var wandPickup = wandPickupObject.AddComponent<WandWeaponPickup>();
        wandPickup.WandModel = wandModel;
        wandPickup.Door = door1;
        wandPickup.VoiceOver = Clip("WandVoiceOver");
        wandPickup.Effect = Clip("WandPickup");
        wandPickup.Checkpoint = Checkpoint(3);
        // The path must equal the string registered in MakePrefabs.
        Spawn("HealthSpawn", new Vector3(3, 0, 4), SpawnPointType.HealthPickup, "Prefabs/Pickups/HealthPickup");

        Spawn("ExpanderSpawn", new Vector3(0, 0, 10), SpawnPointType.Weapon, "Prefabs/Pickups/DoucheExpander", "AtriumCorridor");
        var drumObject = Node("RotatingDrumDevice", new Vector3(-3, 1, 10));
        Box(drumObject, new Vector3(1.5f, 2, 1.5f));
        // The light is added but switched off.
        drumObject.AddComponent<Light>().enabled = false;
        Mesh(Node("Drum1", new Vector3(0, -0.5f, 0), drumObject), "Drum");
        Mesh(Node("Drum2", new Vector3(0, 0.5f, 0), drumObject), "Drum");
        var drum = drumObject.AddComponent<RotatingDrumDevice>();
        drum.RotatingMaterial = Material("DrumRotating");
        // Matches the name of the DoucheBox node created just below.
        drum.DoucheBoxName = "DoucheBox";
        drum.SoundEffect = Clip("DrumSpin");
        var doucheBox = Node("DoucheBox", new Vector3(-3, 1, 11.5f));
        Box(doucheBox, new Vector3(1, 2, 1));
        Mesh(doucheBox, "DoucheBox");

        var buttonObject = Node("ActionButton", new Vector3(2, 1.6f, 12));
        Box(buttonObject, new Vector3(0.2f, 0.6f, 1));
        Source(buttonObject);
        var shine = Node("Shine", Vector3.zero, buttonObject);
        Mesh(shine, "ButtonShine");
        var button = buttonObject.AddComponent<ActionButton>();
        button.AutoRelease = true;
        button.PressingAudioClip = Clip("ButtonPress");
        button.OpeningDoorAudioClip = Clip("ButtonOpeningDoor");
        button.ShinyButtonPart = shine;
        button.LoudVoiceOverMixerGroup = mixerGroup;
        var opener = buttonObject.AddComponent<ButtonDoorOpener>();
        // Matches the name Door gives the door object of "Door2", which is built just after at z
        // 14, locked and set to Back. Its returned SlidingDoor is not kept.
        opener.DoorName = "Door2";
        opener.Checkpoint = Checkpoint(12);
        Door("Door2", 14, true, SlidingDoor.DoorSide.Back);

        // The checkpoint and forest triggers are 40 m wide, the full width of the floor, so they
        // cannot be walked around.
        Trigger<InvisibleCheckpointTrigger>("InvisibleCheckpoint", new Vector3(0, 2, 17), new Vector3(40, 4, 1)).Checkpoint = Checkpoint(17);
        var lava = Trigger<Lava>("Lava", new Vector3(8, 0, 20), new Vector3(3, 0.6f, 3));
        Mesh(lava.gameObject, "Lava");
        Trigger<ForestTrigger>("ForestTrigger", new Vector3(0, 2, 22), new Vector3(40, 4, 1)).SoundEffect = Clip("ForestVoiceOver");

        // Both enemy spawns, Flyman and FlyingFly, carry the "Atrium" tag.
        Spawn("FlymanSpawn", new Vector3(0, 1, 30), SpawnPointType.Enemy, "Prefabs/Enemies/Flyman", "Atrium");
        Spawn("FlyingFlySpawn", new Vector3(4, 3, 30), SpawnPointType.Enemy, "Prefabs/Enemies/FlyingFly", "Atrium");
        var portal = Node("ExitPortal", new Vector3(0, 1.5f, 36));
        portal.tag = "ExitPortalUpstream";
        Box(portal, new Vector3(3, 3, 3), true);
        portal.AddComponent<ParticleSystem>();
        // The hum clip plays on a looping source.
        var hum = Source(portal, "PortalHum");
        hum.loop = true;
        portal.AddComponent<ExitPortalUpstream>().Sound = Clip("PortalUp");
        // Centred 13.5 m up over the portal with a height of 3, so the trigger spans y 12 to 15.
        Trigger<RisenTrigger>("RisenTrigger", new Vector3(0, 13.5f, 36), new Vector3(6, 3, 6)).ClapSound = Clip("Clap");

        BuildWorldScripts();
        // As in BuildLogo, added only when Setup received lowFps.
        if (lowFps)
            Node("LowFpsSimulator", Vector3.zero).AddComponent<LowFpsSimulator>();
    }

    /// <summary>
    /// One of each remaining scene script, along x -10.
    /// </summary>
    static void BuildWorldScripts()
    {
        Node("LaserMesh", new Vector3(-10, 0.5f, 0)).AddComponent<LaserMesh>().LaserMaterial = Material("Laser");
        var icicle = Node("Icicle", new Vector3(-10, 6, 4));
        icicle.AddComponent<LineRenderer>().material = Material("Ice");
        icicle.AddComponent<Icicle>();
        var charge = Node("ElectroCharge", new Vector3(-10, 0, 8));
        charge.AddComponent<LineRenderer>();
        var electroCharge = charge.AddComponent<ElectroCharge>();
        // From and To are 2 m apart, 0.5 m and 2.5 m up.
        electroCharge.From = Node("From", new Vector3(0, 0.5f, 0), charge).transform;
        electroCharge.To = Node("To", new Vector3(0, 2.5f, 0), charge).transform;
        // Three separate materials, one per Material call.
        electroCharge.Materials = new[] { Material("Charge1"), Material("Charge2"), Material("Charge3") };
        var blinkingLight = Node("BlinkingLight", new Vector3(-10, 3, 10));
        blinkingLight.AddComponent<Light>();
        blinkingLight.AddComponent<LightBlink>();
        var rocking = Node("RockingBeam", new Vector3(-10, 1, 12));
        Mesh(rocking, "Beam");
        rocking.AddComponent<RockingRotation>();
        var rotating = Node("RotatingSign", new Vector3(-10, 1, 14));
        Mesh(rotating, "Sign");
        rotating.AddComponent<RotateAroundCenter>().Speed = 30;
        // The planter is given the grass prefab and a radius of 3.
        var grass = Node("GrassPlane", new Vector3(-10, 0, 18)).AddComponent<ObjectPlaneInstantiator>();
        grass.Prefab = grassPrefab;
        grass.Radius = 3;
        var fly = Node("Fly", new Vector3(-10, 0, 22));
        Mesh(fly, "Fly");
        Animated(fly, "FlyWalk", "FlyIdle");
        fly.AddComponent<Fly>();

        var stand = Node("WandStand", new Vector3(-10, 0.5f, 25));
        // Turned -90 degrees about y, which turns the old wand's forward shoot point with it.
        stand.transform.rotation = Quaternion.Euler(0, -90, 0);
        Box(stand, new Vector3(0.5f, 1, 0.5f));
        Mesh(stand, "Stand");
        var oldWand = Node("OldWand", new Vector3(0, 0.6f, 0), stand);
        Mesh(oldWand, "Wand");
        Animated(oldWand, "Shoot");
        var wand = oldWand.AddComponent<Wand>();
        wand.Holder = stand;
        // This is the same prefab instance that MakePrefabs registered for the wand projectile.
        wand.ProjectilePrefab = wandProjectilePrefab;
        // The shot leaves from 0.6 m forward along OldWand's z axis.
        wand.ShootPoint = Node("ShootPoint", new Vector3(0, 0, 0.6f), oldWand).transform;

        var group = Node("Crates", new Vector3(-10, 0, 30)).AddComponent<qb_Group>();
        group.groupName = "Crates";
        // Two crates, Crate0 and Crate1, each with a qb_Object, are added to the group by
        // AddObject.
        for (var i = 0; i < 2; i++)
        {
            var crate = Node("Crate" + i, new Vector3(i, 0.5f, 0));
            Mesh(crate, "Crate");
            crate.AddComponent<qb_Object>();
            group.AddObject(crate);
        }
    }
}
