// Does Unity's part and no more: builds the scene from the game's scripts, wired as the Inspector
// would wire it (no art), and runs frames from the commands on standard input.
using System;
using System.Globalization;
using System.Linq;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the scene that Build creates, so Command can feed it input and Status can report on those
/// same objects.
/// </summary>
public class Game
{
    public Controller Player;
    public CameraFollowOffline Camera;
    public EnemyFollowPlayer Enemy, BossZombie, BossFire;
    public PigGreenScript Pig;
    public MonsterController Monster;
    public Transform Player2, Player3;
    public GameMenu Menu;
    /// <summary>
    /// Enemies sets the order in which Status lists the enemies; Panels holds the UI objects Status
    /// names while they are active.
    /// </summary>
    public MonoBehaviour[] Enemies;
    public GameObject[] Panels;

    /// <summary>
    /// Resets the engine first, so every build starts at frame 0 with no objects, input or routines
    /// left over. The scripts get no Awake here; the first Engine.Step wakes them.
    /// </summary>
    public static Game Build(bool gun)
    {
        Engine.Reset();
        var game = new Game();
        // Removed from the scene as a prefab, the explosion gets no frames, and enemies only copy
        // it.
        var explosion = Engine.Prefab(Add<Animator>("Explosion").gameObject);

        // CameraFollowOffline finds the object to follow by this tag.
        var player = new GameObject("Player") { tag = "Player" };
        var c = game.Player = player.AddComponent<Controller>();
        c.rg = player.AddComponent<Rigidbody2D>();
        c.anim = player.AddComponent<Animator>();
        c._as = player.AddComponent<AudioSource>();
        player.AddComponent<CircleCollider2D>();
        // Each player object gets its own ViewID, so PhotonView.Find can tell them apart.
        player.AddComponent<PhotonView>().ViewID = 1004;
        c.hand = player.transform;
        c.gunRend = Add<SpriteRenderer>("Gun", player);
        c.gunSprite = c.gunRend.transform;
        c.gunTip = new GameObject("GunTip").transform;
        // Parented without keeping its world position, the tip sits 0.6 along x from the gun and
        // moves with the player.
        c.gunTip.SetParent(c.gunSprite, false);
        c.gunTip.localPosition = new Vector3(0.6f, 0);
        c.swordRend = Add<SpriteRenderer>("Sword", player);
        c.swordSprite = c.swordRend.transform;
        c._swAnim = c.swordRend.gameObject.AddComponent<Animator>();
        c._acslash = new AudioClip { name = "slash" };
        c._acpowerup = new AudioClip { name = "powerup" };
        c._achit = new AudioClip { name = "hit" };
        c.hasRangeWeapon = gun;
        // The bullet deals 10 damage at speed 10 for 1 second. The slash deals 0 through Bullet,
        // moves at 5 and lasts 0.5 seconds.
        c.bulletPrefab = Projectile("Bullet", 10, 10, 1);
        c.MyCurrentDamage = new CurrentDamage { damage = 5, attackspeed = 0.4f, mySlash = Projectile("Slash", 0, 5, 0.5f) };
        c.healthBar = Add<Image>("HealthBar");
        c.Skill_HP_Plus = Panel("Skill_HP_Plus", true);
        c.HpPlusCD = Cooldown("HpPlusCD");
        c.Atk_Spd_Plus = Panel("Atk_Spd_Plus", false);
        c.AtkSpdCD = Cooldown("AtkSpdCD");
        c.StaminaHealthBar = Add<Image>("StaminaHealthBar");
        c.Atk_Plus = Panel("Atk_Plus", false);
        c.AtkCD = Cooldown("AtkCD");
        c.StaminaDamageBar = Add<Image>("StaminaDamageBar");
        c.DeadUI = Panel("DeadUI", false);
        c.thongBaoThuaUI = Panel("thongBaoThuaUI", false);

        var camera = Add<Camera>("Main Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        game.Camera = camera.gameObject.AddComponent<CameraFollowOffline>();

        game.Enemy = Spawn<EnemyFollowPlayer>("Enemy", 3, 0, 5, explosion);
        game.Pig = Spawn<PigGreenScript>("Pig", 0, -4, 5, explosion);
        game.Monster = Spawn<MonsterController>("Monster", -7, 0, 5, explosion);
        game.BossZombie = Spawn<EnemyFollowPlayer>("Boss_Zombie", 8, 8, 2, explosion);
        game.BossFire = Spawn<EnemyFollowPlayer>("Boss_Fire", -8, 8, 2, explosion);
        game.Enemies = new MonoBehaviour[] { game.Enemy, game.Pig, game.Monster, game.BossZombie, game.BossFire };
        c.Boss_Zombie = game.BossZombie.gameObject;
        c.Boss_Fire = game.BossFire.gameObject;
        c.Boss_Veget = new GameObject("Boss_Veget");
        game.Player2 = Add<PhotonView>("Player2").transform;
        game.Player2.GetComponent<PhotonView>().ViewID = 2004;
        game.Player2.position = new Vector3(-10, 0);
        game.Player3 = Add<PhotonView>("Player3").transform;
        game.Player3.GetComponent<PhotonView>().ViewID = 3004;
        game.Player3.position = new Vector3(0, 10);

        var menu = game.Menu = Add<GameMenu>("GameMenu");
        menu.RoiPhongUI = Panel("RoiPhongUI", false);
        menu.ChienThangUI = Panel("ChienThangUI", false);
        menu.txtMoney = Add<Text>("txtMoney", menu.ChienThangUI);
        menu.PlayerNofi = Engine.Prefab(Add<Text>("PlayerNofi").gameObject);
        menu.BoardNofi = new GameObject("BoardNofi");
        menu.textPlayer = Add<Text>("textPlayer");
        Add<DangNhap>("DangNhap");
        Add<PlayerInfo>("PlayerInfo").ID = 1;
        Add<RoomManager>("RoomManager");
        game.Panels = new[] { c.Skill_HP_Plus, c.Atk_Spd_Plus, c.Atk_Plus, c.DeadUI, c.thongBaoThuaUI, menu.RoiPhongUI, menu.ChienThangUI };

        // A local room with three players, which the join and quit commands then change.
        PhotonNetwork.CurrentRoom = new Room();
        foreach (var name in new[] { "Player1", "Player2", "Player3" })
        {
            PhotonNetwork.CurrentRoom.Join(name);
        }
        return game;
    }

    /// <summary>
    /// Makes a named object holding one T, optionally under parent. World position is not kept, so
    /// the child starts at the parent's position.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null) where T : Component, new()
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent?.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// A bare object whose activeSelf decides whether Status lists it as shown.
    /// </summary>
    static GameObject Panel(string name, bool shown)
    {
        var panel = new GameObject(name);
        panel.SetActive(shown);
        return panel;
    }

    /// <summary>
    /// Image fill defaults to 1, so cooldown images start empty only through this line.
    /// </summary>
    static Image Cooldown(string name)
    {
        var image = Add<Image>(name);
        image.fillAmount = 0;
        return image;
    }

    /// <summary>
    /// Builds a trigger circle of radius 0.2, so contacts reach OnTriggerEnter2D. Lifetime is
    /// stored in DestroyTime, and the object is returned as a prefab for copying.
    /// </summary>
    static GameObject Projectile(string name, float damage, float speed, float lifetime)
    {
        var bullet = Add<Bullet>(name);
        bullet.damage = damage;
        bullet.speed = speed;
        var collider = bullet.gameObject.AddComponent<CircleCollider2D>();
        collider.radius = 0.2f;
        collider.isTrigger = true;
        bullet.gameObject.AddComponent<DestroyTime>().destroyTime = lifetime;
        return Engine.Prefab(bullet.gameObject);
    }

    // The three enemy scripts share their Inspector fields but no base class.
    static T Spawn<T>(string name, float x, float y, float lineOfSite, GameObject explosion) where T : MonoBehaviour, new()
    {
        // dynamic binds each member at run time, so a type lacking speed, lineOfSite, anim, fill
        // or explodePref throws RuntimeBinderException here instead of failing to compile.
        dynamic enemy = Add<T>(name);
        enemy.transform.position = new Vector3(x, y);
        enemy.speed = 1f;
        enemy.lineOfSite = lineOfSite;
        enemy.anim = enemy.gameObject.AddComponent<Animator>();
        enemy.fill = Add<Image>(name + "Bar", enemy.gameObject);
        enemy.explodePref = explosion;
        enemy.gameObject.AddComponent<CircleCollider2D>();
        return enemy;
    }

    public string Status()
    {
        // Each enemy shows its name, position, its Bar image's fill to two decimals, and on or
        // off. fill is read through dynamic for the same reason as in Spawn.
        var enemies = Enemies.Select(e => $"{e.gameObject.name} {(Vector2)e.transform.position} fill {((dynamic)e).fill.fillAmount:0.00} {(e.gameObject.activeSelf ? "on" : "off")}");
        var shown = Panels.Where(p => p.activeSelf).Select(p => p == Menu.ChienThangUI ? p.name + " " + Menu.txtMoney.text : p.name);
        // Notices are the active Text objects whose parent is BoardNofi.
        var notices = Engine.All<Text>().Where(t => t.transform.parent == Menu.BoardNofi.transform).Select(t => t.text);
        return $"t={Time.time:0.00} player {(Vector2)Player.transform.position} hp {Player.currentHP} | {string.Join(" | ", enemies)}"
            + $" | shown: {string.Join(", ", shown)} | notices: {string.Join(", ", notices)} | scene: {Engine.loadedScene ?? "-"}";
    }

    public bool Command(string line)
    {
        // Words split on spaces, ignoring repeats. xy is true only for exactly three words whose
        // last two parse as invariant-culture floats, so "move 0.5 -1" gives x 0.5 and y -1, while
        // "move 0,5 -1" is refused.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float x = 0, y = 0;
        var xy = w.Length == 3 && float.TryParse(w[1], CultureInfo.InvariantCulture, out x) && float.TryParse(w[2], CultureInfo.InvariantCulture, out y);
        switch (w)
        {
            case ["move", _, _] when xy:
                // The axes stay held until the next move command changes them.
                Input.axes["Horizontal"] = x;
                Input.axes["Vertical"] = y;
                return true;
            case ["mouse", _, _] when xy:
                Input.mousePosition = new Vector3(x, y);
                return true;
            case ["fire", "on" or "off"]:
                Input.mouseButton = w[1] == "on";
                return true;
            // A single character becomes a number key, so "key 1" gives Alpha1 and "key Escape"
            // gives Escape. "key 12" parses as the undefined value 12, which IsDefined refuses.
            case ["key", var k] when Enum.TryParse(k.Length == 1 ? "Alpha" + k : k, out KeyCode key) && Enum.IsDefined(key):
                Input.keysDown.Add(key);
                return true;
            // Steps n frames of 0.02 seconds and then prints the status once. "run 50" advances
            // Time.time by one second; zero or a negative count prints without stepping.
            case ["run", var n] when int.TryParse(n, out var frames):
                for (int i = 0; i < frames; i++)
                {
                    Engine.Step();
                }
                Console.WriteLine(Status());
                return true;
            // join and quit match only while a room exists; otherwise they fall through to false.
            case ["join", var name] when PhotonNetwork.InRoom:
                PhotonNetwork.CurrentRoom.Join(name);
                return true;
            case ["quit", var name] when PhotonNetwork.InRoom:
                PhotonNetwork.CurrentRoom.Quit(name);
                return true;
            case ["leave"]:
                Menu.LeaveRoom();
                return true;
            case ["leavewin"]:
                Menu.LeaveRoomWin();
                return true;
        }
        return false;
    }

    /// <summary>
    /// Reads commands until end of input and reports each line that matches none. The argument gun
    /// builds the player with a ranged weapon.
    /// </summary>
    public static void Main(string[] args)
    {
        var game = Build(args.Contains("gun"));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!game.Command(line))
            {
                Console.WriteLine("cannot read: " + line);
            }
        }
    }
}
