using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// One test per job of the game, each through the scene that the start builds and its frame loop,
// played as a player plays it: clicks, waits, moves.
public class JobTests : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "jobs-" + Guid.NewGuid() + ".json");
    readonly TextWriter console = Console.Out;
    readonly StringWriter log = new StringWriter();

    public JobTests()
    {
        Engine.PlayerPrefsFile = prefs;
        Engine.FrameTime = 0.05f;
        UnityEngine.Random.InitState(7);
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", null);
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.Reset();
        Engine.FrameTime = 1f / 60f;
        File.Delete(prefs);
    }

    // A returning player's saved data: coins, the level reached, the ships owned.
    static void Saved(int coin, int maxLevel, int owned = 1, string levels = null)
    {
        string ships = string.Join(",", new[] { (0, 0, 1), (800, 1, 2), (1500, 2, 3) }.Select((p, i) =>
            "{\"state\":" + (i < owned ? 1 : 0) + ",\"coin\":" + p.Item1 + ",\"level_unlock\":" + p.Item2 + ",\"level_damager\":" + p.Item3 + "}"));
        PlayerPrefs.SetString("RootData", "{\"Info\":{\"coin\":" + coin + ",\"select\":0,\"Sound\":true,\"Music\":true,\"hiScore\":0}," +
            "\"Challenge\":{\"current_level\":1,\"max_level\":" + maxLevel + "},\"Players\":[" + ships + "]}");
        if (levels != null)
            PlayerPrefs.SetString("SelectLevel", "{\"levels\":[" + levels + "]}");
    }

    int Interstitials() => log.ToString().Split("[Admob] show interstitial").Length - 1;
    static string Text(Scene s, string path) => s.Get<Text>(path).text;
    static string Sprite(Scene s, string path) => s.Get<Image>(path).sprite.name;
    static bool Shown(Scene s, string path) => s.Find(path).activeInHierarchy;

    // From the home screen to the play screen: the ship browsed to, the level clicked, fight.
    static Scene Fight(ModeGame mode = ModeGame.Classic, int ship = 1)
    {
        Scene s = Scene.Build(mode);
        s.Click("BtnPlay");
        Engine.Run(1);
        while (!Shown(s, "Ship" + ship))
            s.Click("BtnNext");
        if (mode == ModeGame.Classic)
            s.Click("Level1");
        s.Click("BtnFight");
        return s;
    }

    static Vector3? At(Component c) => c ? c.transform.position : (Vector3?)null;

    // The point at the bottom nearest to x with no enemy or enemy shot in the column above it.
    static Vector3 Safe(float x)
    {
        float best = float.NaN;
        for (float c = -3; c <= 3; c += 0.25f)
            if (!Physics2D.BoxCast(new Vector2(c, -4), new Vector2(1.4f, 3.6f), 0, Vector2.zero, 0, 3 << 8) && !(Math.Abs(best - x) <= Math.Abs(c - x)))
                best = c;
        return new Vector3(float.IsNaN(best) ? x : best, -5.4f);
    }

    // Plays on until done() holds, a frame at a time: the ship goes to its target, by default the
    // safe point nearest under the first enemy, else under the boss's side, clear of its laser
    // that fires down from its centre; a video revives it when it dies.
    static bool Play(Scene s, float seconds, Func<bool> done, Func<Vector3?> target = null)
    {
        target = target ?? (() => Safe(Object.FindObjectOfType<Enemy>()?.transform.position.x ?? At(Object.FindObjectOfType<Boss>())?.x + 1 ?? 0));
        for (float t = 0; t < seconds; t += Engine.FrameTime)
        {
            if (done())
                return true;
            if (Shown(s, "PanelMoreLive"))
                s.Click("BtnShowVideo");
            Vector3 to = target() ?? new Vector3(0, -4);
            s.Move(to.x, to.y);
        }
        return done();
    }

    [Fact]
    public void LevelScreenCoinsSoundShipsAndUnlock()
    {
        Saved(1000, 2);
        Scene s = Scene.Build(ModeGame.Classic);
        s.Click("BtnPlay");
        Assert.Equal("1000", Text(s, "SelectLevel/TxtCoin"));
        Assert.True(Shown(s, "Map") && !Shown(s, "Endless"));
        Assert.True(Shown(s, "Ship1") && Shown(s, "BtnFight") && !Shown(s, "BtnUnlock"));

        s.Click("SelectLevel/BtnSound");
        s.Click("SelectLevel/BtnMusic");
        Assert.Equal("sound_off", Sprite(s, "SelectLevel/BtnSound"));
        Assert.Equal("music_off", Sprite(s, "SelectLevel/BtnMusic"));
        Assert.False(SoundManager.stateSound || SoundManager.stateMusic);

        s.Click("BtnNext");
        Assert.True(Shown(s, "Ship2") && !Shown(s, "Ship1") && !Shown(s, "BtnFight"));
        Assert.Equal("Unlock at level 1", Text(s, "TxtUnlockLevel"));
        Assert.Equal("800", Text(s, "TxtCoinUnlock"));
        Assert.Equal("dot_on", Sprite(s, "Dot2"));
        Assert.True(s.Click("BtnUnlock"));
        Assert.Equal("200", Text(s, "SelectLevel/TxtCoin"));
        Assert.True(Shown(s, "BtnFight") && !Shown(s, "BtnUnlock"));

        s.Click("BtnNext");
        Assert.Equal("Unlock at level 2", Text(s, "TxtUnlockLevel"));
        Assert.False(s.Click("BtnUnlock"));
        s.Click("BtnNext");
        Assert.True(Shown(s, "Ship1"));
        s.Click("BtnPrev");
        Assert.True(Shown(s, "Ship3"));

        // A new start keeps the settings and coins; the Endless mode shows its own view.
        s = Scene.Build(ModeGame.ENDLESS);
        s.Click("BtnPlay");
        Assert.Equal("sound_off", Sprite(s, "SelectLevel/BtnSound"));
        Assert.Equal("music_off", Sprite(s, "SelectLevel/BtnMusic"));
        Assert.Equal("200", Text(s, "SelectLevel/TxtCoin"));
        Assert.True(Shown(s, "Endless") && !Shown(s, "Map"));
    }

    [Fact]
    public void LevelButtonsShowProgressAndSelectTheLevel()
    {
        Saved(0, 2, 1, "{\"idLevel\":1,\"Enable\":true,\"Stars\":2,\"Score\":4200},{\"idLevel\":2,\"Enable\":true,\"Stars\":0,\"Score\":0}");
        Scene s = Scene.Build(ModeGame.Classic);
        s.Click("BtnPlay");
        Engine.Run(1);
        Assert.Equal("level_open", Sprite(s, "Level1"));
        Assert.Equal(new[] { "star_on", "star_on", "star_off" }, new[] { 1, 2, 3 }.Select(i => Sprite(s, "Level1/Stars/Star" + i)));
        Assert.Equal("level_locked", Sprite(s, "Level3"));
        Assert.False(Shown(s, "Level3/Stars"));
        Assert.False(s.Click("Level3"));

        Assert.True(s.Click("Level2"));
        Assert.Equal("High Score: 0", Text(s, "TxtHighScore"));
        Assert.Equal(2, GameManager.rootData.Challenge.current_level);
        Engine.Run(0.1f);
        Assert.True(s.Find("Level2").transform.localScale.x > 1);
        s.Click("Level1");
        Assert.Equal("High Score: 4200", Text(s, "TxtHighScore"));
        Assert.Equal(1, GameManager.rootData.Challenge.current_level);
        Assert.Equal(1f, s.Find("Level2").transform.localScale.x);

        MapLevel map = s.Get<MapLevel>("MapLevel1");
        map.count = 0;
        map.idMap = 4;
        s.Menu("MapLevel1", "Set Count");
        s.Menu("MapLevel1", "Set ID map");
        Assert.Equal(3, map.count);
        Assert.All(map.GetComponentsInChildren<ButtonLevel>(), b => Assert.Equal(4, b._idMap));
    }

    [Fact]
    public void ClassicLevelFromWavesToComplete()
    {
        Scene s = Fight();
        Assert.Equal("Level: 1", Text(s, "Hud/TxtLevel"));
        Assert.Equal("Score: 0", Text(s, "Hud/TxtScore"));
        // The first wave comes at its start point (2,1) and moves from there.
        Enemy2 first = Object.FindObjectOfType<Enemy2>();
        Vector3 at = first.transform.position;
        Assert.True(Vector3.Distance(new Vector3(0, 5), at) < 0.2f);
        Engine.Run(0.5f);
        Assert.True(first.transform.position != at);

        bool path = false, down = false, shot = false, item = false, coin = false, warned = false, boss = false;
        Assert.True(Play(s, 200, () =>
        {
            // Path1's enemies come in at its first point.
            path |= GamePlayManager.Instance.loadMap.waveData.IsUsePath && Physics2D.BoxCast(new Vector2(-4, 7), new Vector2(1, 1), 0, Vector2.zero, 0, 1 << 8);
            down |= Object.FindObjectOfType<Enemy1>()?.isMoveDown == true;
            shot |= Physics2D.BoxCast(Vector2.zero, new Vector2(8, 14), 0, Vector2.zero, 0, 1 << 9);
            item |= Object.FindObjectOfType<Item>();
            coin |= Object.FindObjectOfType<Coin>();
            warned |= Shown(s, "BossWarning");
            boss |= warned && Object.FindObjectOfType<Boss>();
            return Shown(s, "PanelComplete");
        }));
        Assert.True(path && down && shot && item && coin && boss, $"{path} {down} {shot} {item} {coin} {boss}");
        Assert.NotEqual("Score: 0", Text(s, "Hud/TxtScore"));
        Assert.Equal(0, LoadMap.countEnemies);
    }

    [Fact]
    public void EnemyDeathKeepsCountScoreCoinAndItem()
    {
        // The beam ship, which hits at once, at the engine's own frame rate.
        Saved(0, 2, 2);
        Engine.FrameTime = 1f / 60f;
        Scene s = Fight(ModeGame.Classic, 2);
        // Out of the way while the first wave's three come in at the start point.
        s.Move(-3, -5.4f);
        Engine.Run(1.7f);
        Assert.Equal(3, LoadMap.countEnemies);
        // Then each kill: one enemy fewer, its 100 points, a coin where it died; one of the three
        // drops the wave's item (Bullet1).
        int count = LoadMap.countEnemies, score = 0, kills = 0;
        bool dropped = false;
        Assert.True(Play(s, 8, () =>
        {
            int points = GamePlayManager.Instance._Score - score;
            Assert.Equal(count - points / 100, LoadMap.countEnemies);
            if (points > 0)
                Assert.True(Object.FindObjectOfType<Coin>());
            kills += points / 100;
            score += points;
            count = LoadMap.countEnemies;
            dropped |= Object.FindObjectOfType<Item>()?._settings.TypeBonus == TypeBonus.Bullet1;
            return count == 0;
        }));
        Assert.True(kills == 3 && dropped);
        Assert.Equal("Score: 300", Text(s, "Hud/TxtScore"));
        // The ship picks up the falling coins and the item.
        Assert.True(Play(s, 15, () => GamePlayManager.Instance._Coin > 0 && PlayerController.instance.attackBulletBonus.attack,
            () => At(Object.FindObjectOfType<Item>() ?? (Component)Object.FindObjectOfType<Coin>())));
    }

    [Fact]
    public void PooledEnemyStartsItsCycleAfresh()
    {
        // An Enemy8 (a tough one) waits to attack after its first move (2.5 to 4 s); killed then
        // and handed out again by its pool, it moves again before its next attack (4.5 s at least).
        Fight();
        Enemy8 enemy = (Enemy8)EnemyManager.instance.PoolEnemyWithId(7);
        enemy.Init(false);
        enemy._settings.Health = 1000;
        Engine.Run(4.1f);
        Assert.Equal("idle", enemy.skeletonAnimation.AnimationName);
        enemy.OnHit(1000);
        Assert.Same(enemy, EnemyManager.instance.PoolEnemyWithId(7));
        enemy.Init(false);
        enemy._settings.Health = 1000;
        for (float t = 0; t < 4.4f; t += Engine.FrameTime, Engine.Frame())
            Assert.Equal("idle", enemy.skeletonAnimation.AnimationName);
    }

    [Fact]
    public void EndlessChainsTheMapsAndPvPShowsItsMarker()
    {
        Scene s = Fight(ModeGame.ENDLESS);
        Assert.False(s.Get<Text>("Hud/TxtLevel").enabled);
        string maps = "";
        // Each of the game's enemy classes comes on the field (in a wave or as another's foe).
        var unmet = typeof(Enemy).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Enemy))).ToList();
        Assert.True(Play(s, 600, () =>
        {
            string name = GamePlayManager.Instance.loadMap._dataMap.name;
            if (!maps.EndsWith(name))
                maps += name;
            foreach (Enemy enemy in Object.FindObjectsOfType<Enemy>())
                unmet.Remove(enemy.GetType());
            return Shown(s, "PanelComplete");
        }));
        Assert.Equal("Map1Map2Map3", maps);
        Assert.Empty(unmet);
        Assert.False(Shown(s, "PvP"));

        s = Fight(ModeGame.PvP);
        Assert.True(Shown(s, "PvP"));
    }

    [Fact]
    public void ShipsWeaponsItemsAndPets()
    {
        Saved(0, 3, 3);
        // Each ship kills the first enemy it keeps under: bullets, beam, patterns.
        for (int ship = 0; ship < 3; ship++)
        {
            Scene game = Fight(ModeGame.Classic, ship + 1);
            Assert.True(game.Find("Player/Player" + (ship + 1)).activeSelf, "ship " + ship);
            bool beam = false, pattern = false;
            Player2 p2 = game.Get<Player2>("Player2");
            Assert.True(Play(game, 20, () =>
            {
                beam |= Math.Abs(p2.trnTarget.localPosition.y - 8) > 0.01f;
                pattern |= Object.FindObjectOfType<Bullet3>();
                return GamePlayManager.Instance._Score > 0;
            }));
            Assert.Equal(ship == 1, beam);
            Assert.Equal(ship == 2, pattern);
        }

        // Items fall where an enemy died (InitItem); the ship moves onto each.
        Scene s = Fight();
        PlayerController player = PlayerController.instance;
        foreach (TypeBonus type in new[] { TypeBonus.Upgrade, TypeBonus.Special, TypeBonus.Shield, TypeBonus.Pet1, TypeBonus.Pet2, TypeBonus.Bullet2 })
        {
            GamePlayManager.Instance.InitItem((int)type, new Vector3(2, -2));
            s.Move(2, -2);
            Engine.Run(0.2f);
        }
        Assert.Equal(2, player._countBullet);
        Assert.Equal(1, player._bulletSpecial.Count);
        Assert.True(player.shield.activeSelf && Shown(s, "Pet1") && Shown(s, "Pet2"));
        Assert.True(player.attackBulletBonus.attack && !PlayerController._isAttack);
        Engine.Run(1);
        Assert.True(Object.FindObjectOfType<BulletBonus2>() && Object.FindObjectOfType<BulletPet>());

        // A Pet2 shot (from the right of the ship) freezes the enemy it hits.
        BulletPet2Effect ice = null;
        Assert.True(Play(s, 9, () => (ice = Object.FindObjectOfType<BulletPet2Effect>()) && ice.enemy,
            () => Safe((Object.FindObjectOfType<Enemy>()?.transform.position.x ?? 1) - 1)));
        Assert.False(ice.enemy.skeletonAnimation.enabled);
        Enemy enemy = ice.enemy;
        Vector3 frozen = enemy.transform.position;
        s.Move(-3, -5);
        // It stays where it is (unless killed meanwhile: the pool may hand it out again at once,
        // animated).
        for (int i = 0; i < 20 && !enemy.skeletonAnimation.enabled; i++, Engine.Frame())
            Assert.Equal(frozen, enemy.transform.position);
        // A second bullet item while the bonus runs: the bonus weapon stops 15 s after that one
        // and the ship's own weapon fires again.
        GamePlayManager.Instance.InitItem((int)TypeBonus.Bullet1, player.transform.position);
        Engine.Run(0.2f);
        Assert.Equal(TypeBonus.Bullet1, player.attackBulletBonus.typeBonus);
        float picked = Time.time;
        Assert.True(Play(s, 20, () => !player.attackBulletBonus.attack && PlayerController._isAttack));
        Assert.True(Time.time - picked > 14.5f);
    }

    [Fact]
    public void FreezeHandedOutAgainHoldsItsNewEnemy()
    {
        // A freeze whose enemy is killed goes back to the pool; handed out again a second later,
        // it holds the next enemy its full 4 s.
        Fight();
        Enemy first = EnemyManager.instance.PoolEnemyWithId(7);
        first.Init(false);
        Enemy next = EnemyManager.instance.PoolEnemyWithId(7);
        next.Init(false);
        next._settings.Health = 1000;
        BulletPet2Effect ice = GamePlayManager.Instance.poolBulletPet2.Spawn();
        ice.Init(first.transform);
        Engine.Frame();
        first.OnHit(1000);
        Engine.Run(1);
        Assert.False(ice.gameObject.activeSelf);
        Assert.Same(ice, GamePlayManager.Instance.poolBulletPet2.Spawn());
        ice.Init(next.transform);
        Engine.Run(3.5f);
        Assert.False(next.skeletonAnimation.enabled);
        Assert.True(ice.gameObject.activeSelf);
        Engine.Run(0.6f);
        Assert.True(next.skeletonAnimation.enabled);
    }

    [Fact]
    public void Panels()
    {
        Saved(1000, 1);
        Scene s = Fight();
        // Nothing in the game opens the unlock panel; both answers close it.
        GamePlayManager.Instance.ChangePanel(StateGamePlay.UNLOCK);
        Engine.Run(0.5f);
        Assert.True(s.Click("BtnYes"));
        Assert.False(Shown(s, "PanelUnlock"));

        s.Click("BtnPause");
        Engine.Run(0.5f);
        Assert.True(Shown(s, "PanelPause"));
        Assert.Equal(0, Time.timeScale);
        s.Click("PanelPause/BtnMusic");
        Assert.Equal("music_off", Sprite(s, "PanelPause/BtnMusic"));
        s.Click("BtnResume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown(s, "PanelPause"));

        // Death in Classic: a 6 s revive offer; 150 coins revive.
        Assert.True(Play(s, 60, () => Shown(s, "PanelMoreLive"), () => At(Object.FindObjectOfType<Enemy>())));
        Assert.True(s.Click("BtnCoin"));
        Assert.Equal(850, GameManager.rootData.Info.coin);
        Assert.False(Shown(s, "PanelMoreLive"));
        Assert.True(Play(s, 60, () => Shown(s, "PanelMoreLive"), () => At(Object.FindObjectOfType<Enemy>())));
        Engine.Run(7);
        Assert.True(Shown(s, "PanelDeafeated") && !Shown(s, "PanelDeafeated/BtnHome"));
        s.Click("BtnLevel");
        Assert.True(Shown(s, "SelectLevel"));

        // Complete: stars, counted-up result, saved, next level open, a box and the double reward.
        s.Click("Level1");
        s.Click("BtnFight");
        int ads = Interstitials();
        Assert.True(Play(s, 200, () => Shown(s, "PanelComplete")));
        Assert.Equal(ads + 1, Interstitials());
        int coin = GamePlayManager.Instance._Coin, score = GamePlayManager.Instance._Score;
        bool died = GamePlayManager.Instance.playerDie;
        Assert.Equal(died, Text(s, "TxtStars").StartsWith("<color=red>Still Alive</color>"));
        Assert.Equal(died ? "star_off" : "star_on", Sprite(s, "PanelComplete/Star1"));
        Assert.Equal("star_on", Sprite(s, "PanelComplete/Star3"));
        Engine.Run(1.5f);
        Assert.Equal("SCORE: " + score, Text(s, "PanelComplete/TxtScore"));
        Assert.Equal("COIN: " + coin, Text(s, "PanelComplete/TxtCoin"));
        Assert.Equal(2, GameManager.rootData.Challenge.max_level);
        Assert.Equal(score, SelectLevel.SelectLevelData.Instance.root.GetLevel(1).Score);
        Assert.True(SelectLevel.SelectLevelData.Instance.root.GetLevel(2).Enable);
        int bank = GameManager.rootData.Info.coin;
        s.Click("Box2");
        Assert.False(s.Click("Box1"));
        Assert.Equal("box_open", Sprite(s, "Box2"));
        int prize = int.Parse(Text(s, "TxtValue").Substring(2));
        Assert.Equal(bank + prize, GameManager.rootData.Info.coin);
        s.Click("BtnDoubleReward");
        Assert.Equal(bank + prize + coin, GameManager.rootData.Info.coin);
        s.Click("BtnContinue");
        Engine.Run(1);
        Assert.True(Shown(s, "SelectLevel") && s.Get<Button>("Level2").interactable);

        // Outside Classic a death goes to the defeat panel: coins banked, best score kept.
        s = Fight(ModeGame.ENDLESS);
        Assert.True(Play(s, 60, () => Shown(s, "PanelDeafeated"), () => At(Object.FindObjectOfType<Enemy>())));
        Engine.Run(1.5f);
        Assert.True(Shown(s, "PanelDeafeated/BtnHome"));
        Assert.Equal(GamePlayManager.Instance._Score, GameManager.rootData.Info.hiScore);
        s.Click("PanelDeafeated/BtnHome");
        Assert.True(Shown(s, "Home"));
    }

    [Fact]
    public void MusicPerScreenEffectsAndSettings()
    {
        Scene s = Scene.Build(ModeGame.Classic);
        AudioSource[] sources = s.Get<SoundManager>("SoundManager").GetComponents<AudioSource>();
        AudioSource click = sources[0], music = sources[1];
        Assert.Equal("audioHome", music.clip.name);
        s.Click("BtnPlay");
        Assert.Equal("audioSelectLevel", music.clip.name);
        Assert.Equal("audioClickButton", click.clip.name);
        Assert.True(click.isPlaying);
        s.Click("Level1");
        s.Click("BtnFight");
        Assert.StartsWith("gameplay", music.clip.name);
        Engine.Run(1);
        Assert.Contains(s.Get<SoundManager>("SoundManager").GetComponents<AudioSource>(), a => a.clip?.name == "bullet1");
        // Effects reuse the sources whose sound has ended.
        Engine.Run(10);
        Assert.True(s.Get<SoundManager>("SoundManager").lsSound.Count < 20);

        s.Click("BtnPause");
        Engine.Run(0.5f);
        s.Click("PanelPause/BtnMusic");
        s.Click("PanelPause/BtnSound");
        Assert.True(music.mute && click.mute);
        Assert.False(GameManager.rootData.Info.Music || GameManager.rootData.Info.Sound);
        s.Click("PanelPause/BtnSound");
        Assert.False(click.mute);
        Assert.True(music.mute);
    }

    [Fact]
    public void AdServiceRemoteValuesAndTestScreen()
    {
        string remote = Path.Combine(Path.GetTempPath(), "remote-" + Guid.NewGuid() + ".json");
        File.WriteAllText(remote, "{\"apiInfor_android\":\"{\\\"UnityId\\\":\\\"999\\\",\\\"StoreLink\\\":\\\"Studio\\\",\\\"BundleId\\\":\\\"com.remote.game\\\"}\"}");
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", remote);
        Scene s = Scene.Build(ModeGame.Classic);
        Engine.Run(0.1f);
        File.Delete(remote);
        Assert.Contains("[UnityAds] init 999", log.ToString());

        string Status(string button)
        {
            s.Click(button);
            return Text(s, "TxtStatus");
        }
        Assert.Equal("Call show banner!", Status("BtnShowBanner"));
        Assert.Equal("Call hide banner!", Status("BtnHideBanner"));
        Assert.Equal("Show full closed!", Status("BtnShowFull"));
        Assert.Equal("Show reward finish & closed!", Status("BtnShowReward"));
        Assert.Equal("Call go to store!", Status("BtnGotoStore"));
        Assert.Equal("Call go to game!", Status("BtnGotoGame"));
        s.Click("BtnShowFullMore");
        string[] lines = log.ToString().Split(Environment.NewLine);
        Assert.Equal(new[] { "[Admob] show banner", "[Admob] hide banner", "[Admob] show interstitial", "[Admob] show rewarded video",
            "OpenURL: https://play.google.com/store/apps/developer?id=Studio", "OpenURL: https://play.google.com/store/apps/details?id=com.remote.game",
            "[Moregame] show more games" }, lines.Where(l => l.StartsWith("[Admob] show") || l.StartsWith("[Admob] hide") || l.StartsWith("OpenURL") || l.StartsWith("[Moregame]")));

        // Back from the store: no interstitial; the next time back from the background: one.
        s.Pause(true);
        s.Pause(false);
        Assert.Equal(1, Interstitials());
        s.Pause(true);
        s.Pause(false);
        Assert.Equal(2, Interstitials());
        s.Click("BtnPlay");
        s.Click("Level1");
        s.Click("BtnFight");
        s.Click("BtnPause");
        Assert.Equal(3, Interstitials());

        // A blank remote value leaves the Inspector's settings in force.
        File.WriteAllText(remote, "{\"apiInfor_android\":\"\"}");
        Scene.Build(ModeGame.Classic);
        Engine.Run(0.1f);
        File.Delete(remote);
        Assert.Contains("[UnityAds] init 3456789", log.ToString());
    }
}
