/*
 * Tests the level script in the stub engine. Each test starts from the state the constructor
 * resets, builds a level through Host.BuildLevel with a chosen level number and sound setting,
 * then drives it with clicks, collisions, touches and whole-second waits. It checks labels,
 * panels, PlayerPrefs and the static values the scripts keep. Engine.Frame is the only clock:
 * Wait(n) advances n seconds of scaled time, and each input helper runs one 1/64 s frame after its
 * message. Output captures what a call prints, which is how the ad checks see the stub's "shown"
 * line.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The scripts keep static state, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelTests
{
    /// <summary>
    /// Set by Start, and looked up again after a scene load because LoadScene builds a new
    /// component.
    /// </summary>
    NewBehaviourScript1 level;

    // Each test begins from a clean state.
    public LevelTests()
    {
        // xUnit makes a new LevelTests for each test, so this runs before every test. NewScene
        // drops the previous test's objects, and the statics below would otherwise carry over.
        Engine.NewScene();
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        AudioListener.volume = 1;
        PlayerCollisionDetect.dead = false;
        gamefinishScripts.comp = false;
        MenuPage.levelClicked = 1;
        Ad.interstitial = null;
        GoogleMobileAds.Api.InterstitialAd.offline = false;
        Application.levelAsked = null;
        UISlider.values = 0;
        rotateSteer.wheelRow = 0;
    }

    void Start(int levelNumber = 1, int snd = 1)
    {
        MenuPage.levelClicked = levelNumber;
        PlayerPrefs.SetInt("snd", snd);
        level = Host.BuildLevel();
        // This frame runs Awake and Start, so the labels are set when Start returns.
        Engine.Frame(Host.FrameTime);
    }

    static void Wait(int seconds)
    {
        // Each one-second frame adds a second of scaled time. With timeScale 0 the frames add
        // nothing, which the pause and black-screen tests rely on.
        for (int i = 0; i < seconds; i++) Engine.Frame(1);
    }

    static void Send(string name, string message, object value = null)
    {
        // Find sees only active objects, so sending to a hidden one throws NullReferenceException
        // here.
        GameObject.Find(name).SendMessage(message, value);
        Engine.Frame(Host.FrameTime);
    }

    static void Click(string name) { Send(name, "OnClick"); }

    static void Finish() { Send("finish", "OnTriggerEnter"); }

    void Crash()
    {
        // Sent through the field rather than Find because the aircraft is inactive after a finish,
        // and CrashAfterTheFinishChangesNothing still has to reach it.
        level.aircraft.SendMessage("OnCollisionEnter", new Collision());
        Engine.Frame(Host.FrameTime);
    }

    static void Touch(string message, float x, float y)
    {
        UICamera.lastTouchPosition = new Vector2(x, y);
        // OnDrag gets Vector2.up as its delta whatever the points. The new point reaches the wheel
        // only through UICamera.lastTouchPosition, unlike Host's drag command, which sends the
        // real difference.
        Send("wheel", message, message == "OnPress" ? true : Vector2.up);
    }

    static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        action();
        Console.SetOut(console);
        return output.ToString();
    }

    [Fact]
    public void CountdownRunsOutToTheTimeOutScreen()
    {
        Start();
        Assert.Equal("Level 1", level.levels.text);
        Assert.Equal("79", level.Timer.text);
        Wait(1);
        Assert.Equal("78", level.Timer.text);
        // After 79 seconds in all the panel is still hidden; it must appear with the 80th.
        Wait(78);
        Assert.False(level.TimeOutpanel.activeSelf);
        Wait(1);
        Assert.True(level.GameOverPanel.activeSelf && level.TimeOutpanel.activeSelf);
        Assert.False(level.wheel.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void LevelOutsideOneToNineTimesOutAfterOneSecond()
    {
        // Level 10 starts the timer at -1, so the time-out comes with the first second.
        Start(10);
        Assert.Equal("-1", level.Timer.text);
        Wait(1);
        Assert.True(level.TimeOutpanel.activeSelf);
    }

    [Fact]
    public void PauseFreezesTheCountdownAndPlayResumes()
    {
        Start();
        Click("pauseBtn");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, AudioListener.volume);
        Assert.True(level.PlayBtn.activeSelf);
        // While paused, deltaTime is 0, so two waits leave the timer at 79.
        Wait(2);
        Assert.Equal("79", level.Timer.text);
        Click("playBtn");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void PauseAndPlayLeaveTheVolumeAloneWhenMuted()
    {
        Start(snd: 0);
        // 0.5 is neither value that pause nor play sets, so finding it unchanged shows both left
        // the volume alone while snd is 0.
        AudioListener.volume = 0.5f;
        Click("pauseBtn");
        Click("playBtn");
        Assert.Equal(0.5f, AudioListener.volume);
    }

    [Fact]
    public void CameraButtonSwapsBetweenTheTwoPositions()
    {
        Start();
        // Distinct positions and a rotation let the asserts tell which point the viewpoint copied.
        // Quaternion equality compares the stored Euler angles.
        level.CameraPosA.transform.position = new Vector3(1, 2, 3);
        level.CameraPosB.transform.position = new Vector3(4, 5, 6);
        level.CameraPosB.transform.rotation = Quaternion.Euler(0, 90, 0);
        Click("cameraBtn");
        Assert.Equal(level.CameraPosB.transform.position, level.viewpoint.transform.position);
        Assert.Equal(level.CameraPosB.transform.rotation, level.viewpoint.transform.rotation);
        Click("cameraBtn");
        Assert.Equal(level.CameraPosA.transform.position, level.viewpoint.transform.position);
    }

    [Fact]
    public void SoundButtonsTurnSoundOnAndOff()
    {
        Start(snd: 0);
        Assert.Equal(0, AudioListener.volume);
        Assert.True(level.soundoffBtn.activeSelf);
        // The object named soundOffBtn is the soundoffBtn field's object, renamed through Host's
        // buttonNames.
        Click("soundOffBtn");
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("snd"));
        Assert.True(level.soundonBtn.activeSelf && !level.soundoffBtn.activeSelf);
        Click("soundOnBtn");
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(0, PlayerPrefs.GetInt("snd"));
        Assert.True(level.soundoffBtn.activeSelf);
    }

    [Fact]
    public void UpDownButtonSwapsTheTexts()
    {
        Start();
        Click("btn");
        Assert.True(level.downtxt.activeSelf && !level.uptxt.activeSelf);
        Click("btn");
        Assert.True(level.uptxt.activeSelf && !level.downtxt.activeSelf);
    }

    [Fact]
    public void FinishCompletesTheLevel()
    {
        Start();
        Finish();
        // starData holds nine slots split by "|". Finishing level 1 straight after Start, with 79
        // seconds left, writes 3 into the first slot.
        Assert.Equal("3||||||||", PlayerPrefs.GetString("starData"));
        Assert.Equal(2, PlayerPrefs.GetInt("level"));
        Assert.True(level.FinishPanel.activeSelf && level.NextBtn.activeSelf);
        Assert.Equal("Level  1  Completed", level.levelComp2.text);
        Assert.False(level.aircraft.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Theory]
    [InlineData(20, "1")]
    [InlineData(40, "2")]
    [InlineData(70, "3")]
    public void StarsFollowTheTimeLeftAndKeepTheOtherSlots(int secondsLeft, string stars)
    {
        // The old 2 in slot one is replaced even by a lower score, and slot two's 1 must survive.
        // Wait(79 - 20) runs 59 seconds, leaving 20 seconds for one star.
        PlayerPrefs.SetString("starData", "2|1|||||||");
        Start();
        Wait(79 - secondsLeft);
        Finish();
        Assert.Equal(stars + "|1|||||||", PlayerPrefs.GetString("starData"));
    }

    [Fact]
    public void LastLevelShowsAllLevelsAndTimeGoesOn()
    {
        Start(9);
        Finish();
        Assert.True(level.alllevels.activeSelf);
        Assert.False(level.NextBtn.activeSelf || level.ReloadBtn.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void CrashShowsTheGameOverScreen()
    {
        Start();
        Crash();
        Assert.True(level.GameOverPanel.activeSelf && level.gameOverpanel.activeSelf);
        Assert.False(level.aircraft.activeSelf || level.wheel.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void CrashAfterTheFinishChangesNothing()
    {
        Start();
        Finish();
        Crash();
        Assert.False(level.gameOverpanel.activeSelf);
        Assert.True(level.FinishPanel.activeSelf);
    }

    [Fact]
    public void NextTryAgainAndMainMenuAskForTheirScenes()
    {
        Start();
        Finish();
        // NextButton is the NextBtn field's object. Level 1's completion moves levelClicked to 2
        // and asks for _Loading.
        Click("NextButton");
        Assert.Equal(2, MenuPage.levelClicked);
        Assert.Equal("_Loading", Application.levelAsked);
        Assert.Equal(1, Time.timeScale);
        // Loads as Main would; the old component left with Engine.objects, so level is found again
        // by name, and level 2 starts at 159.
        Host.LoadScene(Application.levelAsked);
        Engine.Frame(Host.FrameTime);
        level = GameObject.Find("level").GetComponent<NewBehaviourScript1>();
        Assert.Equal("159", level.Timer.text);
        Crash();
        Click("tryagain");
        Assert.Equal("_Loading", Application.levelAsked);
        Assert.Equal(2, MenuPage.levelClicked);
        Assert.Equal(1, Time.timeScale);
        // Pause sets timeScale to 0 first, so the final assert shows mainmenu setting it back to
        // 1.
        Click("pauseBtn");
        Click("mainmenu");
        Assert.Equal("MainMenu", Application.levelAsked);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void MoreGamesOpensTheStorePage()
    {
        Start();
        Click("MoreGBtn");
        Assert.Equal("https://play.google.com/store/apps/developer?id=Sample+Studio", Application.urlOpened);
    }

    [Fact]
    public void EngineSoundFollowsTheThrottle()
    {
        Start();
        AudioSource engine = level.engineSound.GetComponent<AudioSource>();
        UISlider.values = 0.5f;
        Engine.Frame(Host.FrameTime);
        Assert.True(engine.enabled);
        Assert.Equal(1, engine.volume);
        Assert.Equal(1.5f, engine.pitch);
        // 0.05 throttle silences the engine sound but keeps it enabled; only the sound-on button
        // disables it.
        UISlider.values = 0.05f;
        Engine.Frame(Host.FrameTime);
        Assert.Equal(0, engine.volume);
        Click("soundOnBtn");
        Assert.False(engine.enabled);
    }

    [Fact]
    public void WheelTurnsWithTheDragAndSpringsBack()
    {
        Start();
        // Seen from the wheel's position (100,100), the press and drag points are 90° apart, and
        // the test expects wheelRow 0.18 for that turn.
        Touch("OnPress", 100, 150);
        Touch("OnDrag", 150, 100);
        Assert.Equal(0.18f, rotateSteer.wheelRow, 5);
        level.wheel.GetComponent<rotateSteer>().reset();
        Assert.Equal(0, rotateSteer.wheelRow);
        Touch("OnPress", 100, 150);
        // Six steps of about 90° each, roughly 540° after the press, must stop at 1.
        foreach (float[] point in new[] { new[] { 150f, 100 }, new[] { 101f, 50 }, new[] { 50f, 100 }, new[] { 100f, 150 }, new[] { 150f, 100 }, new[] { 101f, 50 } })
        {
            Touch("OnDrag", point[0], point[1]);
        }
        Assert.Equal(1, rotateSteer.wheelRow);
        // Releasing and waiting one second must bring wheelRow back to 0.
        Send("wheel", "OnPress", false);
        Wait(1);
        Assert.Equal(0, rotateSteer.wheelRow);
    }

    [Fact]
    public void AdIsRequestedOnceAndReplacedWhenShown()
    {
        // No frame has run yet, so any Awake or Start on the new component has not run when
        // ShowInterstitial is first called.
        new GameObject("ads").AddComponent<Ad>();
        Assert.DoesNotContain("shown", Output(() => Ad.ShowInterstitial()));
        Engine.Frame(Host.FrameTime);
        GoogleMobileAds.Api.InterstitialAd first = Ad.interstitial;
        Ad.RequestInterstitial();
        Assert.Same(first, Ad.interstitial);
        Assert.Contains("shown", Output(() => Ad.ShowInterstitial()));
        Assert.NotSame(first, Ad.interstitial);
        Assert.True(Ad.interstitial.IsLoaded());
    }

    [Fact]
    public void AdIsRequestedAgainAfterAFailedLoad()
    {
        // While offline is set, every load in the ads stub fails. Turning it off and adding a
        // fresh component in a new scene then has to give a loaded ad.
        GoogleMobileAds.Api.InterstitialAd.offline = true;
        new GameObject("ads").AddComponent<Ad>();
        Engine.Frame(Host.FrameTime);
        GoogleMobileAds.Api.InterstitialAd.offline = false;
        Engine.NewScene();
        new GameObject("ads").AddComponent<Ad>();
        Engine.Frame(Host.FrameTime);
        Assert.Contains("shown", Output(() => Ad.ShowInterstitial()));
    }

    [Fact]
    public void ShowAdHidesTheBlackScreenAfterPlay()
    {
        Ad.RequestInterstitial();
        string output = Output(() => { Host.LoadScene("_Loading"); Engine.Frame(Host.FrameTime); });
        Assert.Contains("shown", output);
        GameObject blackScreen = GameObject.Find("Black_Screen");
        Assert.NotNull(blackScreen);
        // With time stopped, the black screen stays through a wait; one scaled second later it
        // must be hidden.
        Time.timeScale = 0;
        Wait(1);
        Assert.True(blackScreen.activeSelf);
        Time.timeScale = 1;
        Wait(1);
        Assert.False(blackScreen.activeSelf);
    }
}
