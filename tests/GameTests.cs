/*
 * Drives the game through the host's scene builder and the engine's frame loop, with xUnit making
 * a new instance, and so a full reset, for every test. The constructor clears saved settings and
 * rebuilds the menu, and only then captures console output, so the log holds just what the test
 * causes. Helpers press a button or Back and run one frame, write private fields by reflection,
 * enter a game with a chosen score, and measure the mover's travel in one frame.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests
{
    readonly StringWriter log = new();
    static MainMenu Menu => MainMenu.Instance;

    public GameTests()
    {
        // Saved settings outlive a test in a static table and a file, so they are cleared first;
        // Start then destroys the previous test's kept managers.
        PlayerPrefs.DeleteAll();
        Scenes.Start(1080, 1920);
        Console.SetOut(log);
    }

    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// The click only asks for a scene; one frame makes the switch, so the name returned is the
    /// scene just entered.
    /// </summary>
    static string Load(Action click)
    {
        click();
        Engine.Frame();
        return SceneManager.GetActiveScene().name;
    }

    static HurdleController Game(int score = 0)
    {
        PlayerPrefs.SetInt("FT", 1);
        Load(Menu.OnClickMenuPlay);
        // The player exists only once the game scene is built, so the score is set after Load.
        Set(PlayerController.Instance, "mScore", score);
        return HurdleController.Instance;
    }

    static void Back()
    {
        Input.pressed = KeyCode.Escape;
        Engine.Frame();
    }

    /// <summary>
    /// Distance moved left in one frame; a leftward move is positive.
    /// </summary>
    static float Step(HurdleController hurdles)
    {
        var x = hurdles.transform.position.x;
        Engine.Frame();
        return x - hurdles.transform.position.x;
    }

    [Theory]
    [InlineData(768, 1024, 0.8f)]
    [InlineData(800, 1280, 0.9f)]
    [InlineData(1080, 1920, 1f)]
    public void MenuOpensScaledToTheScreenAndUpdateYesOpensTheMarket(int width, int height, float scale)
    {
        // These sizes have aspect ratios 3:4, 5:8 and 9:16, by common divisors 256, 160 and 120,
        // and the expected scales are 0.8, 0.9 and 1.
        Scenes.Start(width, height);
        Engine.Frame();
        Assert.True(Menu.mRootObject.localScale.x == scale && Menu.SoundHandler.activeSelf && Menu.MusicHandler.activeSelf && Menu.screens[1].activeSelf);
        Menu.OnClickUpdateYes();
        Assert.False(Menu.screens[1].activeSelf);
        Assert.Contains("Analytics: event MainMenu\nAds: banner shown\nAudio Music stops\nAudio Sound stops\nAudio Music plays Intro at volume 0.7\n", log.ToString());
        Assert.EndsWith("OpenURL market://details?id=com.example.gates\n", log.ToString());
    }

    [Theory]
    [InlineData(1.0f, false)]
    [InlineData(1.1f, true)]
    public void UpdatePopupOnlyWhenLiveIsNewerAndOnce(float live, bool shown)
    {
        (GameManager.Instance.LiveVersion, GameManager.Instance.bUpdateShown) = (live, shown);
        // The host builds bundle 1.0 with live 1.1, and there the popup shows. Here live equals
        // the bundle, or the popup counts as shown, and it must stay hidden.
        Engine.Frame();
        Assert.False(Menu.screens[1].activeSelf);
    }

    [Fact]
    public void BackClosesTheTopPopupElseOpensTheExitPopupThatNoCloses()
    {
        Engine.Frame();
        // The first Back pops the update popup that the first frame opened; the second finds the
        // stack empty and opens the exit popup.
        Back();
        Assert.False(Menu.screens[1].activeSelf || Menu.screens[0].activeSelf);
        Back();
        Assert.True(Menu.screens[0].activeSelf);
        Menu.OnClickExitNo();
        Assert.False(Menu.screens[0].activeSelf);
    }

    [Fact]
    public void PlayGoesToTheTutorialOnlyTheFirstTimeWhereLayoutSpeedAndRemoverStay()
    {
        Scenes.Start(768, 1024);
        Assert.Equal("Tutorial", Load(Menu.OnClickMenuPlay));
        var hurdles = HurdleController.Instance;
        // 10 × 1024 / 768 / 2 ≈ 6.667.
        Assert.Equal(10f * 1024 / 768 / 2, Camera.main.orthographicSize, 4);
        Assert.All(hurdles.Hurdles, g => Assert.Equal(0, g.transform.position.y + hurdles.Grounds[0].transform.position.y + 5));
        Scenes.Play(11);
        // 0.03 a frame is 1.8 units a second.
        Assert.Equal(0.03f, Step(hurdles), 4);
        // Boxes meet when their centres are closer than half their summed widths; gate and remover
        // are both 1 wide, so contact starts once a gate passes x -15.
        Assert.True(hurdles.Hurdles[0].transform.position.x < -15);
        // Load presses a menu button, so each visit needs a fresh menu.
        Scenes.Start(1080, 1920);
        Assert.Equal("GameScene", Load(Menu.OnClickMenuPlay));
        Scenes.Start(1080, 1920);
        Assert.Equal("Tutorial", Load(Menu.OnClickTutorial));
    }

    [Fact]
    public void LeaderboardsLinksAndShareReportWhatWasAsked()
    {
        Menu.OnClickGPGLeaderBoard();
        Menu.OnClickGPGAchievement();
        Menu.ShowGlobalLeaderboard();
        Menu.OnClickMenuMoreGames();
        Menu.OnClickMenuShare();
        // Audio lines are dropped because button sounds fall between the reports.
        Assert.Equal("Play Games: leaderboard screen|Play Games: achievements screen|Online leaderboard: list 1 asked|OpenURL market://search?q=pub:Example|Share: Pass the gates with me: market://details?id=com.example.gates",
            string.Join("|", log.ToString().Split('\n').Where(l => l != "" && !l.StartsWith("Audio"))));
    }

    [Fact]
    public void SoundAndMusicFlipTheSavedSettingTheAudioAndTheMarks()
    {
        Menu.OnClickSoundOnOff();
        Menu.OnClickMusicOnOff();
        Assert.False(Menu.SoundHandler.activeSelf || Menu.MusicHandler.activeSelf || Menu.exitMusicHandler.activeSelf);
        // New managers read the saved settings back, so both sources start muted.
        Scenes.Start(1080, 1920);
        Assert.True(SoundManager.Instance.soundSource.mute && SoundManager.Instance.musicSource.mute);
    }

    [Fact]
    public void SettingsFoldOutLockedForASecondAndHideFoldsThemBack()
    {
        var button = Menu.SettingsBtnObject.transform.GetChild(3);
        Menu.OnClickSetting();
        // 36 frames outlast the 0.5 s slide; the second click comes within a second of the first
        // and must leave the buttons out.
        Scenes.Play(0.6f);
        Menu.OnClickSetting();
        Assert.True(button.localPosition.y == -300 && Menu.b_isSettingOpen);
        Scenes.Play(0.5f);
        Menu.HideSettingButtons();
        // The slide back takes 0.5 s, and its completion switches the button off.
        Scenes.Play(0.6f);
        Assert.False(button.gameObject.activeSelf || Menu.b_isSettingOpen || button.localPosition.y != 0);
    }

    [Fact]
    public void ExitPopupGrowsWhenTheRectangleAdArrivesOrAtOnce()
    {
        var size = () => ((RectTransform)Menu.screens[0].transform).sizeDelta.x;
        Engine.Frame();
        // The exit popup opens before the rectangle ad, due a second after the banner, has
        // arrived.
        Back();
        Back();
        Assert.Equal(600, size());
        Scenes.Play(1);
        Assert.Equal(700, size());
        Scenes.Start(1080, 1920);
        // Here the ad arrives before the popup opens, so it is 700 wide at once.
        Scenes.Play(1.1f);
        Back();
        Back();
        Assert.Equal(700, size());
    }

    [Fact]
    public void GatesStartSteppedWithPatternsScrollWhileMCanMoveAndSpeedUp()
    {
        var hurdles = Game();
        // -10 × 1920 / 1080 / 2 + 0.53 ≈ -8.359.
        Assert.Equal(-10f * 1920 / 1080 / 2 + 0.53f, hurdles.Grounds[0].transform.position.y, 4);
        var heights = hurdles.Hurdles.Select(g => g.transform.position.y).ToArray();
        // Zip pairs each gate with the one before it, so only the gates after the first are
        // checked against ±2.
        Assert.All(heights.Skip(1).Zip(heights), h => Assert.True(Math.Abs(h.First - h.Second) <= 1 && Math.Abs(h.First) <= 2));
        // The path is Bottom, its Boards, then the sixth board.
        Assert.NotNull(hurdles.Hurdles[5].transform.GetChild(1).GetChild(0).GetChild(5).GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(0.03f, Step(hurdles), 4);
        Scenes.Play(1.1f);
        Assert.Equal(0.031f, Step(hurdles), 4);
        hurdles.mCanMove = false;
        Assert.Equal(0, Step(hurdles));
    }

    [Fact]
    public void RemovedGatesAndGroundAreLaidAheadRunsDestroyedAndEachGateScores()
    {
        var hurdles = Game();
        Set(hurdles, "nextContinuePat", 1);
        // The player at x -2 and a 0.5-wide Score box touch once their centres are within 0.75.
        Scenes.Play(3);
        Assert.True(PlayerController.Instance.GetCurrentScore() == 1 && !hurdles.Hurdles[0].transform.GetChild(2).gameObject.activeSelf);
        Scenes.Play(8);
        var gates = hurdles.Hurdles.Select(g => g.transform).ToArray();
        Assert.Equal(gates[4].position.x + 3.84f, gates[5].position.x, 3);
        Assert.True(Math.Abs(gates[5].position.y - gates[4].position.y) <= 1 && gates[5].GetChild(2).gameObject.activeSelf);
        Assert.Equal(gates[5].position.x + 5.12f, gates[7].position.x, 3);
        // One ground width apart, so the floor stays continuous.
        Assert.Equal(hurdles.Grounds[1].transform.position.x + 10.24f, hurdles.Grounds[2].transform.position.x, 3);
        Scenes.Play(18);
        Assert.All(gates.Skip(6), g => Assert.False(g || hurdles.Hurdles.Contains(g.gameObject)));
    }

    [Theory]
    [InlineData(3, false, false)]
    [InlineData(15, true, false)]
    [InlineData(25, true, true)]
    [InlineData(55, true, true)]
    public void ReusedGatesStepWithinTheBandOpenDriftAndRunByScore(int score, bool opens, bool drifts)
    {
        var hurdles = Game(score);
        // With scrolling off, gates move only when the reuse handler places them.
        hurdles.mCanMove = false;
        bool opened = false, drifted = false, ran = false;
        var last = hurdles.Hurdles[5].transform.position.y;
        for (int i = 0; i < 60; i++)
        {
            var (gate, count) = (hurdles.Hurdles[0].transform, hurdles.Hurdles.Count);
            hurdles.OnCollisionWithRemover(gate.gameObject);
            var y = gate.position.y;
            Assert.True(Math.Abs(y - last) <= 1 && Math.Abs(y) <= 2 && gate.GetChild(0).localPosition.y == 3.5f);
            // score / 10 + 2, capped at 7: scores 3, 15, 25 and 55 expect 2, 3, 4 and 7 new gates
            // in one call.
            ran |= hurdles.Hurdles.Count == count + Math.Min(score / 10 + 2, 7);
            last = hurdles.Hurdles.Last().transform.position.y;
            Engine.Frame();
            opened |= gate.GetChild(0).localPosition.y != 3.5f;
            drifted |= gate.position.y != y;
            // A placed gate may move only when it sits at height ±1.
            Assert.True(gate.position.y == y || Math.Abs(y) == 1);
        }
        Assert.Equal((opens, drifts, true), (opened, drifted, ran));
    }
}
