// The game's one scene, built in code as the Unity scene would hold it (the scene file is not
// part of the sources): the persistent managers, the home, level and play screens, the ad test
// screen and the prefabs, with blank placeholder art (named sprites, clips, materials, skeletons)
// and every serialized field set, buttons wired as the scene wires them. Also what a player does
// to it (click, move, pause, the editor's context menu items) and what they see (Show).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using SelectLevel;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Holds the built world: the scene roots in load order, a cache of bullet prefabs by name and the
/// GameManager. Build creates it once per run. Click, Move, Pause and Menu then act on it, and Show
/// reads it.
/// </summary>
public class Scene
{
    // Layers: Player2's beam hits the enemy layer; enemy shots have one of their own.
    const int LAYER_ENEMY = 8, LAYER_ENEMY_SHOT = 9;
    /// <summary>
    /// Used for fields and for methods alike, so private serialized members and private
    /// context-menu methods are reachable.
    /// </summary>
    const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // Scene roots in load order; the level screen is saved inactive.
    readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// Prefabs asked for under the same name are built once and shared, so enemies and guns that
    /// name the same bullet reuse one object.
    /// </summary>
    readonly Dictionary<string, Bullet> bullets = new Dictionary<string, Bullet>();
    /// <summary>
    /// Assigned first in Load, because the home, level and play screens wire its methods into their
    /// buttons.
    /// </summary>
    GameManager game;

    /// <summary>
    /// Loads the scene in a fresh world, as a new process would, and runs its first frame.
    /// </summary>
    public static Scene Build(ModeGame mode)
    {
        // Statics are cleared before anything is built, so singletons and flags from an earlier
        // Build can't leak into this one.
        NewProcess();
        Scene scene = new Scene();
        scene.Load(mode);
        // Every root was created inactive, so no component woke while its fields were still being
        // set. Roots are switched on here in load order, leaving SelectLevel off until the game
        // opens it.
        foreach (GameObject root in scene.roots)
        {
            root.SetActive(root.name != "SelectLevel");
        }
        // One frame runs before the first command, so what the first Show or Click sees has
        // already started.
        Engine.Frame();
        return scene;
    }

    /// <summary>
    /// An empty world and the game's statics as a new process has them: as declared.
    /// </summary>
    static void NewProcess()
    {
        Engine.Reset();
        // Types whose names begin with "<" are skipped, and so are open generic types, whose
        // statics can't be set without closing them.
        foreach (Type type in typeof(GameManager).Assembly.GetTypes())
        {
            if (type.Name.StartsWith("<") || type.ContainsGenericParameters)
                continue;
            Type b = type.BaseType;
            // A closed generic base holds statics of its own (BaseSingleton<T>.instance).
            Type[] owners = b != null && b.IsGenericType && !b.ContainsGenericParameters ? new[] { type, b } : new[] { type };
            foreach (Type owner in owners)
                foreach (FieldInfo f in owner.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly)
                        f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        }
        // The one game static declared with a value other than its type's default.
        API.IsBannerShowing = true;
    }

    // ---- what a player does and sees

    /// <summary>
    /// Clicks the active button of that name (a path "Parent/Name" also works). The click lands
    /// in the next frame, after the Start of what the last one showed, as Unity's input does.
    /// An open panel of the play screen (pause, complete, revive, defeat, unlock) covers the
    /// play screen's other buttons.
    /// </summary>
    public bool Click(string name)
    {
        // The frame runs first, so objects the previous command showed have run Start before the
        // click reaches them, and a Click right after a Click still sees a frame pass.
        Engine.Frame();
        // Unity's GetComponentsInChildren without includeInactive skips inactive objects, so
        // hidden buttons are never matched. The first match in root order wins, which matters for
        // names shared across screens such as BtnHome.
        Button button = Buttons().FirstOrDefault(b => Matches(b.transform, name.Split('/')));
        if (!button)
        {
            Console.WriteLine("no active button " + name);
            return false;
        }
        Image image = button.GetComponent<Image>();
        // A button whose Image takes no raycasts is refused like a non-interactable one; a button
        // without an Image is judged by interactable alone.
        if (!button.interactable || image && !image.raycastTarget)
        {
            Console.WriteLine(name + " is not interactable");
            return false;
        }
        Transform play = Find("GamePlay").transform;
        // Only active panels are returned, and the NONE panel is left out, so the plain play view
        // never counts as covering anything.
        PanelUI[] open = play.GetComponentsInChildren<PanelUI>().Where(p => p._state != StateGamePlay.NONE).ToArray();
        // Covering applies only under GamePlay: with PanelPause open, Hud/BtnPause is refused
        // while PanelPause/BtnResume and any Home or TestAPI button still work.
        if (open.Length > 0 && Under(button.transform, play) && !open.Any(p => Under(button.transform, p.transform)))
        {
            Console.WriteLine(name + " is covered by " + open[0].name);
            return false;
        }
        // Listeners run at once; what they show is started by the frame at the beginning of the
        // next command.
        button.onClick.Invoke();
        return true;
    }

    /// <summary>
    /// The player touches (or drags to) that point of the screen and keeps holding.
    /// </summary>
    public void Move(float x, float y)
    {
        // Holding stays true, so the touch persists across later waits until another move replaces
        // it.
        Engine.Touch(new Vector3(x, y), true);
        Engine.Frame();
    }

    /// <summary>
    /// The app goes to the background (true) or comes back (false).
    /// </summary>
    public void Pause(bool paused)
    {
        // A frame follows, so pause handlers see the change before the next command runs.
        Engine.ApplicationPause(paused);
        Engine.Frame();
    }

