/*
 * Builds the arena scene in code for the stub engine and plays it one frame at a time for the
 * console host. Load registers Build under build index 1 and loads it. Each load runs Build again,
 * which repoints the static fields at the new scene's objects. Step is the only way frames
 * advance: it acts for the loader's animations, runs one engine frame, then calls Frame so the
 * screen sees that frame's end state. Wait and Hold are made of Steps, and Hold adds the fire
 * button's press and release.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the arena scene (build index 1) as the scene file and the prefabs would
/// hold it, plays its frames and does what the loader's animations and the fire button would.
/// </summary>
public static class Arena
{
    /// <summary>
    /// The tops are put on this layer, and the enemy's layer mask is built from the same number.
    /// </summary>
    public const int PlayerLayer = 8;
    /// <summary>
    /// Walls stand 6 from the centre on each axis, and the spawn points stand 3 from it.
    /// </summary>
    public const float Half = 6;

    // The current scene's objects that the host and the screen use.
    public static GameManager Game;
    public static EnemyManager Manager;
    public static PlayerInput FireButton;
    public static MenuOptions RestartButton;
    public static LoadScene Loader;
    public static GameObject Camera;
    public static ControlCheeringSounds Crowd;
    public static List<WallBounce> Walls;

    /// <summary>
    /// Called after each frame, to show the screen.
    /// </summary>
    public static System.Action Frame;

    /// <summary>
    /// Build resets both on every load, so the loader is turned off once, a second after each load.
    /// </summary>
    static float loadedAt;
    static bool turnedOff;

    /// <summary>
    /// Registers the arena, loads it and plays its first frame.
    /// </summary>
    public static void Load()
    {
        // Build must be registered first, because the load looks the index up in a dictionary and
        // throws on an unknown key. Outside a frame the load happens at once, so the scene is
        // built and awake before the first Step.
        Engine.Scene(1, Build);
        SceneManager.LoadScene(1);
        Step();
    }

    /// <summary>
    /// One frame, after the loader's animation events: End reloads the scene, and one second
    /// after a load the loader turns off.
    /// </summary>
    public static void Step()
    {
        // Checked before the frame: while the loader is active and End is set, the reload wins and
        // the turn-off is not checked that frame.
        if (Loader.gameObject.activeSelf && RestartButton.ScreenLoader.GetBool("End"))
            Loader.Restart();
        else if (!turnedOff && Time.time - loadedAt >= 1)
        {
            turnedOff = true;
            Loader.TurnOff();
        }
        // A scene requested during the frame is loaded at its end, so Frame already sees the
        // rebuilt scene and repointed fields.
        Engine.Frame();
        Frame?.Invoke();
    }

    public static void Wait(float seconds)
    {
        // Steps are counted, not timed: 1.5 s over 0.02 s a frame is 75 steps, and anything under
        // 0.01 s is none.
        for (int i = Mathf.RoundToInt(seconds / Time.deltaTime); i > 0; i--)
            Step();
    }

    /// <summary>
    /// Presses the fire button (Space goes down in that frame), holds it, lets it go.
    /// </summary>
    public static void Hold(float seconds)
    {
        // The press lasts for the next frame only. If Wait plays no frame, KeyUnPressed follows at
        // once and the key is still down in the next frame played.
        Engine.Press(KeyCode.Space);
        FireButton.KeyPressed();
        Wait(seconds);
        FireButton.KeyUnPressed();
    }

    /// <summary>
    /// The engine is building while Build runs, so SetActive and AddComponent here wake nothing
    /// until the load wakes the root objects.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    static T Make<T>(string name, Transform parent = null, bool active = true) where T : Component, new()
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static void Build()
    {
        loadedAt = Time.time;
        turnedOff = false;

        var manager = Make("Manager");
        Manager = manager.AddComponent<EnemyManager>();
        Manager.PlayersHealths = new List<PlayerHealth>();
        var canvas = Make("PlayerCanvas").transform;
        Manager.playerCanvasItems = new EnemyManager.PlayerCanvasItems
        {
            ChargeSlider = Make<Slider>("ChargeSlider", canvas),
            ChargeImage = Make<Image>("ChargeImage", canvas),
            HealthSlider = Make<Slider>("HealthSlider", canvas),
            CoolDownImage = Make<Image>("CoolDownImage", canvas),
            CoolDownText = Make<TextMeshProUGUI>("CoolDownText", canvas),
            Text1 = Make<TextMeshProUGUI>("Text1", canvas, false),
        };
        Manager.playerCanvasItems.Text1.text = "+1";

        Game = manager.AddComponent<GameManager>();
        Game.CountingText = Make<TextMeshProUGUI>("CountingText", canvas);
        Game.TheResultText = Make<TextMeshProUGUI>("TheResultText", canvas);
        Game.Points = new List<Transform>();
        for (int i = 0; i < 4; i++)
        {
            var point = Make("Point").transform;
            // For i = 0 the yaw is 45°, so the point sits near (-2.12, 0, -2.12), 3 from the
            // centre, with forward (0.71, 0, 0.71) toward it; each next i turns this 90° about up.
            point.rotation = Quaternion.Euler(0, 45 + 90 * i, 0);
            // Facing the middle of the arena, half way to its corners.
            point.position = point.rotation * new Vector3(0, 0, -Half / 2);
            Game.Points.Add(point);
        }
        Game.Player = Top("Player", true);
        Game.Enemy = Top("Enemy", false);
        // The Restart button is made under this hidden panel, so the button stays inactive in the
        // hierarchy until the panel shows.
        Game.NextPanal = Make("NextPanel", canvas, false);

        Walls = new List<WallBounce>();
        for (int i = 0; i < 4; i++)
        {
            var wall = Make("Wall");
            wall.tag = Tags.Wall;
            // Its right axis faces into the arena.
            wall.transform.rotation = Quaternion.Euler(0, 90 * i, 0);
            // For i = 0 the wall stands at (-6, 0, 0) with right (1, 0, 0); for i = 1 the 90° yaw
            // moves it to (0, 0, 6) with right (0, 0, -1).
            wall.transform.position = wall.transform.rotation * new Vector3(-Half, 0, 0);
            // 13 long on local z, one more than the arena's 12, so neighbouring walls overlap at
            // the corners.
            wall.AddComponent<BoxCollider>().size = new Vector3(0.5f, 2, 2 * Half + 1);
            wall.AddComponent<AudioSource>();
            var bounce = wall.AddComponent<WallBounce>();
            bounce.Sparks = Make("Sparks", wall.transform, false);
            bounce.HitLaserClip = Clip("HitLaser");
            bounce.HitLaserClip2 = Clip("HitLaser2");
            Walls.Add(bounce);
        }

        var pivot = Make<RotateCamera>("CameraPivot");
        pivot.RotateSpeed = 0.1f;
        Camera = Make("Camera", pivot.transform);
        // Set before CameraShaker is added, because the shaker keeps the place it finds at Awake
        // and returns there after each shake.
        Camera.transform.localPosition = new Vector3(0, 10, -10);
        Camera.AddComponent<CameraShaker>();

        var crowd = Make("Crowd");
        crowd.AddComponent<AudioSource>();
        Crowd = crowd.AddComponent<ControlCheeringSounds>();
        Crowd.CheeringClip = Clip("Cheering");

        FireButton = Make<PlayerInput>("FireButton", canvas);

        var loader = Make("ScreenLoader", canvas);
        var loaderAnimator = loader.AddComponent<Animator>();
        Loader = loader.AddComponent<LoadScene>();
        // Step reads this Animator's End flag to start a reload.
        RestartButton = Make<MenuOptions>("Restart", Game.NextPanal.transform);
        RestartButton.ScreenLoader = loaderAnimator;
    }

    /// <summary>
    /// The Player or Enemy prefab: a spinning top whose muzzle sweeps round the floor plane.
    /// </summary>
    static GameObject Top(string name, bool human)
    {
        var top = Make(name);
        top.tag = Tags.Player;
        top.layer = PlayerLayer;
        var rig = top.AddComponent<Rigidbody>();
        rig.mass = 2;
        rig.drag = 2;
        top.AddComponent<SphereCollider>().radius = 0.5f;
        top.AddComponent<AudioSource>();
        top.AddComponent<Animator>();
        if (human)
        {
            var effects = top.AddComponent<PlayerEffects>();
            effects.Red = new Color(1, 0, 0);
            effects.Green = new Color(0, 1, 0);
        }
        var health = top.AddComponent<PlayerHealth>();
        health.IsHuman = human;
        health.HittedParticle = Make<ParticleSystem>("Hitted", top.transform);
        health.DiedParticle = Make("DiedParticle", top.transform, false);
        health.DiedParticleBomb = Make("DiedParticleBomb", top.transform, false);
        health.HittedClip = Clip("Hitted");
        health.DiedClip = Clip("Died");

        // Upright, so that Rotate(0, 0, speed) turns it about the world's up axis.
        var spinner = Make("Top", top.transform);
        spinner.transform.rotation = Quaternion.Euler(-90, 0, 0);
        var muzzle = Make("Muzzle");
        // Placed in world space before parenting, so SetParent keeps it 0.7 ahead on +z with a
        // level forward; in the spinner's axes that is (0, -0.7, 0), and it turns with the
        // spinner.
        muzzle.transform.position = new Vector3(0, 0, 0.7f);
        muzzle.transform.SetParent(spinner.transform);

        var bullet = Make("Bullet");
        bullet.tag = Tags.Bullet;
        bullet.AddComponent<Rigidbody>().useGravity = false;
        bullet.AddComponent<SphereCollider>().radius = 0.1f;
        var bulletMovement = bullet.AddComponent<BulletMovement>();
        var damageCanvas = Make("DamageCanvas", bullet.transform);
        var damage = Make<ShowValues>("Damage", damageCanvas.transform);
        damage.ValueText = damage.gameObject.AddComponent<TextMeshProUGUI>();
        damage.CanvasGO = damageCanvas.transform;
        // The ShowValues is inside the bullet's tree, so each copied bullet points at its own
        // copy.
        bulletMovement.DamageValue = damage;

        // dynamic fills two unrelated classes by field name; a name missing on the chosen class
        // fails only at run time, when that assignment runs.
        dynamic movement = human ? top.AddComponent<PlayerMovement>() : top.AddComponent<EnemyMovement>();
        dynamic attack = human ? top.AddComponent<PlayerAttack>() : top.AddComponent<EnemyAttack>();
        movement.ObjectToRotate = spinner.transform;
        movement.MaxRotateSpeed = movement.RotateSpeed = 2f;
        movement.ChargingClip = Clip("Charging");
        attack.BulletTransform = muzzle.transform;
        attack.BulletPrefab = Engine.Prefab(bullet);
        attack.ShootPartical = Make<ParticleSystem>("ShootParticle");
        Engine.Prefab(attack.ShootPartical.gameObject);
        attack.ChargeParticle = Make<ParticleSystem>("ChargeParticle", top.transform, false);
        attack.ChargeLight = Make<Light>("ChargeLight", top.transform);
        attack.ButtonAnimator = Make<Animator>("ButtonAnimator", top.transform);
        attack.ShootClip = Clip("Shoot");
        attack.MaxShootClip = Clip("MaxShoot");
        attack.ReadyToShootClip = Clip("ReadyToShoot");
        if (human)
            movement.FireEmptyClip = Clip("FireEmpty");
        else
        {
            movement.BulletTransform = muzzle.transform;
            // Only bit 8 is set, giving 256: the layer the tops are on.
            movement.PlayerLayer = (LayerMask)(1 << PlayerLayer);
            top.AddComponent<EnemyLevel>();
        }
        // Marks the top and everything under it a template: none of them gets frame calls, and
        // only copies of them take part in play.
        return Engine.Prefab(top);
    }
}
