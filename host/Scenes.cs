// The host's stand-in for the engine's three scenes: builds in code the objects, components,
// layers and references that the scripts' public fields name. Art is a blank placeholder (a named
// sprite, material, sound or clip).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Layer numbers handed to Obj; anything built without one stays on layer 0. Template puts
    /// ground and road on 11 and walls on 10, the hero gets 12, and each monster's HitBox gets 9.
    /// </summary>
    public const int GroundLayer = 11, WallLayer = 10, HeroLayer = 12, MonsterLayer = 9;
    // an asset: the menu and the level share it, so the role picked in the menu shows in the level
    static readonly Material roleMat = new Material("RoleMat");

    /// <summary>
    /// Scene 0 is a single object carrying Logo, and scene 1 is the menu. Any other number,
    /// including a negative one or one above 2, builds the level.
    /// </summary>
    public static void Build(int scene)
    {
        if (scene == 0) Add<Logo>("Logo");
        else if (scene == 1) Menu();
        else Level();
    }

    // ---------- helpers
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true, int layer = 0)
    {
        // The layer goes in at creation, so Add, which passes no layer, always leaves layer 0.
        // Callers that need a layer call Obj and add components themselves, as the hero does.
        var g = new GameObject(name) { layer = layer };
        // The parent is set before the position, so x, y and z count from the parent. With a null
        // parent they are world coordinates.
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        // Deactivating last means an inactive object is still fully placed and named when scripts
        // later switch it on.
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Each component gets its own fresh object named after the field it fills, for example
    /// Add&lt;Text&gt;("Score", ui, 100, 680) under the canvas. z can be set here, but the layer
    /// cannot.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true) where T : Component =>
        Obj(name, parent, x, y, z, active).AddComponent<T>();

    /// <summary>
    /// The array keeps the order of the names, so index 0 is the first name given; the scripts
    /// index these arrays by position.
    /// </summary>
    static Sprite[] Sprites(params string[] names) => names.Select(n => new Sprite(n)).ToArray();

    /// <summary>
    /// Each sound is its own child object. The length defaults to 1 second; background music and
    /// the plane's flight sound pass 600.
    /// </summary>
    static AudioSource Sound(string name, Transform parent, float length = 1)
    {
        var a = Add<AudioSource>(name, parent);
        a.length = length;
        return a;
    }

    /// <summary>
    /// Every clip named here gets the same length in seconds. Clips returns the Animation so it can
    /// be stored in a field.
    /// </summary>
    static Animation Clips(GameObject g, float length, params string[] clips)
    {
        var a = g.AddComponent<Animation>();
        foreach (string c in clips) a.AddClip(c, length);
        return a;
    }

    /// <summary>
    /// z is always 0. With no sprite name the image has no sprite, and Host.Show skips images
    /// without a sprite, so such images stay off the printed screen until a script gives them one.
    /// </summary>
    static Image Img(string name, Transform parent, float x = 0, float y = 0, string sprite = null, bool active = true)
    {
        var i = Add<Image>(name, parent, x, y, 0, active);
        if (sprite != null) i.sprite = new Sprite(sprite);
        return i;
    }

    /// <summary>
    /// The text starts empty unless given. Host.Show still prints enabled empty texts, as "text
    /// name: ".
    /// </summary>
    static Text Txt(string name, Transform parent, string text = "", float x = 0, float y = 0)
    {
        var t = Add<Text>(name, parent, x, y);
        t.text = text;
        return t;
    }

    /// <summary>
    /// make runs for 0 to count-1 in that order, so names built as i + 1 run from 1. Many(5, …)
    /// makes Gun1 to Gun5.
    /// </summary>
    static T[] Many<T>(int count, System.Func<int, T> make) => Enumerable.Range(0, count).Select(make).ToArray();

    /// <summary>
    /// Center and size are in the object's own space. A center of y 0.5 with size 1 puts the bottom
    /// face at the object's origin, and y -0.5 puts the top face there.
    /// </summary>
    static BoxCollider Box(GameObject g, Vector3 center, Vector3 size)
    {
        var b = g.AddComponent<BoxCollider>();
        b.center = center;
        b.size = size;
        return b;
    }

    // ---------- scene 1: the menu
    static void Menu()
    {
        // Every menu panel, button and sound below hangs under this root.
        var ui = Obj("Canvas").transform;
        var m = Add<MenuUI>("MenuUI");
        var role = Obj("Role");
        // The menu's role object carries three clips, each one second long.
        m.role_ani = Clips(role, 1, "look", "turn_1", "turn_2");
        m.RoleMat = roleMat;
        // Gun1 to Gun5 are children of the role object, so they move with it.
        m.Gun = Many(5, i => Obj("Gun" + (i + 1), role.transform));
        m.gun_lock = Obj("GunLock", ui, active: false);
        m.btnAudio = Sound("btnAudio", ui);
        m.remindAudio = Sound("remindAudio", ui);
        m.errAudio = Sound("errAudio", ui);
        m.getAudio = Sound("getAudio", ui);
        m.BackMusic = Sound("BackMusic", ui, 600);

        // All three panels start inactive, and each carries its own 0.5 s ShowPanel clip.
        m.LevelPanel = Obj("LevelPanel", ui, active: false);
        Clips(m.LevelPanel, 0.5f, "ShowPanel");
        m.LevelBtnObj = Obj("LevelButtons", m.LevelPanel.transform).transform;
        // There are eight level buttons in one row, at x = 200 + 120i (200 up to 1040). Each
        // button's LevelNumN text is a child of its image.
        for (int i = 0; i < 8; i++) Txt("LevelNum" + (i + 1), Img("LevelBtn" + (i + 1), m.LevelBtnObj, 200 + 120 * i, 400).transform);
        // In order: open, one to three stars, locked, at indices 0 to 4.
        m.LevelStatePict = Sprites("LevelOpen", "Star1", "Star2", "Star3", "LevelLocked");
        m.PageNumObj = Obj("PageMarks", m.LevelPanel.transform).transform;
        // There are ten page marks with no sprite yet, at x 500 to 770 in steps of 30.
        for (int i = 0; i < 10; i++) Img("Page" + (i + 1), m.PageNumObj, 500 + 30 * i, 200);
        m.PageNum_Off = new Sprite("PageOff");
        m.PageNum_On = new Sprite("PageOn");

        m.StorePanel = Obj("StorePanel", ui, active: false);
        Clips(m.StorePanel, 0.5f, "ShowPanel");

        m.UpPanel = Obj("UpPanel", ui, active: false);
        Clips(m.UpPanel, 0.5f, "ShowPanel");
        var up = m.UpPanel.transform;
        m.GunPict = Sprites("GunPict1", "GunPict2", "GunPict3", "GunPict4", "GunPict5");
        // Four points in a row, at x 500, 540, 580 and 620, all showing the UpPoint sprite.
        m.Up_points = Many(4, i => Img("UpPoint" + (i + 1), up, 500 + 40 * i, 300, "UpPoint"));
        m.GunImg = Img("GunImg", up, 640, 400);
        // This sits at the same place as GunImg (640, 400).
        m.Up_Lock = Img("UpLock", up, 640, 400, "Lock");
        m.CostText = Txt("CostText", up);
        // Coin and LockAni are plain children of the upgrade panel, each existing only to carry
        // one animation.
        m.Coin_Ain = Clips(Obj("Coin", up), 1, "CoinNotEnough");
        m.Lock_Ani = Clips(Obj("LockAni", up), 1, "GunLocket");

        m.FuzzyBackImg = Img("FuzzyBack", ui, active: false);
        // There are four sprites, at indices 0 to 3.
        m.AlertSprite = Sprites("AlertGun2", "AlertGun3", "AlertGun4", "AlertGun5");
        m.Alert = Img("Alert", ui, active: false);
        m.AlertAni = Clips(m.Alert.gameObject, 1, "ShowAlert");
    }

    // ---------- scene 2: a level
    static readonly string[][] templates =
    {
        new[] { "GroundA" }, new[] { "HouseA" }, new[] { "RoadA" }, new[] { "TrafficA" }, new[] { "CarA" },
        new[] { "TreeA", "BushA" }, new[] { "CrateA" }, new[] { "WallA" }, new[] { "BornA" }, new[] { "BoxPosA" }, new[] { "PathPosA" },
    };

    /// <summary>A scenery template with its collider: ground and road are layer 11, walls layer 10.</summary>
    public static GameObject Template(string name, Transform parent)
    {
        // Worked through: "RoadA" gets layer 11, "WallA" layer 10, and "HouseA" layer 0.
        int layer = name == "GroundA" || name == "RoadA" ? GroundLayer : name == "WallA" ? WallLayer : 0;
        // Templates start inactive at z -100, out of the way.
        var g = Obj(name, parent, 0, 0, -100, false, layer);
        // Ground and road have their collider's top face at y 0, so things stand on them. Solid
        // scenery has its bottom face at y 0. Born and the two PosA markers get no collider at
        // all.
        if (name == "GroundA" || name == "RoadA") Box(g, new Vector3(0, -0.5f, 0), Vector3.one);
        else if (!name.EndsWith("PosA") && name != "BornA") Box(g, new Vector3(0, 0.5f, 0), Vector3.one);
        return g;
    }

    static void Level()
    {
        // The level's separate canvas root.
        var ui = Obj("Canvas").transform;
        var gc = Add<GameControl>("GameControl");
        var gameUI = Add<GameUI>("GameUI");
        var map = Add<SaveReadFile>("Map");
        var data = Add<GameData>("GameData");

        // the hero
        var hero = Obj("Hero", layer: HeroLayer);
        // The hero's collider runs from y 0 to 1.8 with a half-unit footprint, so the hero's
        // origin is at its feet.
        Box(hero, new Vector3(0, 0.9f, 0), new Vector3(0.5f, 1.8f, 0.5f));
        // The Rigidbody sits on the same object as the collider, on layer 12.
        hero.AddComponent<Rigidbody>();
        var role = hero.AddComponent<Player>();
        // Nine clips, each one second long, on the hero itself.
        role.role_ani = Clips(hero, 1, "stay", "walk", "attack", "stayAttack", "look", "turn_1", "turn_2", "jump", "die");
        role.RoleMat = roleMat;
        role.gameUI = gameUI;
        role.WalkSpeed = 0.05f;
        // 100 here matches the HP slider's value and maximum set further down.
        role.HP = 100;
        // The muzzle is at chest height (0.9), 0.5 in front of the hero and slightly to its right.
        role.gunPoint = Add<ParticleSystem>("GunPoint", hero.transform, 0.15f, 0.9f, 0.5f).transform;
        // Five gun sounds of 0.5 s each, indexed 0 to 4 like the menu's guns.
        role.Gun = Many(5, i => Sound("Gun" + (i + 1), hero.transform, 0.5f).gameObject);
        role.NoBulletAudio = Sound("NoBulletAudio", hero.transform);
        role.AddBulletAudio = Sound("AddBulletAudio", hero.transform);
        role.addEffect = Add<ParticleSystem>("AddHPEffect", hero.transform);
        // The arrow floats 2 units above the hero and starts hidden.
        role.Arrow = Obj("Arrow", hero.transform, 0, 2, 0, false).transform;
        // The five tracers are built with no parent, so they sit at the scene root and do not move
        // with the hero.
        role.fireLine = Many(5, i => Add<LineRenderer>("Tracer" + (i + 1)));
        role.HitEffObj = Obj("HitEffects").transform;
        // Four hit effects start inactive under one holder.
        for (int i = 0; i < 4; i++) Add<ParticleSystem>("HitEffect" + (i + 1), role.HitEffObj, active: false);
        role.DieAudios = Obj("DieAudios").transform;
        // Three die sounds sit under a holder that the hero's script is handed.
        for (int i = 0; i < 3; i++) Sound("MonsterDie" + (i + 1), role.DieAudios);
        role.SuperEffect = Add<ParticleSystem>("SuperEffect");
        role.CrazyEffect = Add<ParticleSystem>("CrazyEffect");

        // cameras: the intro path, then the main camera that follows the hero
        var cam = Obj("Main Camera", null, 0, 2.5f, -4);
        // The tag is set so that code can look this camera up by the MainCamera tag.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        // The camera starts at (0, 2.5, -4), with the same height and distance as set here,
        // measured from the hero at the origin.
        var follow = cam.AddComponent<SmoothFollow>();
        follow.target = hero.transform;
        follow.distance = 4;
        follow.height = 2.5f;
        role.CamFollow = follow;
        var path = Add<BezierPath>("PathCamera");
        // PathCamera has its own Camera, so the level holds two cameras from the start.
        path.gameObject.AddComponent<Camera>();
        path.Role = role;
        path.gameUI = gameUI;
        path.smoothCam = follow;

        // the screen
        role.HP_Area = Obj("HPArea", ui);
        // The HP slider sits under HPArea, so hiding the area hides the slider too.
        role.HP_Slider = Add<Slider>("HP", role.HP_Area.transform, 200, 680);
        role.HP_Slider.maxValue = role.HP_Slider.value = 100;
        role.BulletText = Txt("Bullets", ui, "", 1100, 300);
        role.JumpBtn = Add<Button>("Jump", ui, 1000, 100);
        // The index order (rocket, turret, plane, HP box) fixes which button is which; Teach takes
        // buttons 0 to 2 below.
        string[] props = { "Rocket", "Justin", "Plane", "HPBox" };
        // The buttons form a column at x 1230, at y 360, 420, 480 and 540. Each count text is a
        // child of its button.
        role.HelpBtns = Many(4, i => Add<Button>(props[i] + "Btn", ui, 1230, 360 + 60 * i));
        role.helpBtnText = Many(4, i => Txt(props[i] + "Count", role.HelpBtns[i].transform));
        gameUI.role = role;
        // Each stick is a pair of images, a base and a centre, at the same spot: (150, 150) on the
        // left and (1130, 150) on the right.
        gameUI.Rocker_L = Img("RockerL", ui, 150, 150, "Rocker");
        gameUI.Rocker_L_Center = Img("RockerLCenter", ui, 150, 150, "RockerCenter");
        gameUI.Rocker_R = Img("RockerR", ui, 1130, 150, "Rocker");
        gameUI.Rocker_R_Center = Img("RockerRCenter", ui, 1130, 150, "RockerCenter");
        gameUI.panel_1 = Img("TopPanel", ui, 640, 690);
        gameUI.panel_2 = Img("PropPanel", ui, 1230, 450);
        // Each name plus "_audio" must be a public field of GameUI. For "getHP", for example, the
        // field is getHP_audio. A missing field makes GetField return null, and SetValue on it
        // throws.
        foreach (string s in new[] { "btn", "error", "lock", "getHP", "getBox", "getBullet", "setJustin" })
            typeof(GameUI).GetField(s + "_audio").SetValue(gameUI, Sound(s + "_audio", ui));
        gameUI.Super_Coin_Eff_1 = Add<ParticleSystem>("SuperCoin1");
        gameUI.Super_Coin_Eff_2 = Add<ParticleSystem>("SuperCoin2");
        gameUI.PausePanel = Obj("PausePanel", ui, active: false);
        Clips(gameUI.PausePanel, 0.5f, "ShowPanel");
        gameUI.MonFinishPanel = Obj("MonFinishPanel", ui, active: false);
        gameUI.FuzzyBackImg = Img("FuzzyBack", ui, active: false);
        gameUI.BackMusic = Sound("BackMusic", ui, 600);
        gameUI.Music_Btn = Img("MusicBtn", ui, 1230, 680);
        gameUI.MusicPict = Sprites("MusicOn", "MusicOff");
        gameUI.GunPict = Sprites("GunPict1", "GunPict2", "GunPict3", "GunPict4", "GunPict5");
        // Five sprites, with the coin last at index 4.
        gameUI.PropPict = Sprites("RocketProp", "JustinProp", "PlaneProp", "HPProp", "Coin");
        var exGun = Img("ExGun", ui, 640, 360, active: false);
        gameUI.ExGunImg = exGun;
        gameUI.ExGunAni = exGun.gameObject.AddComponent<Animation>();
        // The names after the length go to AddClip as given; the AniEvent added to the same object
        // holds the hero.
        gameUI.ExGunAni.AddClip("ExGunAni", 1, "ExGunComplete", "AniComplete");
        exGun.gameObject.AddComponent<AniEvent>().Role = role;
        gameUI.LockGun = Obj("LockGun", ui, active: false);
        gameUI.GetPropImg = Img("GetProp", ui, 640, 500, active: false);
        gameUI.GetPropCount = Txt("GetPropCount", gameUI.GetPropImg.transform);
        gameUI.GetPropAni = gameUI.GetPropImg.gameObject.AddComponent<Animation>();
        gameUI.GetPropAni.AddClip("GetPropAni", 1, "GetPropComplete");
        // This is the same pattern as the extra-gun image: one clip, and an AniEvent that knows
        // the hero.
        gameUI.GetPropImg.gameObject.AddComponent<AniEvent>().Role = role;
        gameUI.LeftText = Txt("Left", ui);
        gameUI.HillMat = new Material("Hill");
        gameUI.SkyMat = new Material("Sky");
        gameUI.ReturnSprite = new Sprite("ReturnAlert");
        gameUI.RestartSprite = new Sprite("RestartAlert");
        gameUI.Alert_Menu = Img("AlertMenu", ui, active: false);
        gameUI.Alert_Gun = Img("AlertGun", ui, active: false);

        gc.Role = role;
        gc.gameUI = gameUI;
        gc.readMap = map;
        gc.gameDate = data;
        gc.pathCam = path;
        // The progress slider is built without a maximum or value being set here.
        gc.Time_Slider = Add<Slider>("Progress", ui, 640, 680);
        gc.ScoreText = Txt("Score", ui, "", 100, 680);
        gc.MonsterAudiosObj = Obj("MonsterAudios").transform;
        // Three attack sounds sit under one holder, which GameControl is handed.
        for (int i = 0; i < 3; i++) Sound("MonsterAttack" + (i + 1), gc.MonsterAudiosObj);

        // rockets: 8 slots, the super ones (5 to 7) off until unlocked
        gc.RocketsObj = Obj("Rockets").transform;
        for (int i = 0; i < 8; i++)
        {
            // Each rocket also has an aim cursor and a rock as children, plus its own bomb effect
            // and two sounds.
            var r = Add<Rocket>("Rocket" + (i + 1), gc.RocketsObj, active: i < 5);
            r.AimCursor = Obj("AimCursor", r.transform).transform;
            r.Rock = Obj("Rock", r.transform).transform;
            r.BombEffect = Add<ParticleSystem>("Bomb", r.transform);
            r.RocketAudio = Sound("RocketAudio", r.transform);
            r.BombAudio = Sound("BombAudio", r.transform);
        }
        gc.RocketPanelObj = Obj("RocketPanel", ui, active: false).transform;
        // Eight aim images at x 400 to 820, one for each rocket slot.
        for (int i = 0; i < 8; i++) Img("RocketAim" + (i + 1), gc.RocketPanelObj, 400 + 60 * i, 650);
        // Five aim states at indices 0 to 4, the last two for the super rockets.
        gc.RocketAimPict = Sprites("AimReady", "AimSet", "AimLocked", "AimSuperReady", "AimSuperSet");
        gc.SuperRocket = new Sprite("SuperRocket");

        // turrets
        gc.Justins = Many(2, i =>
        {
            // Each turret nests Turret, TurretBody, RotBase, Gun and GunPoint. Turning RotBase
            // carries the gun and muzzle with it.
            var j = Add<Justin>("Turret" + (i + 1));
            j.JustinObj = Obj("TurretBody", j.transform);
            j.RotBas = Obj("RotBase", j.JustinObj.transform, 0, 0.5f, 0).transform;
            j.Gun = Obj("Gun", j.RotBas).transform;
            j.GunPoint = Add<ParticleSystem>("GunPoint", j.Gun, 0, 0.3f, 0.3f).transform;
            j.JustinAudio = Sound("TurretAudio", j.transform);
            // Three tracers and three hit effects per turret sit on the turret root, not on the
            // turning part.
            j.FireLine = Many(3, k => Add<LineRenderer>("TurretTracer" + (k + 1), j.transform));
            j.HitEffect = Many(3, k => Add<ParticleSystem>("TurretHit" + (k + 1), j.transform));
            return j;
        });
        // The JustinFull banner starts inactive. It holds one clip and an AniEvent linked to the
        // hero.
        var full = Obj("JustinFull", ui, active: false);
        gc.JustinFullAni = full.AddComponent<Animation>();
        gc.JustinFullAni.AddClip("ShowJstFull", 1, "AniComplete");
        full.AddComponent<AniEvent>().Role = role;

        // the plane
        var plane = Add<Plane>("Airplane", null, 0, 6, -6);
        var planeFollow = plane.gameObject.AddComponent<SmoothFollow>();
        // This follower gets speed, distance and height, but no target is assigned here.
        planeFollow.Speed = 0.15f;
        planeFollow.distance = 3;
        planeFollow.height = 3;
        plane.gb = Obj("PlaneBody", plane.transform).transform;
        // The two gun points sit half a unit to either side of the plane's centre, half a unit
        // ahead.
        plane.GunPoint_1 = Add<ParticleSystem>("PlaneGun1", plane.transform, -0.5f, 0, 0.5f).transform;
        plane.GunPoint_2 = Add<ParticleSystem>("PlaneGun2", plane.transform, 0.5f, 0, 0.5f).transform;
        // This is a point one unit in front of the plane.
        plane.CheckPos_F = Obj("PlaneFront", plane.transform, 0, 0, 1).transform;
        plane.FlyAudio = Sound("FlyAudio", plane.transform, 600);
        plane.FireAudio = Sound("PlaneFireAudio", plane.transform);
        plane.Ani = Clips(plane.gameObject, 1, "AirFly");
        plane.FireLine = Many(2, k => Add<LineRenderer>("PlaneTracer" + (k + 1), plane.transform));
        // Unlike the tracers, the plane's hit effects are built at the scene root.
        plane.HitEffect = Many(2, k => Add<ParticleSystem>("PlaneHit" + (k + 1)));
        gc.Airplane = plane;

        // the result panel
        var result = Obj("ResultPanel", ui, active: false).AddComponent<Result>();
        // The result panel and everything in it start hidden, including the three star objects.
        result.Ani = Clips(result.gameObject, 1, "ShowResultPanel");
        result.Award_2 = Img("Award2", result.transform);
        result.Award_3 = Img("Award3", result.transform);
        result.Num_1 = Txt("Points", result.transform);
        result.Num_2 = Txt("Award2Count", result.transform);
        result.Num_3 = Txt("Award3Count", result.transform);
        result.Start_1 = Obj("Star1", result.transform, active: false);
        result.Start_2 = Obj("Star2", result.transform, active: false);
        result.Start_3 = Obj("Star3", result.transform, active: false);
        gc.GameResult = result;

        // the map's Sorts, each with its templates
        var scenery = Obj("Scenery").transform;
        // Sort i gets the name at index i and the templates in templates[i], so the two lists must
        // stay the same length and order. For example, i = 5 gives PlantSort with TreeA and BushA.
        Sort[] sorts = Many(11, i =>
        {
            // Each name gets "Sort" appended, giving GroundSort up to LineSort, all under the
            // Scenery object.
            var s = Add<Sort>(new[] { "Ground", "House", "Road", "Traffic", "Car", "Plant", "Obj", "Wall", "Born", "Award", "Line" }[i] + "Sort", scenery);
            foreach (string t in templates[i]) Template(t, s.transform);
            return s;
        });
        (map.GroundSort, map.HouseSort, map.RoadSort, map.TrafficSort, map.CarSort, map.PlantSort) = (sorts[0], sorts[1], sorts[2], sorts[3], sorts[4], sorts[5]);
        (map.ObjSort, map.WallSort, map.BornSort, map.AwardSort, map.LineSort) = (sorts[6], sorts[7], sorts[8], sorts[9], sorts[10]);
        map.gameData = data;
        map.pathCam = path;
        // the map maker's tool, with inactive copies of the scenery templates
        var substance = Add<Substance>("Substance");
        // Take(8) keeps the groups GroundA to WallA and flattens them. Because of the TreeA/BushA
        // pair, that gives nine objects. These are separate copies from those under the Sorts.
        substance.SubObjects = templates.Take(8).SelectMany(t => t).Select(t => Template(t, substance.transform)).ToArray();

        // monsters: 28 templates; child 0 holds the side and front markers and the hit box, the
        // last child is the shadow
        data.Role = role;
        // All 28 monster templates hang under this one object.
        data.Monsters = Obj("Monsters");
        for (int i = 0; i < 28; i++)
        {
            // Each template starts at z -100. They are active, unlike the scenery templates.
            var mon = Obj("Zombie" + (i + 1), data.Monsters.transform, 0, 0, -100);
            Clips(mon, 1, "walk", "run", "attack", "bomb", "die");
            var body = Obj("Body", mon.transform).transform;
            // The side markers sit 0.3 to either side at y 0.5. The front marker is 0.35 ahead.
            Obj("Left", body, -0.3f, 0.5f, 0.1f);
            Obj("Right", body, 0.3f, 0.5f, 0.1f);
            Obj("Front", body, 0, 0.5f, 0.35f);
            // The hit box spans y 0.05 to 1.05 and is 0.4 wide. It is on layer 9 and sits on its
            // own object, not on the monster's root.
            Box(Obj("HitBox", body, layer: MonsterLayer), new Vector3(0, 0.55f, 0), new Vector3(0.4f, 1, 0.4f));
            Obj("Shadow", mon.transform);
        }
        data.ReliveEffObj = Obj("ReliveEffects").transform;
        // Four relive effects sit under one holder.
        for (int i = 0; i < 4; i++) Add<ParticleSystem>("ReliveEffect" + (i + 1), data.ReliveEffObj);
        var boxes = Obj("PropBoxes").transform;
        data.PropBoxes = Many(4, i =>
        {
            var b = Add<PropBox>("PropBox" + (i + 1), boxes);
            // Each box's PropKind equals its index, 0 to 3.
            b.PropKind = i;
            return b;
        });

        // the tutorial, started by the hero on level 1
        var teach = Add<Teach>("Teach", ui, active: false);
        teach.GC = gc;
        teach.Role = role;
        // Range(1, 11) yields 1 to 11, giving the eleven sprites Teach1 to Teach11.
        teach.TeachSprite = Sprites(Enumerable.Range(1, 11).Select(i => "Teach" + i).ToArray());
        teach.TeachAlert = Img("TeachAlert", teach.transform, 640, 600);
        teach.AlertAni = Clips(teach.TeachAlert.gameObject, 1, "ShowAlert");
        // Six hidden arrows, each with its own clip, Point_1 to Point_6.
        teach.ArrowAni = Many(6, i => Clips(Obj("TeachArrow" + (i + 1), teach.transform, active: false), 1, "Point_" + (i + 1)));
        (teach.btn_Rockrt, teach.btn_Justin, teach.btn_Plane) = (role.HelpBtns[0], role.HelpBtns[1], role.HelpBtns[2]);
        // The four move marks share one parent, as do the three hit marks below, so each group can
        // be shown or hidden at once.
        teach.rock_Back = Obj("MoveMarks", teach.transform);
        teach.rock_L = Obj("MarkLeft", teach.rock_Back.transform);
        teach.rock_R = Obj("MarkRight", teach.rock_Back.transform);
        teach.rock_U = Obj("MarkUp", teach.rock_Back.transform);
        teach.rock_D = Obj("MarkDown", teach.rock_Back.transform);
        teach.kill_Back = Obj("HitMarks", teach.transform);
        teach.kill_1 = Obj("Hit1", teach.kill_Back.transform);
        teach.kill_2 = Obj("Hit2", teach.kill_Back.transform);
        teach.kill_3 = Obj("Hit3", teach.kill_Back.transform);
        // The hero holds the tutorial, and the tutorial holds the hero and GameControl.
        role.teach = teach;
    }
}
