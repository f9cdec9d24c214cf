/*
 * Builds each scene's objects in code: Register ties scene numbers 0, 1 and 2 to builders that the
 * engine runs when it loads that scene. Make creates a named object at a place and Box gives it a
 * trigger box. With adds a component and sets its fields during the build. AddEvent declares which
 * method an Animator parameter calls, and how many seconds after it is set. Scene 0 holds the
 * Manager and the inactive pooled prefabs. Scene 2 wires the game objects into MainSceneElements,
 * and Game's commands and Status read them from there.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part that Unity's scene files play: builds each scene's objects in code, with the names
/// and Inspector values the scripts rely on, and declares the animation clips' events.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene(0, BuildStart);
        Engine.RegisterScene(1, BuildMenu);
        Engine.RegisterScene(2, BuildGame);
    }

    /// <summary>
    /// x and y are local to the parent, or world coordinates when there is no parent. z is set to
    /// 0.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // A null or destroyed parent counts as false, so the object stays at the root.
        if (parent)
            go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static GameObject Box(GameObject go, float width, float height, float offsetY = 0)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.offset = new Vector2(0, offsetY);
        return go;
    }

    /// <summary>
    /// Returns the component rather than the object, so callers can store it in another component's
    /// field.
    /// </summary>
    static T With<T>(GameObject go, System.Action<T> set) where T : Component, new()
    {
        var c = go.AddComponent<T>();
        set(c);
        return c;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };
    static Sprite Art(string name) => new Sprite { name = name };
    static Text Label(string name, GameObject parent) => Make(name, parent).AddComponent<Text>();

    /// <summary>
    /// Scene 0: the Manager and the pooled prefabs (inactive, kept across loads).
    /// </summary>
    static void BuildStart()
    {
        var manager = Make("Manager");
        With<Manager>(manager, m =>
        {
            m.InitialLevel = 0;
            // Makes one clip per SOUNDS name in declaration order, so an enum value indexes its
            // own clip; for example, ENEMY_DEATH is index 4.
            m.sounds = System.Enum.GetNames(typeof(SOUNDS)).Select(Clip).ToArray();
            // Status prints these names as the current music.
            m.musics = new[] { Clip("MenuMusic"), Clip("GameMusic") };
        });
        manager.AddComponent<EnemyFactory>().EnemyPrefab = Prefab("Enemy", 0.6f, 0.6f, enemy =>
        {
            // Setting the enemy's Dead parameter calls Despawn on it half a second later.
            enemy.GetComponent<Animator>().AddEvent("Dead", 0.5f, "Despawn");
            var shield = Make("Shield", enemy);
            shield.SetActive(false);
            enemy.AddComponent<EnemyObject>().shieldObject = shield;
        });
        manager.AddComponent<BulletFactory>().BulletPrefab = Prefab("Bullet", 0.1f, 0.3f, bullet => bullet.AddComponent<BulletObject>());
        manager.AddComponent<LevelManager>();
    }

    /// <summary>
    /// The prefab is inactive, so nothing on it runs until a spawned copy is activated.
    /// DontDestroyOnLoad keeps it through the later loads. add runs last, after the renderer,
    /// Animator and box exist, so the callback can use the Animator.
    /// </summary>
    static GameObject Prefab(string name, float width, float height, System.Action<GameObject> add)
    {
        var prefab = Make(name);
        prefab.SetActive(false);
        Object.DontDestroyOnLoad(prefab);
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<Animator>();
        add(Box(prefab, width, height));
        return prefab;
    }

    /// <summary>
    /// Scene 1: the menu; its PlaySound button plays a sound or a music by id.
    /// </summary>
    static void BuildMenu()
    {
        Make("PlaySound").AddComponent<PlaySound>();
    }

    /// <summary>
    /// Scene 2: the field is 8 units wide between the side walls, the ship at the bottom, five
    /// enemy rows at the top and the HUD and panels.
    /// </summary>
    static void BuildGame()
    {
        // The camera's default orthographicSize of 5 shows y from -5 to 5; at 1280x720 it shows x
        // from about -8.89 to 8.89.
        Make("Main Camera", null, 0, 0).AddComponent<Camera>().transform.localPosition = new Vector3(0, 0, -10);

        var elements = Make("GameElements");
        var ship = Box(Make("Giraldeitor", elements, 0, -4), 0.8f, 0.6f);
        ship.AddComponent<SpriteRenderer>();
        // Setting the ship's Dead parameter calls CallGameOver one second later.
        ship.AddComponent<Animator>().AddEvent("Dead", 1f, "CallGameOver");
        // Bullets leave from 0.5 units above the ship's centre.
        var controller = With<GiraldeitorController>(ship, g => g.bulletOrigin = Make("BulletOrigin", ship, 0, 0.5f).transform);

        var socket = With<EnemySocket>(Make("EnemySocket", elements), s =>
        {
            // All rows start at x -2.5 and step down 0.6 each, from y 4 to y 1.6.
            s.Row0 = Make("Row0", s.gameObject, -2.5f, 4f).transform;
            s.Row1 = Make("Row1", s.gameObject, -2.5f, 3.4f).transform;
            s.Row2 = Make("Row2", s.gameObject, -2.5f, 2.8f).transform;
            s.Row3 = Make("Row3", s.gameObject, -2.5f, 2.2f).transform;
            s.Row4 = Make("Row4", s.gameObject, -2.5f, 1.6f).transform;
        });

        // The box is 10 high with an offset of 5, so it spans from the laser's y up to 10 above
        // it.
        var laser = Box(Make("Laser", elements), 0.6f, 10f, 5f);
        laser.AddComponent<LaserControl>();
        var beam = laser.AddComponent<Animator>();
        // Setting Start schedules DestroyEnemies at 0.2 s, CannotDestroy at 0.8 s and CanMove at 1
        // s. Each event is skipped while the same one is still pending.
        beam.AddEvent("Start", 0.2f, "DestroyEnemies");
        beam.AddEvent("Start", 0.8f, "CannotDestroy");
        beam.AddEvent("Start", 1f, "CanMove");

        With<LifeChecker>(Make("LifeChecker", elements), l =>
        {
            l.fullHeart = Art("HeartFull");
            l.emptyHeart = Art("HeartEmpty");
            // Three heart Images in this order; Status counts those whose sprite is this same
            // fullHeart object.
            l.sockets = new[] { "Heart1", "Heart2", "Heart3" }.Select(n => Make(n, l.gameObject).AddComponent<Image>()).ToArray();
        });
        // Status reads the first Slider and the first Button it finds, so these stay the scene's
        // only ones.
        Make("Slider", elements).AddComponent<Slider>();
        var laserButton = Make("Giraldeitor_Laser_Button", elements);
        var buttonImage = laserButton.AddComponent<Image>();
        laserButton.AddComponent<Button>().targetGraphic = buttonImage;
        Sprites(laserButton, "Laser");
        var arrows = Make("HUD_Arrows", elements).AddComponent<HUD_Arrows>();
        With<ScreenFix>(Make("ScreenFix", elements), f =>
        {
            // The reference size matches Screen's 1280x720.
            f.referencePosition = new Vector2(1280, 720);
            f.modifyScale = true;
        });

        var joystick = Make("JoyStick");
        joystick.AddComponent<Image>();
        Sprites(joystick, "JoyStick");

        // Side walls centred at x ±4 and 1 wide have inner faces at ±3.5. Only these two set side.
        Box(Make("WallLeft", null, -4, 0), 1, 12).AddComponent<Wall>().side = true;
        Box(Make("WallRight", null, 4, 0), 1, 12).AddComponent<Wall>().side = true;
        Box(Make("WallTop", null, 0, 5.5f), 10, 1).AddComponent<Wall>();
        Box(Make("WallBottom", null, 0, -5.5f), 10, 1).AddComponent<Wall>();
        // Spans y -3.25 to -2.75, above the ship at y -4.
        Box(Make("KillZone", null, 0, -3f), 10, 0.5f).AddComponent<KillZone>();

        With<WrapFLow>(Make("Background"), w =>
        {
            // The wrap zone covers -10 to 10 on both axes.
            w.WrapZone = new Rect(-10, -10, 20, 20);
            w.FlowSpeed = new Vector2(0, -1);
            w.randomYAtStart = true;
        });

        var levelPanel = Make("LevelPanel");
        levelPanel.SetActive(false);
        var show = levelPanel.AddComponent<Animator>();
        // Unscaled time makes HideLevelPanel come 1.5 s after Show even while Time.timeScale is 0.
        show.updateMode = AnimatorUpdateMode.UnscaledTime;
        show.AddEvent("Show", 1.5f, "HideLevelPanel");
        var level = With<LevelPanel>(levelPanel, p => p.level = Label("LevelText", levelPanel));

        var pause = Make("PausePanel");
        pause.SetActive(false);
        var pausePanel = With<PausePanel>(pause, p =>
        {
            p.TgAcc = Make("TgAcc", pause);
            p.TgTouch = Make("TgTouch", pause);
            p.TgArrow = Make("TgArrow", pause);
            p.TgNo = Make("TgNo", pause);
            p.TgYes = Make("TgYes", pause);
        });

        var over = Make("GameOverPanel");
        // GameOverPanel fills its texts in OnEnable, so they hold the score at the moment the
        // panel is shown, not when it is built.
        over.SetActive(false);
        var gameOver = With<GameOverPanel>(over, p =>
        {
            p.score = Label("ScoreText", over);
            p.record = Label("RecordText", over);
        });

        With<MainSceneElements>(Make("MainSceneElements"), m =>
        {
            m.gameElements = elements.AddComponent<GameElementsSocket>();
            m.gameOverPanel = gameOver;
            m.giraldeitorController = controller;
            m.pausePanel = pausePanel;
            m.levelPanel = level;
            m.enemySocket = socket;
            m.HUD_Arrows = arrows;
        });
    }

    /// <summary>
    /// Gives left, center and rigth sprites named from the prefix, for example LaserLeft.
    /// </summary>
    static void Sprites(GameObject go, string name) => With<JoyStickSprites>(go, s =>
    {
        s.left = Art(name + "Left");
        s.center = Art(name + "Center");
        s.rigth = Art(name + "Right");
    });
}