    /// <summary>
    /// Runs a [ContextMenu] item on a component of the object, as the editor does, then prints
    /// that component's fields of simple types as the Inspector shows them.
    /// </summary>
    public bool Menu(string path, string item)
    {
        GameObject go = Find(path);
        // A path that finds nothing gives an empty component list, so the call ends with the "no
        // menu item" message instead of throwing.
        foreach (MonoBehaviour m in go ? go.GetComponents<MonoBehaviour>() : new MonoBehaviour[0])
            foreach (MethodInfo method in m.GetType().GetMethods(FIELDS))
                if (method.GetCustomAttribute<ContextMenu>()?.menuItem == item)
                {
                    method.Invoke(m, null);
                    // Only public or [SerializeField] fields without [HideInInspector] and of
                    // primitive or string type are listed. Invariant formatting keeps decimals
                    // with a dot.
                    Console.WriteLine(go.name + ": " + string.Join(", ", m.GetType().GetFields(FIELDS)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(HideInInspector))
                            && (f.FieldType.IsPrimitive || f.FieldType == typeof(string)))
                        .Select(f => FormattableString.Invariant($"{f.Name} {f.GetValue(m)}"))));
                    return true;
                }
        Console.WriteLine("no menu item \"" + item + "\" on " + path);
        return false;
    }

    /// <summary>
    /// One line per active object that shows something: its Text, Image sprite and Button. Then
    /// one per object drawn on the field (a sprite, a skeleton, a line) with its sprite or current
    /// animation and its position, and one for the music and the effects playing now.
    /// </summary>
    public string Show()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject root in roots)
            foreach (Transform t in root.GetComponentsInChildren<Transform>())
            {
                List<string> parts = new List<string>();
                Text text = t.GetComponent<Text>();
                if (text && text.enabled)
                    parts.Add("\"" + text.text.Replace("\n", " / ") + "\"");
                Image image = t.GetComponent<Image>();
                if (image && image.enabled)
                    parts.Add("image " + (image.sprite ? image.sprite.name : "none") + Tint(image.color));
                Button button = t.GetComponent<Button>();
                if (button && button.enabled)
                    parts.Add(button.interactable ? "button" : "button (not interactable)");
                // An object with none of the three components, or only disabled ones, prints
                // nothing.
                if (parts.Count > 0)
                    sb.AppendLine(t.name + ": " + string.Join(", ", parts));
            }
        // The sort by field name, then top to bottom, then left to right gives the same order on
        // every run whatever order the world returns.
        foreach (Component c in UnityEngine.Object.FindObjectsOfType<Component>()
            .Where(c => c is SpriteRenderer || c is SkeletonAnimation || c is LineRenderer)
            .OrderBy(c => FieldName(c.transform)).ThenByDescending(c => c.transform.position.y).ThenBy(c => c.transform.position.x))
        {
            Sprite sprite = (c as SpriteRenderer)?.sprite;
            // A SpriteRenderer with no sprite and a LineRenderer get no art word; a skeleton shows
            // its current animation name.
            string art = sprite ? sprite.name : (c as SkeletonAnimation)?.AnimationName;
            Vector3 p = c.transform.position;
            // Positions are world positions to one decimal, for example "Shield (0.0, -4.0)".
            sb.AppendLine(FieldName(c.transform) + (art != null ? " " + art : string.Empty) + FormattableString.Invariant($" ({p.x:0.0}, {p.y:0.0})"));
        }
        // The music source is read by reflection because SoundBG may not be public. Effects are
        // every other source that is playing, and identical descriptions are printed once.
        AudioSource music = (AudioSource)typeof(SoundManager).GetField("SoundBG", FIELDS).GetValue(SoundManager.instance);
        IEnumerable<AudioSource> effects = UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a != music && a.isPlaying);
        sb.AppendLine("Sound: music " + Audio(music) + "; effects " + (effects.Any() ? string.Join(", ", effects.Select(Audio).Distinct()) : "none"));
        return sb.ToString();
    }

    // An object on the field by its name, and its parent's where it is a part of one.
    string FieldName(Transform t)
    {
        // Player/Shield prints as "Player/Shield" because Player is not a root, while Player
        // itself, whose parent GamePlay is a root, prints as "Player".
        return t.parent && !roots.Contains(t.parent.gameObject) ? t.parent.name + "/" + t.name : t.name;
    }

    static string Audio(AudioSource source)
    {
        // A missing source or a source without a clip shows as "none"; a muted clip still shows,
        // marked "(muted)".
        return source && source.clip ? source.clip.name + (source.mute ? " (muted)" : string.Empty) : "none";
    }

    static string Tint(Color c)
    {
        // Opaque white prints nothing; anything else prints each channel with up to two decimals,
        // for example " (color 0.5,0.5,0.5,1)".
        return c.r == 1 && c.g == 1 && c.b == 1 && c.a == 1 ? string.Empty : FormattableString.Invariant($" (color {c.r:0.##},{c.g:0.##},{c.b:0.##},{c.a:0.##})");
    }

    IEnumerable<Button> Buttons()
    {
        // Only buttons on active objects under the scene roots with the component enabled;
        // interactable is checked later by Click.
        return roots.SelectMany(r => r.GetComponentsInChildren<Button>()).Where(b => b.enabled);
    }

    static bool Under(Transform t, Transform parent)
    {
        // The start transform itself counts, so a panel is "under" itself.
        for (; t; t = t.parent)
            if (t == parent)
                return true;
        return false;
    }

    static bool Matches(Transform t, string[] names)
    {
        // Names are matched from the end: the last against t, each earlier one against the next
        // parent up. A path need not reach a root, so "PanelPause/BtnHome" picks the pause panel's
        // BtnHome over SelectLevel/BtnHome.
        for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
            if (t == null || t.name != names[i])
                return false;
        return true;
    }

    /// <summary>
    /// The scene object at that name or path ("Parent/Name"), active or not.
    /// </summary>
    public GameObject Find(string path)
    {
        string[] names = path.Split('/');
        // Unlike Buttons, inactive objects are included, so Menu and Get can reach the closed
        // SelectLevel screen. The result is null when nothing matches.
        return roots.SelectMany(r => r.GetComponentsInChildren<Transform>(true)).FirstOrDefault(t => Matches(t, names))?.gameObject;
    }

    public T Get<T>(string path)
    {
        // When Find returns null this throws, and Program prints that as the command's error.
        return Find(path).GetComponent<T>();
    }

    // ---- building blocks

    GameObject Root(string name)
    {
        GameObject go = Go(name, null);
        // The order of addition is the load order that Build activates in and Show lists in.
        roots.Add(go);
        return go;
    }

    /// <summary>
    /// A prefab: an object that is never shown itself, only copied.
    /// </summary>
    static GameObject Prefab(string name)
    {
        // Having no parent, it stays inactive and is never added to roots, so Click, Find and the
        // first part of Show never see it.
        return Go(name, null);
    }

    static GameObject Go(string name, GameObject parent, float x = 0, float y = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        // Created inactive so components added next don't wake before their fields are set. A
        // child takes its requested active state once parented, while a parentless object waits
        // for Build.
        go.SetActive(false);
        if (parent)
        {
            go.transform.SetParent(parent.transform);
            go.SetActive(active);
        }
        // Set after parenting, so the position is relative to the parent.
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    static void Set(object target, string field, object value)
    {
        // Reaches private serialized fields by name. A name the type lacks makes GetField return
        // null and this line throw.
        target.GetType().GetField(field, FIELDS).SetValue(target, value);
    }

    static Sprite Art(string name)
    {
        // Such a sprite carries only its name, which is what Show prints.
        return new Sprite { name = name };
    }

    static Sprite[] Arts(params string[] names)
    {
        return names.Select(Art).ToArray();
    }

    static SkeletonAnimation Skeleton(GameObject go, string name, params SkeletonDataAsset.AnimationEvents[] events)
    {
        SkeletonAnimation skeleton = Add<SkeletonAnimation>(go);
        // Each skeleton gets its own data asset, named for lookups, whose event list pairs an
        // animation with the event names raised while it plays.
        skeleton.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        skeleton.skeletonDataAsset.name = name;
        skeleton.skeletonDataAsset.events.AddRange(events);
        return skeleton;
    }

    static Text Label(string name, GameObject parent, string text, bool active = true)
    {
        Text label = Add<Text>(Go(name, parent, 0, 0, active));
        label.text = text;
        return label;
    }

    static Image Picture(string name, GameObject parent, string sprite)
    {
        Image image = Add<Image>(Go(name, parent));
        image.sprite = Art(sprite);
        return image;
    }

    static Button Btn(string name, GameObject parent, string sprite, UnityAction onClick = null)
    {
        Image image = Picture(name, parent, sprite);
        Button button = Add<Button>(image.gameObject);
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    static T Panel<T>(string name, GameObject parent, StateGamePlay state) where T : PanelUI
    {
        // Panels start inactive and are tagged with the play state they stand for, which Click
        // uses to decide what covers what.
        T panel = Add<T>(Go(name, parent, 0, 0, false));
        panel._state = state;
        return panel;
    }

    /// <summary>
    /// A bullet prefab (one per name): flies at speed, hurts the other side.
    /// </summary>
    Bullet BulletPrefab(string name, Type type, bool isPlayer, float speed, float damage = 1)
    {
        // A second request under a known name returns the first prefab unchanged, ignoring the new
        // type, speed and damage.
        if (bullets.TryGetValue(name, out Bullet known))
            return known;
        GameObject go = Prefab(name);
        // Player bullets stay on the default layer; enemy bullets go on the enemy-shot layer.
        go.layer = isPlayer ? 0 : LAYER_ENEMY_SHOT;
        Add<CircleCollider2D>(go).radius = 0.15f;
        Bullet bullet = (Bullet)go.AddComponent(type);
        bullet.isPlayer = isPlayer;
        bullet._speed = speed;
        bullet._damage = damage;
        bullet.SpriteRender = Add<SpriteRenderer>(Go("Sprite", go));
        bullet.SpriteRender.sprite = Art(name.ToLowerInvariant());
        return bullets[name] = bullet;
    }

    // ---- the scene

    void Load(ModeGame mode)
    {
        GameObject gm = Root("GameManager");
        game = Add<GameManager>(gm);
        game._modeGame = mode;
        // Each sprite pair is listed as on, then off.
        game._settings = new GameManager.Settings { spritesSound = Arts("sound_on", "sound_off"), spritesMusic = Arts("music_on", "music_off") };

        SoundManager sound = Add<SoundManager>(Root("SoundManager"));
        // Every public AudioClip field of SoundManager gets a clip named after the field, so
        // Show's sound line names the field that plays.
        foreach (FieldInfo f in typeof(SoundManager).GetFields())
            if (f.FieldType == typeof(AudioClip))
                f.SetValue(sound, new AudioClip { name = f.Name });
        // The gameplay music list is an array rather than single clip fields, so the loop above
        // skips it and it is filled here.
        sound.audioGamePlays = new[] { new AudioClip { name = "gameplay1" }, new AudioClip { name = "gameplay2" } };

        API api = Add<API>(Root("API"));
        api.IsEnableDebug = true;
        api.IsShowFullOnPause = true;
        api.IsUseRemoteData = true;
        api.AndroidApiInfor = new ApiInfor { UnityId = "3456789", StoreLink = "7123456789012345678", BundleId = "com.example.spaceshooter" };
        api.IosApiInfor = new ApiInfor { UnityId = "3456790", StoreLink = "https://apps.apple.com/developer/id1234567", BundleId = "id1234568" };

        LoadEnemies(Root("EnemyManager"));

        GameObject home = Root("Home");
        SceneGame homeScreen = Add<SceneGame>(home);
        homeScreen._state = StateScene.HOME;
        Label("TxtTitle", home, "SPACE SHOOTER");
        // The home screen's only button leads to level selection through GameManager.
        Btn("BtnPlay", home, "button_play", game.OnClickLevel);

        GamePlayManager play = LoadPlay(Root("GamePlay"));
        SelectLevelManager select = LoadSelectLevel(Root("SelectLevel"));
        // The three screens are handed to GameManager in this order: home, level selection, play.
        game.scenes = new SceneGame[] { homeScreen, select, play };

        GameObject ads = Root("TestAPI");
        TestAPI test = Add<TestAPI>(ads);
        test.TxtStatus = Label("TxtStatus", ads, string.Empty);
        // Each test button calls the TestAPI method of the same name, with TxtStatus as its output
        // label.
        Btn("BtnShowBanner", ads, "button", test.ShowBanner);
        Btn("BtnHideBanner", ads, "button", test.HideBanner);
        Btn("BtnShowFull", ads, "button", test.ShowFull);
        Btn("BtnShowReward", ads, "button", test.ShowReward);
        Btn("BtnGotoGame", ads, "button", test.GotoGame);
        Btn("BtnGotoStore", ads, "button", test.GotoStore);
        Btn("BtnShowFullMore", ads, "button", test.ShowFullMore);
    }

    SelectLevelManager LoadSelectLevel(GameObject root)
    {
        // The level data component sits on the same object as the manager.
        Add<SelectLevelData>(root);
        SelectLevelManager level = Add<SelectLevelManager>(root);
        level._state = StateScene.SELECTLEVEL;
        level.txtCoin = Label("TxtCoin", root, "0");
        level.btnSound = Btn("BtnSound", root, "sound_on", null);
        level.btnMusic = Btn("BtnMusic", root, "music_on", null);
        Btn("BtnHome", root, "button_home", game.OnClickHome);

        GameObject map = Go("Map", root);
        // Built with a RectTransform because the cast below needs one; Go would give a plain
        // Transform.
        GameObject content = new GameObject("Content", typeof(RectTransform));
        content.transform.SetParent(map.transform);
        level._content = (RectTransform)content.transform;
        MapLevel mapLevel = Add<MapLevel>(Go("MapLevel1", content));
        mapLevel.idMap = 1;
        mapLevel.start = 1;
        int count = 0;
        // Levels are counted by loading Maps/Map1, Maps/Map2 and so on until one is missing. With
        // three maps, Level1 to Level3 sit at y 0, 1.5 and 3 and count is 3; with no Map1 there
        // are no level buttons.
        while (Resources.Load<DataMap>("Maps/Map" + (count + 1)))
        {
            count++;
            GameObject go = Go("Level" + count, mapLevel.gameObject, 0, 1.5f * (count - 1));
            Image image = Add<Image>(go);
            image.sprite = Art("level_locked");
            ButtonLevel button = Add<ButtonLevel>(go);
            button._idMap = mapLevel.idMap;
            button._idLevel = count;
            // The level button's fields are private, so they are filled by name.
            Set(button, "imgButton", image);
            Set(button, "btn", Add<Button>(go));
            Set(button, "txtLevel", Label("TxtLevel", go, count.ToString()));
            GameObject stars = Go("Stars", go);
            Set(button, "trnStar", stars.transform);
            Set(button, "Stars", Enumerable.Range(1, 3).Select(i => Picture("Star" + i, stars, "star_off")).ToArray());
        }
        mapLevel.count = count;
        level.goMap = map;
        level.goEndless = Go("Endless", root);
        Label("TxtEndless", level.goEndless, "ENDLESS");
        level.txtHighScore = Label("TxtHighScore", root, string.Empty);

        // Three ship pictures and three page dots, one per ship, stored as lists.
        Set(level, "character", Enumerable.Range(1, 3).Select(i => Picture("Ship" + i, root, "ship" + i).gameObject).ToList());
        Set(level, "dots", Enumerable.Range(1, 3).Select(i => Picture("Dot" + i, root, "dot_off")).ToList());
        // Each sprite pair is listed in the order the names give: open then locked, on then off.
        level._spritesButtonLevel = Arts("level_open", "level_locked");
        level._spritesStar = Arts("star_on", "star_off");
        level._spritesDot = Arts("dot_on", "dot_off");
        // Five power pictures, all with the same sprite.
        level.damagerLevels = Enumerable.Range(1, 5).Select(i => Picture("Power" + i, root, "power")).ToArray();
        Btn("BtnPrev", root, "arrow_left", level.OnClickPrev);
        Btn("BtnNext", root, "arrow_right", level.OnClickNext);
        level.txtUnlockLevel = Label("TxtUnlockLevel", root, string.Empty);
        // The unlock price label is a child of the coin picture.
        level.txtCoinUnlock = Label("TxtCoinUnlock", Picture("CoinUnlock", root, "coin").gameObject, string.Empty);
        level.btnUnlock = Btn("BtnUnlock", root, "button_unlock", null);
        level.btnFight = Btn("BtnFight", root, "button_fight", game.OnClickFight);
        return level;
    }

    GamePlayManager LoadPlay(GameObject root)
    {
        GamePlayManager play = Add<GamePlayManager>(root);
        play._state = StateScene.GAMEPLAY;

        GameObject background = Go("Background", root);
        MoveBackground move = Add<MoveBackground>(background);
        MeshRenderer mesh = Add<MeshRenderer>(background);
        // Three background materials, with the first shown from the start.
        Material[] materials = Enumerable.Range(1, 3).Select(i => new Material { name = "background" + i }).ToArray();
        mesh.material = materials[0];
        Set(move, "_settings", new MoveBackground.Settings { ArrMaterialBackground = materials, MeshRendererBackground = mesh });
        play.background = move;

        LoadPlayer(root);

        // The panel of the NONE state holds nothing: the play itself shows.
        PanelUI none = Panel<PanelUI>("PanelPlay", root, StateGamePlay.NONE);
        GameObject hud = Go("Hud", root);
        play.txtLevel = Label("TxtLevel", hud, string.Empty);
        play.txtScore = Label("TxtScore", hud, string.Empty);
        play.txtCoin = Label("TxtCoin", hud, string.Empty);
        Btn("BtnPause", hud, "button_pause", play.OnClickPause);
        play.goPvP = Label("PvP", root, "PvP", false).gameObject;

        // The boss warning starts hidden.
        GameObject warningGo = Go("BossWarning", root, 0, 0, false);
        BossWarning warning = Add<BossWarning>(warningGo);
        Set(warning, "canvasGroup", Add<CanvasGroup>(warningGo));
        warning.imgWarning1 = Add<RawImage>(Go("WarningStrip1", warningGo));
        warning.imgWarning2 = Add<RawImage>(Go("WarningStrip2", warningGo));
        warning.imgWarning = Picture("Warning", warningGo, "warning_boss");

        GameObject mapGo = Go("LoadMap", root);
        LoadMap loadMap = Add<LoadMap>(mapGo);
        // Start points that waves name by posStart: a grid of three columns and two rows at the top.
        loadMap._listPos = new List<LoadMap.PosInit>();
        // x 1 to 3 gives local x -2, 0 and 2; y 1 and 2 give local y 5 and 3.5. For example,
        // Start3_1 sits at (2, 5).
        for (int y = 1; y <= 2; y++)
            for (int x = 1; x <= 3; x++)
                loadMap._listPos.Add(new LoadMap.PosInit { Pos = new Vector2Int(x, y), Target = Go("Start" + x + "_" + y, mapGo, 2f * (x - 2), 6.5f - 1.5f * y).transform });
        loadMap.bossWarning = warning;
        // The boss death effect starts hidden.
        loadMap.effBossDie = Go("EffBossDie", root, 0, 0, false);
        Add<ParticleSystem>(loadMap.effBossDie);
        play.loadMap = loadMap;

        PanelPause pause = Panel<PanelPause>("PanelPause", root, StateGamePlay.PAUSE);
        GameObject pauseGo = pause.gameObject;
        Label("TxtPause", pauseGo, "PAUSE");
        pause.btnSound = Btn("BtnSound", pauseGo, "sound_on", null);
        pause.btnMusic = Btn("BtnMusic", pauseGo, "music_on", null);
        // Resume leaves the pause panel through SetDefault.
        Btn("BtnResume", pauseGo, "button_resume", play.SetDefault);
        Btn("BtnHome", pauseGo, "button_home", game.OnClickHome);

        PanelComplete complete = Panel<PanelComplete>("PanelComplete", root, StateGamePlay.COMPLETE);
        GameObject completeGo = complete.gameObject;
        Label("TxtComplete", completeGo, "LEVEL COMPLETE");
        complete.stars = Enumerable.Range(1, 3).Select(i => Picture("Star" + i, completeGo, "star_off")).ToArray();
        // Listed off first, then on, unlike the level screen's on-then-off order.
        complete.spriteStars = Arts("star_off", "star_on");
        GameObject effect = Go("EffectComplete", completeGo);
        complete.effectComplete = Add<EffectComplete>(effect);
        complete.effectComplete.stars = Enumerable.Range(1, 3).Select(i => Picture("StarFx" + i, effect, "star_big").gameObject).ToArray();
        complete.txtStars = Label("TxtStars", completeGo, string.Empty);
        complete.txtScore = Label("TxtScore", completeGo, string.Empty);
        complete.txtCoin = Label("TxtCoin", completeGo, string.Empty);
        complete.spritesBoxs = Arts("box_closed", "box_open");
        complete.boxs = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            Image box = Picture("Box" + (i + 1), completeGo, "box_closed");
            // box is declared inside the loop, so each listener captures its own box, and clicking
            // Box2 opens Box2.
            Add<Button>(box.gameObject).onClick.AddListener(() => complete.OpenBox(box));
            complete.boxs[i] = box;
        }
        complete.openBox = Picture("OpenBox", completeGo, "box_light").gameObject;
        complete.txtValue = Label("TxtValue", completeGo, string.Empty, false);
        Btn("BtnDoubleReward", completeGo, "button_video", complete.OnClickDoubleReward);
        Btn("BtnContinue", completeGo, "button_next", game.OnClickLevel);

        PanelMoreLive more = Panel<PanelMoreLive>("PanelMoreLive", root, StateGamePlay.MORELIVE);
        GameObject moreGo = more.gameObject;
        Label("TxtContinue", moreGo, "CONTINUE?");
        more.txtTime = Label("TxtTime", moreGo, "6");
        more.btnShowVideo = Btn("BtnShowVideo", moreGo, "button_video", more.OnClickWatchVideo);
        // Set before the price label below, which copies it as text once and won't follow later
        // changes.
        more.NumCoin = 150;
        more.buttonCoin = Btn("BtnCoin", moreGo, "button_coin", more.OnClickUseCoin);
        Label("TxtPrice", more.buttonCoin.gameObject, more.NumCoin.ToString());
        Btn("BtnSkip", moreGo, "button_skip", more.OnClickSkip);

        PanelDeafeated defeat = Panel<PanelDeafeated>("PanelDeafeated", root, StateGamePlay.DEAFEATED);
        GameObject defeatGo = defeat.gameObject;
        Label("TxtGameOver", defeatGo, "GAME OVER");
        defeat.txtCoin = Label("TxtCoin", defeatGo, string.Empty);
        Btn("BtnMoreLive", defeatGo, "button_revive", defeat.OnClickMoreLive);
        defeat.btnLevel = Btn("BtnLevel", defeatGo, "button_level", game.OnClickLevel);
        defeat.btnHome = Btn("BtnHome", defeatGo, "button_home", game.OnClickHome);
        // The defeat panel's Home button starts hidden.
        defeat.btnHome.gameObject.SetActive(false);
        // The defeat and continue panels refer to each other.
        defeat.panelMoreLive = more;
        more.panelDeafeated = defeat;

        PanelUnlock unlock = Panel<PanelUnlock>("PanelUnlock", root, StateGamePlay.UNLOCK);
        GameObject unlockGo = unlock.gameObject;
        Label("TxtUnlock", unlockGo, "UNLOCK THIS SHIP?");
        Btn("BtnYes", unlockGo, "button_yes", unlock.OnClickYes);
        Btn("BtnNo", unlockGo, "button_no", unlock.OnClickNo);

        // Listed in the order NONE, PAUSE, COMPLETE, MORELIVE, DEAFEATED, UNLOCK, matching each
        // panel's _state.
        play.panelsGamePlay = new PanelUI[] { none, pause, complete, more, defeat, unlock };

        GameObject item = Prefab("Item");
        Add<CircleCollider2D>(item).radius = 0.4f;
        play.prefab = Add<Item>(item);
        // The settings are written through one object reference and then assigned back, which
        // keeps the writes whether Settings is a class or a struct.
        object settings = play.prefab._settings;
        // One sprite per TypeBonus name in enum order, each named "item_" plus the lower-cased
        // name.
        Set(settings, "SpritesBonus", Enum.GetNames(typeof(TypeBonus)).Select(n => Art("item_" + n.ToLowerInvariant())).ToArray());
        Set(settings, "SpritesSpecial", Arts("special1", "special2", "special3"));
        Set(settings, "SpriteRender", Add<SpriteRenderer>(Go("Sprite", item)));
        play.prefab._settings = (Item.Settings)settings;

        GameObject coin = Prefab("Coin");
        Add<CircleCollider2D>(coin).radius = 0.3f;
        Add<SpriteRenderer>(coin).sprite = Art("coin");
        play.prefabCoin = Add<Coin>(coin);

        play.prefabScore = Add<Score>(Prefab("Score"));
        play.prefabScore.txtScore = Label("TxtScore", play.prefabScore.gameObject, string.Empty);

        // The ice block prefab draws its sprite on its own object, not on a child.
        GameObject ice = Prefab("BulletPet2Effect");
        play.prefabBulletPet2 = Add<BulletPet2Effect>(ice);
        play.prefabBulletPet2.spriteRender = Add<SpriteRenderer>(ice);
        play.prefabBulletPet2.spriteRender.sprite = Art("ice_block");
        return play;
    }

    void LoadPlayer(GameObject root)
    {
        // The ship starts at y -4 and is tagged Player.
        GameObject ship = Go("Player", root, 0, -4);
        ship.tag = "Player";
        Add<BoxCollider2D>(ship).size = new Vector2(0.5f, 0.5f);
        PlayerController player = Add<PlayerController>(ship);

        Player1 p1 = Ship<Player1>(ship, "Player1", new Color(0.3f, 0.8f, 1));
        p1.trnGun = Go("Gun", p1.gameObject, 0, 0.6f).transform;
        p1.bullet = BulletPrefab("BulletPlayer1", typeof(Bullet), true, 12);
        p1.TimeAttack = 0.25f;
        // Bullet levels: 1, 2, 3, then 5 bullets; the angle leans left when positive.
        p1._settings = new[] { new[] { 0f }, new[] { 4f, -4f }, new[] { 10f, 0, -10f }, new[] { 20f, 10f, 0, -10f, -20f } }
            .Select(level => new Player1.Settings
            {
                LevelsBulletPlayer1 = level.Select(a => new InfoSpawBulletPlayer { Pos = new Vector3(-a / 50f, 0), Angle = a, Damage = 1, Sprite = Art("bullet_player1") }).ToList()
            }).ToArray();

        Player2 p2 = Ship<Player2>(ship, "Player2", new Color(1, 0.9f, 0.3f));
        // A mask with only the enemy layer's bit set: 1 << 8 is 256.
        p2._mask = 1 << LAYER_ENEMY;
        p2.trnTarget = Go("Target", p2.gameObject, 0, 8).transform;
        // Damage a frame while the beam touches.
        p2.DamageLevels = new[] { 0.05f, 0.07f, 0.09f, 0.12f };
        p2._lighnings = Enumerable.Range(1, 2).Select(i =>
        {
            GameObject bolt = Go("Lightning" + i, p2.gameObject);
            Add<LineRenderer>(bolt).positionCount = 2;
            return Add<LightningBoltScript>(bolt);
        }).ToArray();
        // Both lightning effects start hidden.
        p2._effectsLighning = new[] { Go("LightningFx1", p2.gameObject, 0, 0.6f, false), Go("LightningFx2", p2.gameObject, 0, 0.6f, false) };
        p2.audioSource = Add<AudioSource>(p2.gameObject);
        p2.audioSource.clip = new AudioClip { name = "lightning" };
        p2.audioSource.loop = true;
        p2.gun = Go("Gun", p2.gameObject, 0, 0.6f, false);

        Player3 p3 = Ship<Player3>(ship, "Player3", new Color(1, 0.4f, 0.8f));
        p3._trnGun = Go("Gun", p3.gameObject, 0, 0.6f).transform;
        p3.bullet3 = (Bullet3)BulletPrefab("BulletPlayer3", typeof(Bullet3), true, 10);
        p3._timeAttack = 0.3f;
        // Type1 flies at its angle; Type2 swerves from the first angle to the second.
        p3._settings = new[] { new[] { 0f, 0 }, new[] { 0f, 0, 30, 5, -30, -5 }, new[] { 8f, 8, -8, -8, 30, 5, -30, -5 } }
            .Select(level => new Player3.Settings
            {
                LevelsBulletPlayer3 = Enumerable.Range(0, level.Length / 2).Select(i => new Player3.InfoSpawBulletPlayer3
                {
                    TypeBullet3 = level[2 * i] == level[2 * i + 1] ? Player3.TypeBullet3.Type1 : Player3.TypeBullet3.Type2,
                    Sprite = Art("bullet_player3"),
                    Damage = 1.2f,
                    Pos = new Vector3(-level[2 * i] / 100f, 0),
                    Quaternions = new[] { level[2 * i], level[2 * i + 1] }
                }).ToList()
            }).ToArray();
        player.characters = new Character[] { p1, p2, p3 };

        // One pet bullet prefab serves both pets; its two entries describe a shooting shot and a
        // freezing one.
        BulletPet petBullet = (BulletPet)BulletPrefab("BulletPet", typeof(BulletPet), true, 10);
        petBullet.InfoBulletPets = new[]
        {
            new BulletPet.InfoBulletPet { Speed = 10, Damage = 1, Sprite = Art("bullet_pet1"), TypeAttackPet = TypeAttackPet.Shoot },
            new BulletPet.InfoBulletPet { Speed = 5, Damage = 0.5f, Sprite = Art("bullet_pet2"), TypeAttackPet = TypeAttackPet.Freeze }
        };
        player.pets = new[] { TypePet.Pet1, TypePet.Pet2 }.Select(type =>
        {
            // Pet1 sits at x -1 and the other pet at x 1. Both start hidden, and each skeleton is
            // named from the enum's numeric value plus one.
            GameObject go = Go(type.ToString(), ship, type == TypePet.Pet1 ? -1 : 1, -0.3f, false);
            Pet pet = Add<Pet>(go);
            pet._typePet = type;
            pet._skAni = Skeleton(go, "pet" + ((int)type + 1));
            pet._trnGun = Go("Gun", go, 0, 0.4f).transform;
            pet._bulletPet = petBullet;
            pet.LifeTimeDefault = 10;
            pet.TimeAttack = 0.5f;
            return pet;
        }).ToArray();

        GameObject bonusGo = Go("AttackBulletBonus", ship, 0, 0.5f);
        AttackBulletBonus bonus = Add<AttackBulletBonus>(bonusGo);
        // The four bonus bullets differ only in type, speed and damage; the fourth is slower (8)
        // but deals 5.
        bonus.bullet1 = (BulletBonus1)BulletPrefab("BulletBonus1", typeof(BulletBonus1), true, 12);
        bonus.bullet2 = (BulletBonus2)BulletPrefab("BulletBonus2", typeof(BulletBonus2), true, 12);
        bonus.bullet3 = (BulletBonus3)BulletPrefab("BulletBonus3", typeof(BulletBonus3), true, 14);
        bonus.bullet4 = (BulletBonus4)BulletPrefab("BulletBonus4", typeof(BulletBonus4), true, 8, 5);
        bonus.SkeAniWing = Skeleton(Go("Wing", bonusGo), "wing");
        player.attackBulletBonus = bonus;

        PlayerAttackBulletBonus timed = Add<PlayerAttackBulletBonus>(ship);
        // The timed bonus shoots from Player1's gun transform.
        timed._trnGun = p1.trnGun;
        timed.attackBulletBonus = bonus;

        // The shield and the upgrade effect start hidden.
        player.shield = Go("Shield", ship, 0, 0, false);
        Add<SpriteRenderer>(player.shield).sprite = Art("shield");
        player.effectItem = Go("EffectItem", ship, 0, 0, false);
        Add<SpriteRenderer>(player.effectItem).sprite = Art("effect_upgrade");
    }

    static T Ship<T>(GameObject ship, string name, Color wing) where T : Character
    {
        // Hidden until PlayerController.Init shows the chosen ship.
        GameObject go = Go(name, ship, 0, 0, false);
        T character = Add<T>(go);
        character.skAni = Skeleton(go, name.ToLowerInvariant());
        // Each ship's bullet effect is a separate prefab, outside the scene.
        character.effBullet = Add<ParticleSystem>(Prefab("EffBullet" + name));
        character.colorWing = wing;
        return character;
    }

    void LoadEnemies(GameObject root)
    {
        EnemyManager manager = Add<EnemyManager>(root);
        // The number n is stored at index n - 1 and cast to TypeEnemy n - 1, so index and type
        // stay aligned even where an entry is null.
        manager.enemyPrefabs = Enumerable.Range(1, 26).Select(EnemyPrefab).ToArray();
        // One boss prefab per TypeBoss name, in enum order.
        manager.bossPrefabs = Enum.GetNames(typeof(TypeBoss)).Select(BossPrefab).ToArray();

        GameObject die = Prefab("EnemyEffectDie");
        manager.prefabEnemyDie = Add<EnemyEffectDie>(die);
        manager.prefabEnemyDie.particle = Add<ParticleSystem>(die);

        GameObject strike = Prefab("Enemy1Attack");
        strike.tag = "EnemyAttack";
        // The melee strike is on the enemy-shot layer and tagged like the boss laser.
        strike.layer = LAYER_ENEMY_SHOT;
        manager.prefabEnemy1Attack = Add<Enemy1Attack>(strike);
        Add<SpriteRenderer>(strike).sprite = Art("enemy1_attack");
        manager.prefabEnemy1Attack.circleCollider2D = Add<CircleCollider2D>(strike);
        manager.prefabEnemy1Attack.minSize = 1;
        manager.prefabEnemy1Attack.maxSize = 1.5f;

        manager.BulletEnemy4Manager = Gun(root, "BulletEnemy4");
        manager.BulletEnemy5Manager = Gun(root, "BulletEnemy5");
        manager.BulletEnemy6Manager = Gun(root, "BulletEnemy6");
        manager.BulletEnemy8Manager = Gun(root, "BulletEnemy8");
    }

    BulletManager Gun(GameObject root, string name)
    {
        BulletManager gun = Add<BulletManager>(Go(name, root));
        // Each gun gets its own enemy bullet prefab named like the gun, at speed 3.
        gun._bullet = BulletPrefab(name, typeof(Bullet), false, 3);
        return gun;
    }

    /// <summary>
    /// The prefab of enemy n (null for the numbers the game has no class for): its Spine names
    /// come from its fields ("STATE_ATTACK" plays "attack"), its guns and bullets likewise, and its
    /// placeholder skeleton raises the enemy's attack events in the "attack" animation.
    /// </summary>
    Enemy EnemyPrefab(int n)
    {
        // Looked up by plain name in the game's assembly, so only a global-namespace class Enemy1,
        // Enemy2 and so on qualifies.
        Type type = typeof(Enemy).Assembly.GetType("Enemy" + n);
        if (type == null)
            return null;
        GameObject go = Prefab("Enemy" + n);
        go.layer = LAYER_ENEMY;
        Add<BoxCollider2D>(go);
        Enemy enemy = (Enemy)go.AddComponent(type);
        enemy._type = (TypeEnemy)(n - 1);
        enemy.trnCenter = Go("Center", go).transform;
        enemy.colorDie = new Color(1, 0.5f, 0.2f);
        List<string> events = new List<string>();
        // Only public instance fields the enemy's own class declares are filled; inherited ones
        // keep what the code above set.
        foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
        {
            // The part after the first underscore, lower-cased: "STATE_ATTACK" becomes "attack". A
            // name without an underscore is used whole, because IndexOf returns -1.
            string value = f.Name.Substring(f.Name.IndexOf('_') + 1).ToLowerInvariant();
            if (f.IsDefined(typeof(SpineAnimation)) || f.IsDefined(typeof(SpineSlot)))
            {
                f.SetValue(enemy, value);
            }
            else if (f.IsDefined(typeof(SpineEvent)))
            {
                f.SetValue(enemy, value);
                events.Add(value);
            }
            else if (f.FieldType == typeof(Transform))
            {
                // Placed by name: "Left" or a trailing 1 gives x -0.4, "Right" or a trailing 2
                // gives 0.4, anything else 0, always 0.5 below the enemy.
                float x = f.Name.Contains("Left") || f.Name.EndsWith("1") ? -0.4f : f.Name.Contains("Right") || f.Name.EndsWith("2") ? 0.4f : 0;
                f.SetValue(enemy, Go(f.Name, go, x, -0.5f).transform);
            }
            else if (typeof(Bullet).IsAssignableFrom(f.FieldType))
            {
                // Fields typed exactly Bullet share the "BulletEnemy" prefab; subclass fields get
                // a prefab named after their type, shared through the cache by every enemy that
                // uses it.
                f.SetValue(enemy, BulletPrefab(f.FieldType == typeof(Bullet) ? "BulletEnemy" : f.FieldType.Name, f.FieldType, false, 3));
            }
        }
        // During "attack" the skeleton raises every event name the enemy declares, or a single
        // "attack" event when it declares none.
        enemy.skeletonAnimation = Skeleton(go, "enemy" + n, new SkeletonDataAsset.AnimationEvents
        {
            animation = "attack",
            names = events.Count > 0 ? events.ToArray() : new[] { "attack" }
        });
        return enemy;
    }

    static Boss BossPrefab(string name)
    {
        GameObject go = Prefab(name);
        go.layer = LAYER_ENEMY;
        // Bosses get a wider collider than the enemies' default box and a sprite named after the
        // boss.
        Add<BoxCollider2D>(go).size = new Vector2(2.5f, 1.5f);
        Add<SpriteRenderer>(go).sprite = Art(name.ToLowerInvariant());
        Boss boss = Add<Boss>(go);
        boss.trnCenter = Go("Center", go).transform;
        GameObject laserGo = Go("Laser", go, 0, -0.8f, false);
        laserGo.tag = "EnemyAttack";
        // The laser is on the enemy-shot layer and starts hidden below the boss.
        laserGo.layer = LAYER_ENEMY_SHOT;
        // The beam is drawn towards -x; turned a quarter so it points down at the player.
        laserGo.transform.rotation = Quaternion.Euler(0, 0, 90);
        boss.laser = Add<BulletBoss6_2>(laserGo);
        boss.laser.lineRenderer = Add<LineRenderer>(laserGo);
        boss.laser.lineRenderer.positionCount = 2;
        boss.laser.coll2D = Add<BoxCollider2D>(laserGo);
        // The beam is drawn 14 long.
        boss.laser.sizeLine = 14;
        return boss;
    }
}
