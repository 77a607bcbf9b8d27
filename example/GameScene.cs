// The host's part: builds in code the scene that a scene file would hold (objects, names, child
// order, tags, components and settings), with blank placeholder art and sound. The tests build it too.
using System;
using System.Collections.Generic;
using System.IO;
using TELDATRA;
using UnityEngine;
using UnityEngine.UI;

public class GameScene
{
    /// <summary>
    /// The floe's radius in world units. BuildGame scales iceMap to twice this, 8 by 8, and with
    /// the circle collider's default radius of 0.5 the trigger edge lies 4 units from the centre.
    /// </summary>
    public const float FloeRadius = 4f;
    /// <summary>The drifting scenery's layer, the only one the area effector pushes.</summary>
    public const int SceneryLayer = 8;
    /// <summary>
    /// The scene's top objects by name, filled by Root. Find resolves a path's first segment here,
    /// and a second Root with the same name would replace the first entry.
    /// </summary>
    public readonly Dictionary<string, GameObject> roots = new Dictionary<string, GameObject>();

    /// <summary>An object by its path from a root, such as UI/menu/btn_start.</summary>
    public Transform Find(string path)
    {
        // For "UI/menu/btn_start", slash is 2, so the root is roots["UI"] and "menu/btn_start" is
        // looked up under it. A path with no slash returns the root itself, and an unknown root
        // name throws from the dictionary indexer.
        int slash = path.IndexOf('/');
        var root = roots[slash < 0 ? path : path.Substring(0, slash)].transform;
        return slash < 0 ? root : root.Find(path.Substring(slash + 1));
    }

    /// <summary>
    /// Every root is made inactive first, then filled in, and all six are activated together at the
    /// end, so no root's components start while another root is still unbuilt. The camera is made
    /// outside roots, so Find cannot reach it.
    /// </summary>
    public static GameScene Build()
    {
        var scene = new GameScene();
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        camera.transform.position = new Vector3(0, 0, -10);

        var ui = scene.Root("UI");
        var data = scene.Root("DataManager");
        var sound = scene.Root("SoundManager");
        var ads = scene.Root("AdsManager");
        var account = scene.Root("AccountManger");
        var game = scene.Root("GameManager");

        BuildData(data);
        var soundManager = sound.AddComponent<SoundManager>();
        // Two background clips of 120 and 90 seconds, and one effect clip at index 0, the index of
        // eSound's only member, click.
        soundManager.bgmClipList = new[] { new AudioClip("bgm0", 120f), new AudioClip("bgm1", 90f) };
        soundManager.fxClipList = new[] { new AudioClip("click", 0.2f) };
        Make("bgm", sound.transform, typeof(AudioSource));
        Make("fx", sound.transform, typeof(AudioSource));
        ads.AddComponent<AdsManager>();
        account.AddComponent<AccountManger>();
        BuildUI(ui);
        BuildGame(game);

        foreach (var root in new[] { ui, data, sound, ads, account, game }) root.SetActive(true);
        return scene;
    }

    GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        roots[name] = go;
        return go;
    }

    /// <summary>
    /// SetParent with false leaves the new child's local position, rotation and scale at their
    /// defaults, so it sits at the parent's origin. Components are added in the order given, and an
    /// empty list is allowed. WeaponsDemo builds its guns with this too.
    /// </summary>
    internal static GameObject Make(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        foreach (var t in types) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Names are numbered from 0, so Sprites("level", 11) gives level0 to level10.
    /// </summary>
    static Sprite[] Sprites(string name, int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = new Sprite(name + i);
        return sprites;
    }

    static void BuildData(GameObject data)
    {
        data.AddComponent<DataManager>();
        // The user-id CSV is read from the program's base directory; if the file is missing,
        // File.ReadAllText throws and the build stops here.
        data.AddComponent<UserNameData>().idCSV = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "userIdData.csv")));
        var sprites = data.AddComponent<SpriteData>();
        // One SkinSprite per skin, with 4 move, 3 attack, 2 hit and 3 dead frames. CustomAnim
        // shows one frame every 0.1 s, so the move loop lasts 0.4 s and an attack 0.3 s before it
        // returns to move.
        sprites.skins = new SkinSprite[DataManager.SKIN_NUM];
        for (int i = 0; i < sprites.skins.Length; i++)
            sprites.skins[i] = new SkinSprite
            {
                moveSprites = Sprites("skin" + i + "_move", 4),
                attackSprites = Sprites("skin" + i + "_attack", 3),
                hitSprites = Sprites("skin" + i + "_hit", 2),
                deadSprites = Sprites("skin" + i + "_dead", 3)
            };
        sprites.levelSprite = Sprites("level", 11);
        sprites.noneLevelSprite = new Sprite("noneLevel");
    }

    /// <summary>
    /// Each screen under UI gets a Canvas, because Host treats a screen as shown when its Canvas is
    /// enabled. popup gets no Canvas, so Host lists each of its active children instead.
    /// </summary>
    static void BuildUI(GameObject ui)
    {
        var manager = ui.AddComponent<UIManager>();
        manager.soundOnSpr = new Sprite("soundOn");
        manager.soundOffSpr = new Sprite("soundOff");
        manager.costBtnUpSprite = Sprites("costUp", 3);
        manager.costBtnDownSprite = Sprites("costDown", 3);
        manager.otherBarSpr = new Sprite("otherBar");
        manager.playerBarSpr = new Sprite("playerBar");
        var t = ui.transform;
        Type text = typeof(Text), image = typeof(Image), button = typeof(Button), canvas = typeof(Canvas);

        var menu = Make("menu", t, canvas).transform;
        Make("playerNameInput", menu, typeof(InputField));
        Make("btn_start", menu, button);
        Make("btn_shop", menu, button);
        Make("btn_sound", menu, button, image);
        Make("btn_stat", menu, button);
        Make("btn_noAds", menu, button);
        Make("btn_vip", menu, button);
        Make("txt", Make("txt_addReward", menu, typeof(CanvasGroup)).transform, text);
        Make("img_vip", menu, image);

        var inGame = Make("inGame", t, canvas).transform;
        var playersInfo = Make("playersInfo", inGame).transform;
        // Ten name slots, as many as the player plus the spawner's MaxEnemiesOnScreen of 9.
        for (int i = 0; i < 10; i++) Make("name" + i, playersInfo, text, typeof(ObjectNameUI));
        Make("btn_stop", inGame, button);
        Make("txt_playerNum", inGame, text);
        Make("txt_loadPlayerName0", inGame, text, typeof(CanvasGroup));
        Make("txt_loadPlayerName1", inGame, text, typeof(CanvasGroup));
        Make("img_ready", inGame, image);
        Make("img_go", inGame, image);
        Make("slider_power", inGame, typeof(Slider));

        var result = Make("result", t, canvas).transform;
        var rank = Make("rank", result).transform;
        // Ten result rows, each holding its name text one level down, at rowN/name/txt_name.
        for (int i = 0; i < 10; i++)
        {
            var row = Make("row" + i, rank, image).transform;
            Make("txt_name", Make("name", row).transform, text);
            Make("img_level", row, image);
            Make("txt_level", row, text);
            Make("txt_money", row, text);
            Make("txt_rank", row, text);
            Make("img_levelDown", row, image);
            Make("img_levelUp", row, image);
        }
        // btn_noAds is made here as well as in menu; the two are told apart by path,
        // UI/menu/btn_noAds and UI/result/btn_noAds.
        foreach (var name in new[] { "btn_restart", "btn_ads2", "btn_ads3", "btn_ads5", "btn_noAds" }) Make(name, result, button);
        foreach (var name in new[] { "winEffects", "loseEffects" })
        {
            var effects = Make(name, result).transform;
            for (int i = 0; i < 3; i++) Make(name + i, effects, typeof(Animator));
        }
        var imgWin = Make("img_win", result, image).transform;
        for (int i = 0; i < 3; i++) Make("star" + i, imgWin, typeof(Animator));
        Make("txt_kills", result, text);

        var top = Make("top", t, canvas).transform;
        Make("txt", Make("money", top).transform, text);
        Make("txt", Make("level", top, image).transform, text);

        var shop = Make("shop", t, canvas).transform;
        // The shop's items sit four levels down, at UI/shop/itemList/Viewport/Content/itemN, one
        // item per skin.
        var content = Make("Content", Make("Viewport", Make("itemList", shop).transform).transform).transform;
        for (int i = 0; i < DataManager.SKIN_NUM; i++)
        {
            var item = Make("item" + i, content, button).transform;
            foreach (var name in new[] { "img_vip", "img_select", "img_lock", "img_skin" }) Make(name, item, image);
        }
        Make("btn_buy", shop, button, image);
        Make("btn_try", shop, button);
        Make("btn_select", shop, button);
        Make("btn_exit", shop, button);
        Make("img_selectedSkin", shop, image);
        var quest = Make("quest", shop).transform;
        Make("Slider", quest, typeof(Slider));
        Make("txt_quest", quest, text);
        Make("txt_progress", quest, text);
        Make("txt", Make("name", shop).transform, text);
        Make("txt_desc", shop, text);

        var stat = Make("stat", t, canvas).transform;
        Make("btn_exit", stat, button);
        var right = Make("right", stat).transform;
        foreach (var name in new[] { "totalPlay", "totalWin", "totalKill", "totalHit", "totalHitByEnemy", "bestLevel", "totallevelUp", "totallevelDown", "totalDistance" })
            Make(name, right, text);

        var popup = Make("popup", t).transform;
        Make("img_skin", Make("newSkin", popup).transform, image);
        var vip = Make("vip", popup).transform;
        Make("btn_buy", vip, button);
        Make("btn_close", vip, button);
        // img_fade is the only popup child made inactive here, so Host.Show leaves it out while
        // newSkin and vip are listed until something hides them.
        Make("img_fade", popup, image).SetActive(false);
    }

    /// <summary>
    /// Each call builds a new pair of prefabs, so the player, the rival and every floating object
    /// get their own splash and sink.
    /// </summary>
    static GameObject[] DeathEffects()
    {
        return new[] { Engine.MakePrefab(new GameObject("splash")), Engine.MakePrefab(new GameObject("sink")) };
    }

    /// <summary>What the player and the rival prefab share: sprite, sound, body, weapon and power effects.</summary>
    static void BuildFighter(GameObject fighter, string tag)
    {
        // The tag picks IceMapCtrl's branch when the fighter leaves the floe: Enemy calls
        // EnemyCtrl.OnDead, and Player calls PlayerCtrl.OnDead.
        fighter.tag = tag;
        fighter.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
        fighter.AddComponent<CustomAnim>();
        fighter.AddComponent<SpriteRenderer>();
        fighter.AddComponent<AudioSource>();
        fighter.AddComponent<Rigidbody2D>().drag = 1f;
        fighter.AddComponent<CircleCollider2D>().radius = 0.5f;
        fighter.AddComponent<Animator>();
        fighter.AddComponent<WalkingAnimationController>();
        var weapon = Make("Weapon", fighter.transform).transform;
        // blade must stay Weapon's first child, because AutoAttack reaches its box collider
        // through weapon.GetChild(0). The box hangs 1.2 units below the pivot and starts disabled,
        // so it touches nothing until a swing turns it on.
        var blade = Make("blade", weapon);
        blade.transform.localPosition = new Vector3(0, -1.2f, 0);
        var box = blade.AddComponent<BoxCollider2D>();
        box.size = new Vector2(0.5f, 1.6f);
        box.isTrigger = true;
        box.enabled = false;
        blade.AddComponent<Weapon>();
        Make("powerFullEffect", fighter.transform, typeof(Animator));
        Make("powerIdleEffect", fighter.transform);
    }

    /// <summary>
    /// The rival prefab the spawner copies: the shared fighter parts, EnemyCtrl's sounds and death
    /// effects, movement at speed 2, AutoAttack and a detect child.
    /// </summary>
    static GameObject RivalPrefab()
    {
        var rival = Engine.MakePrefab(new GameObject("Enemy"));
        BuildFighter(rival, "Enemy");
        var ctrl = rival.AddComponent<EnemyCtrl>();
        ctrl.OnHitSounds = new[] { new AudioClip("enemyHit", 0.3f) };
        ctrl.OnAttackSounds = new[] { new AudioClip("enemyAttack", 0.3f) };
        ctrl.swingSounds = new AudioClip("enemySwing", 0.2f);
        ctrl.plungeSound = new AudioClip("enemyPlunge", 0.5f);
        ctrl.OnDeadAnimation = DeathEffects();
        ctrl.OnDeadSprites = new[] { Engine.MakePrefab(new GameObject("deadSprite")) };
        rival.AddComponent<EnemyMovement>().MoveSpeed = 2f;
        rival.AddComponent<AutoAttack>();
        var detect = Make("detect", rival.transform);
        var circle = detect.AddComponent<CircleCollider2D>();
        // The detect trigger's radius of 5 is scaled by the fighter's 0.4, which gives 2 units in
        // the world. The body's radius is 0.5 times 0.4, or 0.2.
        circle.radius = 5f;
        circle.isTrigger = true;
        detect.AddComponent<DetectEnemy>();
        return rival;
    }

    static void BuildGame(GameObject game)
    {
        game.AddComponent<GameManager>();
        var t = game.transform;

        var player = Make("Player", t);
        BuildFighter(player, "Player");
        var ctrl = player.AddComponent<PlayerCtrl>();
        ctrl.OnHitSounds = new[] { new AudioClip("hit", 0.3f) };
        ctrl.OnAttackSounds = new[] { new AudioClip("attack", 0.3f) };
        ctrl.swingSounds = new AudioClip("swing", 0.2f);
        ctrl.plungeSound = new AudioClip("plunge", 0.5f);
        ctrl.OnDeadAnimation = DeathEffects();
        ctrl.killCount = player.AddComponent<KillCount>();
        player.AddComponent<LookAtMouse>();

        Make("MoveArrow", t, typeof(MoveArrow));

        var spawners = Make("Spawners", t);
        spawners.tag = "Spawner";
        var spawner = spawners.AddComponent<EnemySpawner>();
        spawner.Enemy = RivalPrefab();
        spawner.MaxEnemiesOnScreen = 9;
        // Ten spawn points 36 degrees apart on a ring of radius 2.5 around the origin, inside the
        // floe's edge at 4. point0 is at (2.5, 0) and point1 is near (2.02, 1.47).
        for (int i = 0; i < 10; i++)
        {
            float angle = i * 36f * Mathf.Deg2Rad;
            Make("point" + i, spawners.transform).transform.position = new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle)) * 2.5f;
        }

        var map = Make("Map", t, typeof(MapCtrl)).transform;
        var ice = Make("iceMap", map);
        ice.transform.localScale = new Vector3(FloeRadius * 2, FloeRadius * 2, 1);
        ice.AddComponent<CircleCollider2D>().isTrigger = true;
        ice.AddComponent<IceMapCtrl>();
        var subObject = Make("subObject", map).transform;
        // Four drifting pieces on SceneryLayer with drag 0.5; their layer is what lets
        // moveEffector push them.
        for (int i = 0; i < 4; i++)
        {
            var drift = Make("drift" + i, subObject, typeof(Rigidbody2D), typeof(CircleCollider2D));
            drift.layer = SceneryLayer;
            drift.GetComponent<Rigidbody2D>().drag = 0.5f;
        }
        var onObject = Make("onObject", map).transform;
        // Three floating objects tagged OnObject, so IceMapCtrl calls RemoveObj on one when it
        // leaves the floe.
        for (int i = 0; i < 3; i++)
        {
            var obj = Make("object" + i, onObject);
            obj.tag = "OnObject";
            obj.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
            obj.AddComponent<SpriteRenderer>();
            obj.AddComponent<Animator>();
            obj.AddComponent<Rigidbody2D>().drag = 1f;
            obj.AddComponent<CircleCollider2D>();
            var objCtrl = obj.AddComponent<OnObjectCtrl>();
            objCtrl.plungeSound = new AudioClip("objectPlunge", 0.5f);
            objCtrl.OnDeadAnimation = DeathEffects();
        }
        var effector = Make("moveEffector", map, typeof(SubObjectCtrl), typeof(AreaEffector2D));
        var push = effector.GetComponent<AreaEffector2D>();
        push.useColliderMask = true;
        // 1 << 8 is 256, a mask with only layer 8 set. The effector therefore acts on the drift
        // pieces and not on fighters or objects, which keep the default layer.
        push.colliderMask = 1 << SceneryLayer;
        var area = effector.AddComponent<BoxCollider2D>();
        // A 22 by 22 trigger box around the map's origin, much wider than the floe's 8-unit
        // diameter.
        area.size = new Vector2(22, 22);
        area.isTrigger = true;

        var effect = Make("Effect", t).AddComponent<EffectMaker>();
        // The materials follow eHitEffect's order, so index 0 is basic and index 3 is skul.
        effect.effectMats = new[] { new Material("basic"), new Material("parade"), new Material("polarBear"), new Material("skul") };
        var hit = Make("hit", effect.transform).transform;
        // Four particle children, hit0 to hit3, one for each eHitEffect kind.
        for (int i = 0; i < 4; i++) Make("hit" + i, hit, typeof(ParticleSystem), typeof(ParticleSystemRenderer));
    }
}
