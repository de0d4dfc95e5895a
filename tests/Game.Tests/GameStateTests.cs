/*
 * Tests the game's saved progress through GameManager.rootData and SelectLevelData. It covers
 * unlocking ships against the level reached and the coin price, the highest level, the best score
 * and stars per level, opening the next level, and the sound toggle. Each test points PlayerPrefs
 * at its own temporary file and resets the engine before and after. A second StartWorld within one
 * test therefore reads back only what the first one saved, as a restart would. Because the engine
 * state is static, the assembly turns off parallel test runs.
 */
using System;
using System.IO;
using SelectLevel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameStateTests : IDisposable
{
    /// <summary>
    /// A new file for each test instance keeps saved prefs from leaking between tests; Dispose
    /// deletes it.
    /// </summary>
    readonly string prefsFile = Path.Combine(Path.GetTempPath(), "state-" + Guid.NewGuid() + ".json");

    public GameStateTests()
    {
        Engine.Reset();
        Engine.PlayerPrefsFile = prefsFile;
    }

    public void Dispose()
    {
        Engine.Reset();
        File.Delete(prefsFile);
    }

    // A world as the game starts it: the sound manager, the game manager (no screens) and the
    // level data; one frame runs their Start.
    static GameManager StartWorld()
    {
        // Resetting here means a second call in the same test starts a new world, so anything that
        // carries over must come through the prefs file.
        Engine.Reset();
        new GameObject("SoundManager").AddComponent<SoundManager>();
        var gm = new GameObject("GameManager").AddComponent<GameManager>();
        // There are no scenes, only the two sprite pairs used by the sound and music buttons. They
        // are named so a test can tell which sprite is shown.
        gm.scenes = new SceneGame[0];
        gm._settings = new GameManager.Settings
        {
            spritesSound = new[] { new Sprite { name = "sound_on" }, new Sprite { name = "sound_off" } },
            spritesMusic = new[] { new Sprite { name = "music_on" }, new Sprite { name = "music_off" } }
        };
        gm.gameObject.AddComponent<SelectLevelData>();
        Engine.Frame();
        return gm;
    }

    [Fact]
    public void UnlockingAShipNeedsTheLevelPassedAndItsPrice()
    {
        StartWorld();
        RootData data = GameManager.rootData;
        // Ship 1 starts unlocked (state 1) and the others locked (state 0).
        Assert.Equal(1, data.Players[0].state);
        Assert.Equal(0, data.Players[1].state);

        // Ship 2 unlocks at level 1: level 1 must be passed first.
        data.UnLock(1);
        Assert.Equal(0, data.Players[1].state);
        Assert.Equal(1000, data.Info.coin);

        // Passing level 1 means reaching level 2, hence CheckMaxLevel(2). The unlock then costs
        // 800 of the 1000 coins, leaving 200.
        data.CheckMaxLevel(2);
        data.UnLock(1);
        Assert.Equal(1, data.Players[1].state);
        Assert.Equal(200, data.Info.coin);

        // Ship 3: level passed but 200 coins do not cover 1500.
        data.CheckMaxLevel(3);
        data.UnLock(2);
        Assert.Equal(0, data.Players[2].state);
        Assert.Equal(200, data.Info.coin);
    }

    [Fact]
    public void CheckMaxLevelOnlyRaisesTheLevelReached()
    {
        StartWorld();
        GameManager.rootData.CheckMaxLevel(3);
        GameManager.rootData.CheckMaxLevel(2);
        Assert.Equal(3, GameManager.rootData.Challenge.max_level);
    }

    [Fact]
    public void ProgressIsReadBackOnTheNextStart()
    {
        StartWorld();
        GameManager.rootData.CheckMaxLevel(2);
        GameManager.rootData.UnLock(1);
        GameManager.rootData.Challenge.current_level = 1;
        // After the unlock leaves 200 coins, recording 700 points, 2 stars and 50 coins on level 1
        // raises the total to 250. Opening the next level then enables level 2. All of this must
        // survive the restart below.
        SelectLevelData.Instance.SetData(700, 2, 50);
        SelectLevelData.Instance.OpenNextLevel();

        StartWorld();
        RootData data = GameManager.rootData;
        Assert.Equal(1, data.Players[1].state);
        Assert.Equal(250, data.Info.coin);
        Assert.Equal(2, data.Challenge.max_level);
        Level level1 = SelectLevelData.Instance.GetLevel(1, 1);
        Assert.Equal(700, level1.Score);
        Assert.Equal(2, level1.Stars);
        Assert.True(SelectLevelData.Instance.GetLevel(1, 2).Enable);
        string shown = null;
        // SelectLevel hands the level's text to the callback, which should show the saved high
        // score.
        SelectLevelData.Instance.root.SelectLevel(1, 1, a => shown = a);
        Assert.Equal("High Score: 700", shown);
    }

    [Fact]
    public void SetDataKeepsTheBestResultAndOpenNextLevelOpensOnlyTheNext()
    {
        StartWorld();
        SelectLevelData levels = SelectLevelData.Instance;
        Assert.True(levels.GetLevel(1, 1).Enable);
        Assert.False(levels.GetLevel(1, 2).Enable);

        GameManager.rootData.Challenge.current_level = 2;
        // Level 2 gets 900 and then 400. The better score (900) and the better stars (3) are kept,
        // but the coins add up: 1000 + 10 + 5 = 1015.
        levels.SetData(900, 1, 10);
        levels.SetData(400, 3, 5);
        Level level2 = levels.GetLevel(1, 2);
        Assert.Equal(900, level2.Score);
        Assert.Equal(3, level2.Stars);
        Assert.Equal(1015, GameManager.rootData.Info.coin);

        // Only the level after current_level 2 opens, so level 3 is enabled and GetLevel(2, 4)
        // stays closed.
        levels.OpenNextLevel();
        Assert.True(levels.GetLevel(1, 3).Enable);
        Assert.False(levels.GetLevel(2, 4).Enable);
    }

    [Fact]
    public void SoundSettingTogglesPersistsAndReachesTheSources()
    {
        GameManager gm = StartWorld();
        var button = new GameObject("btnSound").AddComponent<Button>();
        var image = button.gameObject.AddComponent<Image>();
        AudioSource effect = SoundManager.instance.getAudioSource();
        // This second source, made by AddAudio(true, false), is expected to stay unmuted when the
        // sound is turned off.
        AudioSource music = SoundManager.instance.gameObject.AddAudio(true, false);
        Assert.False(effect.mute);
        bool? raised = null;
        GameManager.soundSetting += a => raised = a;

        // With its default argument, SetSound1 turns sound from on to off. The saved setting,
        // SoundManager.stateSound, the soundSetting event, the effect source's mute flag and the
        // button sprite all follow.
        gm._settings.SetSound1(button);

        Assert.False(GameManager.rootData.Info.Sound);
        Assert.False(SoundManager.stateSound);
        Assert.Equal(false, raised);
        Assert.True(effect.mute);
        Assert.False(music.mute);
        Assert.Equal("sound_off", image.sprite.name);

        // Showing only (false) does not toggle.
        gm._settings.SetSound1(button, false);
        Assert.False(GameManager.rootData.Info.Sound);

        // After the restart, the saved off setting mutes new effect sources while music stays on.
        StartWorld();
        Assert.False(GameManager.rootData.Info.Sound);
        Assert.False(SoundManager.stateSound);
        Assert.True(SoundManager.instance.getAudioSource().mute);
        Assert.True(SoundManager.stateMusic);
    }
}
