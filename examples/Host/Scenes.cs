// What the game's two Unity scenes hold, built in code: objects, their fields and prefabs, and the
// UI's buttons and hovers wired to the game's public methods. The numbers are the host's own.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Scenes
{
    /// <summary>
    /// Layers 8 to 10 are user layers. Register names them so that lookups by layer name resolve.
    /// </summary>
    public const int GroundLayer = 8, ForcePlayerLayer = 9, ForceLayer = 10;
    /// <summary>
    /// Each scene builder sets this to its own new canvas, and the UI helpers below parent widgets
    /// to it.
    /// </summary>
    static Transform canvas;

    public static void Register()
    {
        LayerMask.names[0] = "Default";
        LayerMask.names[2] = "Ignore Raycast";
        LayerMask.names[Host.UILayer] = "UI";
        LayerMask.names[GroundLayer] = "Ground";
        LayerMask.names[ForcePlayerLayer] = "ForcePlayer";
        LayerMask.names[ForceLayer] = "ForceLayer";
        // The MovieScene builder has index 0 and is the one the Host constructor loads by default.
        // The builder delegates run when their scene loads.
        SceneManager.Register("MovieScene", 0, MovieScene);
        SceneManager.Register("MainEport", 1, MainEport);
    }

    static void MovieScene()
    {
        // The MainCamera tag is what Camera.main looks for.
        Obj("Main Camera", null, new Vector3(0, 0, -10), "MainCamera").AddComponent<Camera>();
        GameObject intro = Obj("Intro");
        VideoPlayer video = intro.AddComponent<VideoPlayer>();
        // The clip is 3 seconds long, and MoviePlayer is given this player.
        video.length = 3;
        intro.AddComponent<MoviePlayer>().videoPlayer = video;
        MainMenu menu = Obj("MainMenu").AddComponent<MainMenu>();
        canvas = Obj("Canvas", null, default, null, Host.UILayer).transform;
        Button("Play", canvas).onClick.AddListener(menu.PlayGame);
        Button("Quit", canvas).onClick.AddListener(menu.QuitGame);
    }

    static void MainEport()
    {
        // The planet sits at the origin with radius 20 on the Ground layer. Its attractor is
        // shared by the player and its movement.
        GameObject planet = Obj("Planet", null, Vector3.zero, "Planet", GroundLayer);
        planet.AddComponent<SphereCollider>().radius = 20;
        FauxGravityAttractor attractor = planet.AddComponent<FauxGravityAttractor>();

        GameObject cameraObject = Obj("Main Camera", null, new Vector3(0, 0, -100), "MainCamera");
        Camera cam = cameraObject.AddComponent<Camera>();
        CameraMovement cameraMovement = cameraObject.AddComponent<CameraMovement>();
        // These fields are private, so they are set by reflection. A name with no matching field
        // makes GetField return null, and SetValue then throws NullReferenceException.
        SetPrivate(cameraMovement, "cam", cam);
        SetPrivate(cameraMovement, "target", planet.transform);
        // A distance of 100 matches the camera's start at z = -100 from the planet at the origin.
        SetPrivate(cameraMovement, "distanceToTarget", 100f);

        Obj("Moon", null, new Vector3(45, 20, 10)).AddComponent<MoonMovement>().TurnSpeed = 10;
        // Spawnpoint is at distance 60 from the centre, 40 units above the surface of radius 20.
        GameObject spawnpoint = Obj("Spawnpoint", null, new Vector3(0, 0, -60));
        spawnpoint.AddComponent<Spawnpoint>().TurnSpeed = 2;

        Transform route = Obj("Waypoints").transform;
        // Child order is route order. The first point, (-35, 8, -25), is where a bomber starts.
        foreach (Vector3 p in new[] { new Vector3(-35, 8, -25), new Vector3(0, 8, -32), new Vector3(35, 8, -25), new Vector3(0, 40, 0) })
            Obj("Waypoint", route, p);
        route.gameObject.AddComponent<Waypoints>();

        canvas = Obj("Canvas", null, default, null, Host.UILayer).transform;
        GameObject gameMaster = Obj("GameMaster");
        // All the managers share the GameMaster object, so GetComponent calls on it can reach any
        // of them.
        GroundPlacementController economy = gameMaster.AddComponent<GroundPlacementController>();
        GameLogic gameLogic = gameMaster.AddComponent<GameLogic>();
        SelectionManager selection = gameMaster.AddComponent<SelectionManager>();
        WaveSpawner spawner = gameMaster.AddComponent<WaveSpawner>();
        BuildingSelect buildingSelect = gameMaster.AddComponent<BuildingSelect>();
        BuildingSpawn buildingSpawn = gameMaster.AddComponent<BuildingSpawn>();
        PauseMenu pauseMenu = gameMaster.AddComponent<PauseMenu>();

        GameObject player = Obj("Player", null, new Vector3(0, 0, -20), "Player");
        // The player at (0, 0, -20) is at distance 20, on the surface. Turning up towards -z makes
        // its up the outward normal there.
        player.transform.rotation = Quaternion.FromToRotation(Vector3.up, new Vector3(0, 0, -1));
        SphereCollider body = player.AddComponent<SphereCollider>();
        // A radius-1 sphere raised by 1 spans from the feet, 0, to 2 along the player's up.
        body.center = new Vector3(0, 1, 0);
        body.radius = 1;
        player.AddComponent<Animator>();
        player.AddComponent<FauxGravityBody>().attractor = attractor;
        player.AddComponent<PlayerController>();
        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        movement.selection = selection;
        movement.attractor = attractor;
        // The field is its own top-level object at the player's start position, not a child. It is
        // linked to the player through the player field and connectedToPlayer.
        GameObject playerField = Obj("PlayerForceField", null, player.transform.position, null, ForcePlayerLayer);
        playerField.AddComponent<SphereCollider>().radius = 4;
        ForceField field = playerField.AddComponent<ForceField>();
        field.connectedToPlayer = true;
        field.player = movement;
        field.odds = 50;

        // The game starts with 20 energy and 20 metal, and each grows by 1 per second.
        economy.Energy = 20;
        economy.Metal = 20;
        economy.EnergyGainPerSecond = 1;
        economy.MetalGainPerSecond = 1;
        economy.EnergyText = Text("Energy", canvas);
        economy.MetalText = Text("Metal", canvas);
        string[] buildings = { "Solar", "Mine", "Turret", "Shield", "Laser" };
        // The prefab, blueprint and redprint arrays follow the order of buildings, as do the show,
        // hide and tip arrays below. Button i calls SpawnBuilding(i), so every array must keep
        // this order.
        economy.placeableObjectPrefabs = new[] { Solar(), Mine(), Turret(), Shield(), Laser() };
        // Preview names are built from the building names, for example "SolarBlueprint" and
        // "SolarRedprint".
        economy.placeableObjectBlueprints = Array.ConvertAll(buildings, b => Preview(b + "Blueprint"));
        economy.placeableObjectRedprints = Array.ConvertAll(buildings, b => Preview(b + "Redprint"));

        gameLogic.healthText = Text("PlanetHealth", canvas);
        // The game-over panel starts inactive.
        gameLogic.gameOver = Obj("GameOver", canvas, default, null, Host.UILayer, false);
        Text("GameOverText", gameLogic.gameOver.transform, "Game Over");

        selection.buildingselect = buildingSelect;

        // There are four waves. Enemy sets speed 8 by default and each lambda overrides it, so
        // LightEnemy moves at 12 and HeavyEnemy at 5. HeavyEnemy's wave is 2 enemies at 0.5 per
        // second.
        spawner.waves = new[]
        {
            new Wave { enemy = Enemy("NormalEnemy", e => { e.isNormal = true; }), count = 3, rate = 1 },
            new Wave { enemy = Enemy("LightEnemy", e => { e.isLight = true; e.startSpeed = 12; e.startHealth = 50; }), count = 3, rate = 2 },
            new Wave { enemy = Enemy("HeavyEnemy", e => { e.isHeavy = true; e.startSpeed = 5; e.startHealth = 250; }), count = 2, rate = 0.5f },
            new Wave { enemy = Enemy("BomberEnemy", e => { e.isBomber = true; e.startHealth = 300; e.fireRate = 1; }), count = 2, rate = 0.5f },
        };
        // This is 4, one per entry of waves.
        spawner.amountWaves = spawner.waves.Length;
        spawner.spawnPoint = spawnpoint.transform;
        spawner.timeBetweenWaves = 5;
        spawner.waveText = Text("Wave", canvas);

        buildingSelect.selectionManager = selection;
        // The side panels are created active, unlike the panels built inside prefabs.
        buildingSelect.ExtraScreenUI_turret = Obj("TurretSidePanel", canvas, default, null, Host.UILayer);
        buildingSelect.rangeText = Text("Range", buildingSelect.ExtraScreenUI_turret.transform);
        buildingSelect.rateText = Text("FireRate", buildingSelect.ExtraScreenUI_turret.transform);
        buildingSelect.healthBar = Image("TurretHealth", buildingSelect.ExtraScreenUI_turret.transform);
        buildingSelect.ExtraScreenUI_resource = Obj("ResourceSidePanel", canvas, default, null, Host.UILayer);
        buildingSelect.gainText = Text("Gain", buildingSelect.ExtraScreenUI_resource.transform);
        buildingSelect.ExtraScreenUI_player = Obj("PlayerSidePanel", canvas, default, null, Host.UILayer);
        Text("PlayerText", buildingSelect.ExtraScreenUI_player.transform, "Astronaut: right click the planet to walk there");
        movement.localUI = buildingSelect.ExtraScreenUI_player;
        // Index i here belongs to buildings[i], so hovering the Mine button calls ShowMine and
        // leaving it calls HideMine.
        UnityAction[] show = { buildingSelect.ShowSolar, buildingSelect.ShowMine, buildingSelect.ShowTurret, buildingSelect.ShowShield, buildingSelect.ShowLaser };
        UnityAction[] hide = { buildingSelect.HideSolar, buildingSelect.HideMine, buildingSelect.HideTurret, buildingSelect.HideShield, buildingSelect.HideLaser };
        string[] tips = { "Solar: +2 Energy p/s", "Mine: +2 Metal p/s", "Turret: shoots bullets", "Shield: stops bombs", "Laser: burns one enemy" };
        GameObject[] tipObjects = new GameObject[buildings.Length];
        for (int i = 0; i < buildings.Length; i++)
        {
            Button button = Button(buildings[i], canvas);
            // The int argument is stored with the listener, as an inspector-set argument would be,
            // so each button passes its own index.
            button.onClick.AddPersistentListener<int>(buildingSpawn.SpawnBuilding, i);
            button.gameObject.AddComponent<Tooltip>();
            Hover hover = button.gameObject.AddComponent<Hover>();
            hover.enter = show[i];
            hover.exit = hide[i];
            tipObjects[i] = Text(buildings[i] + "Tip", canvas, tips[i]).gameObject;
        }
        buildingSelect.SolarTip = tipObjects[0];
        buildingSelect.MineTip = tipObjects[1];
        buildingSelect.TurretTip = tipObjects[2];
        buildingSelect.ShieldTip = tipObjects[3];
        buildingSelect.LaserTip = tipObjects[4];

        buildingSpawn.GroundPlacementController = economy;

        // The pause panel is created active, and its four buttons are children of it.
        pauseMenu.pauseMenuUI = Obj("PauseMenuPanel", canvas, default, null, Host.UILayer);
        Button("Resume", pauseMenu.pauseMenuUI.transform).onClick.AddListener(pauseMenu.Resume);
        Button("Restart", pauseMenu.pauseMenuUI.transform).onClick.AddListener(pauseMenu.Restart);
        Button("Menu", pauseMenu.pauseMenuUI.transform).onClick.AddListener(pauseMenu.MainMenu);
        Button("Quit", pauseMenu.pauseMenuUI.transform).onClick.AddListener(pauseMenu.QuitGame);
        Button("Music", canvas).onClick.AddListener(cameraMovement.PlaySoundtrack);
    }

    /// <summary>
    /// Solar costs 0 energy and 5 metal and yields 2 energy per second. With reaches the
    /// BuildingScript that Building added.
    /// </summary>
    static GameObject Solar() => Building("Solar", "ResourceGain", 0, 5).With<BuildingScript>(b => b.EnergyGainPerSecond = 2);

    /// <summary>
    /// Mine costs 5 energy and 0 metal and yields 2 metal per second.
    /// </summary>
    static GameObject Mine() => Building("Mine", "ResourceGain", 5, 0).With<BuildingScript>(b => b.MetalGainPerSecond = 2);

    static GameObject Turret()
    {
        GameObject turret = Building("Turret", "Turret", 5, 5);
        Tower tower = Tower(turret, "TurretPanel", "damage", "range", "rateOfFire", "sniper", "missles", "minigun");
        // The sniper, missile launcher and minigun are separate prefabs with their own Tower and
        // panel, each taking Tower's defaults. With no upgrade names their panels get no buttons,
        // and only the values set after each call differ: the sniper has range 60 and 0.5 shots
        // per second.
        Tower sniper = Tower(Prefab("Sniper", "Turret"), "SniperPanel");
        sniper.range = 60;
        sniper.fireRate = 0.5f;
        Tower missleLauncer = Tower(Prefab("MissleLauncer", "Turret"), "MissleLauncerPanel");
        // The missile launcher fires the upgraded bullet, with explosion radius 8, from the start.
        missleLauncer.bullet = missleLauncer.bulletUpgraded;
        Tower minigun = Tower(Prefab("Minigun", "Turret"), "MinigunPanel");
        minigun.fireRate = 5;
        // The base turret keeps these three prefabs as references.
        tower.Sniper = sniper.gameObject;
        tower.MissleLauncer = missleLauncer.gameObject;
        tower.Minigun = minigun.gameObject;
        return turret;
    }

    static GameObject Shield()
    {
        // Shield is tagged Turret and costs 5 energy and 10 metal. Its Tower is added directly, so
        // it gets no bullets, parts or upgrade buttons.
        GameObject shield = Building("Shield", "Turret", 5, 10);
        Tower tower = shield.AddComponent<Tower>();
        tower.IAmAShield = true;
        tower.localUI = Obj("ShieldPanel", shield.transform, default, null, Host.UILayer, false);
        Text("ShieldText", tower.localUI.transform, "Shield: stops bombs");
        // The dome is a child on ForceLayer, with radius 6 and odds 30.
        GameObject dome = Obj("ShieldField", shield.transform, default, null, ForceLayer);
        dome.AddComponent<SphereCollider>().radius = 6;
        dome.AddComponent<ForceField>().odds = 30;
        return shield;
    }

    static GameObject Laser()
    {
        GameObject laser = Building("Laser", "Turret", 10, 10);
        // Its first upgrade name is "range", not "damage", so Tower wires its buttons to
        // UpgradeLaser.
        Tower tower = Tower(laser, "LaserPanel", "range", "emp", "damage", "slow", "branch", "overCharge");
        tower.IAmALaserBeamer = true;
        tower.range = 25;
        tower.baseDamage = 30;
        tower.lineRenderer = laser.AddComponent<LineRenderer>();
        // The beam starts off, so show lists it only once something enables it.
        tower.lineRenderer.enabled = false;
        tower.impactEffect = Obj("LaserImpact", laser.transform).AddComponent<ParticleSystem>();
        return laser;
    }

    static GameObject Building(string name, string tag, int energy, int metal)
    {
        GameObject building = Prefab(name, tag);
        BuildingScript script = building.AddComponent<BuildingScript>();
        script.EnergyCost = energy;
        script.MetalCost = metal;
        return building;
    }

    static GameObject Prefab(string name, string tag)
    {
        // Every helper builds on GameObject.Prefab objects, which Engine.Clone later copies into
        // the scene.
        GameObject prefab = GameObject.Prefab(name);
        prefab.tag = tag;
        BoxCollider box = prefab.AddComponent<BoxCollider>();
        // A 2×2×2 box centred at height 1 spans from 0 to 2 above the object's origin.
        box.size = new Vector3(2, 2, 2);
        box.center = new Vector3(0, 1, 0);
        return prefab;
    }

    /// <summary>The blueprint or redprint that follows the pointer: a trigger on the Ignore Raycast layer.</summary>
    static GameObject Preview(string name)
    {
        GameObject preview = Prefab(name, "Untagged");
        // Layer 2 is the one Register names "Ignore Raycast".
        preview.layer = 2;
        preview.GetComponent<BoxCollider>().isTrigger = true;
        preview.AddComponent<CollisionDetection>();
        return preview;
    }

    /// <summary>A bullet turret or laser with its parts and its panel; the buttons call upgrade 1 to 6.</summary>
    static Tower Tower(GameObject turret, string panelName, params string[] upgrades)
    {
        Tower tower = turret.AddComponent<Tower>();
        // Range 30 and upgrade baselines of 2 energy and 2 metal are the defaults. Callers such as
        // Turret and Laser override them after this returns.
        tower.range = 30;
        tower.TowerUpgradeBaselineEnergy = 2;
        tower.TowerUpgradeBaselineMetal = 2;
        tower.explodeEffect = Effect("TurretExplosion");
        // Each tower gets fresh bullet prefabs: plain ones with no explosion, upgraded ones with
        // radius 8.
        tower.bullet = Bullet("Bullet", 0);
        tower.bulletUpgraded = Bullet("BulletUpgraded", 8);
        tower.rotatingPart = Obj("RotatingPart", turret.transform, new Vector3(0, 1.5f, 0)).transform;
        tower.firePoint = Obj("FirePoint", tower.rotatingPart, new Vector3(0, 1.5f, 1)).transform;
        tower.localUI = Obj(panelName, turret.transform, default, null, Host.UILayer, false);
        turretUI ui = tower.localUI.AddComponent<turretUI>();
        ui.localUI = tower.localUI;
        ui.rangeText = Text(panelName + "Range", tower.localUI.transform);
        ui.rateText = Text(panelName + "FireRate", tower.localUI.transform);
        ui.healthBar = Image(panelName + "Health", tower.localUI.transform);
        for (int i = 0; i < upgrades.Length; i++)
        {
            Button button = Button(upgrades[i], tower.localUI.transform);
            // Only the first upgrade button starts interactable.
            button.interactable = i == 0;
            // A first upgrade named "damage" marks a bullet turret. Button i passes i + 1, so six
            // names give upgrades 1 to 6.
            if (upgrades[0] == "damage") button.onClick.AddPersistentListener<int>(ui.UpgradeTurret, i + 1);
            else button.onClick.AddPersistentListener<int>(ui.UpgradeLaser, i + 1);
            // Each upgrade name must match a public field of turretUI, such as "missles".
            // Otherwise GetField returns null and this line throws NullReferenceException.
            typeof(turretUI).GetField(upgrades[i]).SetValue(ui, button);
        }
        return tower;
    }

    static GameObject Bullet(string name, float explosionRadius)
    {
        GameObject bullet = GameObject.Prefab(name);
        bullet.AddComponent<SphereCollider>().radius = 0.2f;
        Bullet script = bullet.AddComponent<Bullet>();
        // Every bullet and bomb built here does 50 damage.
        script.damage = 50;
        script.explosionRadius = explosionRadius;
        script.impactEffect = Effect("ImpactEffect");
        return bullet;
    }

    static GameObject Enemy(string name, Action<Enemy> kind)
    {
        GameObject enemy = GameObject.Prefab(name);
        enemy.tag = "Enemy";
        enemy.AddComponent<SphereCollider>().radius = 1.5f;
        Enemy script = enemy.AddComponent<Enemy>();
        // These defaults come before kind runs, so a wave's lambda can override speed or health.
        script.startSpeed = 8;
        script.MetalOnDeath = 5;
        script.explodeEffect = Effect("EnemyExplosion");
        script.localUI = Obj(name + "Info", enemy.transform, default, null, Host.UILayer, false);
        Text(name + "Name", script.localUI.transform, name);
        script.healthBar = Image(name + "Health", script.localUI.transform);
        script.localUI.AddComponent<EnemyUI>().healthBar = script.healthBar;
        script.turnPart = Obj("TurnPart", enemy.transform).transform;
        // The bomb bay sits 1.5 below the turn part.
        script.firePoint = Obj("BombBay", script.turnPart, new Vector3(0, -1.5f, 0)).transform;
        script.bomb = Bullet("Bomb", 0);
        // A bomb is a Bullet prefab tagged "Bomb" with speed 20.
        script.bomb.tag = "Bomb";
        script.bomb.GetComponent<Bullet>().speed = 20;
        kind(script);
        return enemy;
    }

    static GameObject Effect(string name) => GameObject.Prefab(name);

    /// <summary>A new object under parent, made inactive before any component is added when active is false.</summary>
    static GameObject Obj(string name, Transform parent = null, Vector3 position = default, string tag = null, int layer = 0, bool active = true)
    {
        GameObject g = new GameObject(name);
        // The parent is set before localPosition, so position is relative to it; with no parent it
        // is a world position.
        g.transform.parent = parent;
        g.transform.localPosition = position;
        if (tag != null) g.tag = tag;
        g.layer = layer;
        g.SetActive(active);
        return g;
    }

    static Text Text(string name, Transform parent, string text = "")
    {
        Text t = Obj(name, parent, default, null, Host.UILayer).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Image(string name, Transform parent) => Obj(name, parent, default, null, Host.UILayer).AddComponent<Image>();

    static Button Button(string name, Transform parent) => Obj(name, parent, default, null, Host.UILayer).AddComponent<Button>();

    /// <summary>
    /// If g has no T, GetComponent gives null and set receives null.
    /// </summary>
    static GameObject With<T>(this GameObject g, Action<T> set)
    {
        set(g.GetComponent<T>());
        return g;
    }

    static void SetPrivate(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}

/// <summary>The scene's hover wiring on a build button, as an event trigger would hold it.</summary>
public class Hover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Both delegates must be set: the handlers call them without a null check.
    /// </summary>
    public UnityAction enter, exit;

    public void OnPointerEnter(PointerEventData eventData) => enter();
    public void OnPointerExit(PointerEventData eventData) => exit();
}
