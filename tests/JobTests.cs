/*
 * Each test drives the game end to end the way a player would and then checks the result. It uses
 * Harness helpers to open scenes or start a game, and Do to send typed commands: tap a name or a
 * screen point, drag, wait, key, pot and hit. It then inspects the loaded level name, state on the
 * Store, Match, Game and User singletons, GUIText labels and the strings the engine appends to
 * Reports. Screen points are pixels on the stub's default 960 by 640 screen, so 480 320 is its
 * centre. After every test, Harness.Dispose fails it if the engine logged an error.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One short test for each job in shared/DESIGN.md.</summary>
public class JobTests : Harness
{
    [Fact]
    public void Job01_LoadingScreenOpensTheMainMenuWhenTheLoadAdCloses()
    {
        Engine.Load(Scenes.First);
        // The two waits bracket the loading delay: after 3.9 s the ad has not loaded, and by 4.1 s
        // in total it has and the menu is open.
        Do("wait 3.9");
        Assert.DoesNotContain("ad: loaded", Reports);
        Do("wait 0.2");
        Assert.Contains("ad: loaded", Reports);
        Assert.Equal("Main", Application.loadedLevelName);
    }

    [Fact]
    public void Job02_MainMenuShowsProgressAndSetsUpAMatch()
    {
        Open("Main");
        // A fresh set of PlayerPrefs starts the player at 300 coins and level 0, and the gift
        // timer near a full day.
        Assert.Equal("300", Text("Coins"));
        Assert.Equal("0", Text("Level"));
        Assert.StartsWith("23:59:", Text("Gift Time"));
        Do("tap CPU");
        Assert.Equal("Tables", Application.loadedLevelName);
        Assert.Equal(GameMode.AI, Match.GetInstance().Mode);
        Assert.NotSame(Match.GetInstance().CharacterA, Match.GetInstance().CharacterB);
        // From the table picker, one Escape goes back as in Job20, and the next ends in
        // Application.Quit, which only sets Engine.QuitRequested in the stub.
        Do("key escape");
        Do("key escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void Job03_DailyGiftOnTheMainMenuShowsTheRewardPrompt()
    {
        // A last gift 25 hours old is past the one-day wait, so the gift is due on opening.
        PlayerPrefs.SetString("received coins", DateTime.Now.AddHours(-25).ToString());
        Open("Main");
        Engine.Frame();
        // 300 starting coins plus the 200-coin reward gives 500.
        Assert.Equal(500, Store.GetInstance().Coins);
        Assert.Equal("200", Text("Reward Coins"));
        Assert.Contains("sound: cash", Reports);
    }

    [Fact]
    public void Job04_TablePickerChargesTheFeeAndOpensTheVersusScreen()
    {
        Open("Main");
        Do("tap CPU");
        Assert.Equal(new[] { "0", "250", "500" }, Engine.Live().Where(g => g.name == "Fee").Select(g => g.GetComponent<GUIText>().text));
        // The screen centre picks the middle table with fee 250: 300 - 250 leaves 50 coins, and
        // the prize is twice the fee.
        Do("tap 480 320");
        Assert.Equal(50, Store.GetInstance().Coins);
        Assert.Equal(500, Match.GetInstance().Prize);
        Assert.Equal("Versus", Application.loadedLevelName);
    }

    [Fact]
    public void Job05_VersusScreenShowsBothSidesThenOpensTheGame()
    {
        Open("Main");
        Do("tap CPU");
        Do("tap 480 320");
        Do("wait 1");
        Match match = Match.GetInstance();
        // Labels in order: the payer's remaining coins, both names, the prize and each side's 250
        // stake.
        Assert.Equal(new[] { "Total: 50", match.CharacterA.Name, match.CharacterB.Name, "500", "250", "250" }, Engine.Labels);
        Do("wait 2");
        Assert.Equal("Game", Application.loadedLevelName);
    }

    [Fact]
    public void Job06_FirstPotGivesTheGroupsAndAnotherShot()
    {
        Game game = StartGame(GameMode.Versus);
        Shoot();
        // The cue ball touches ball 3 and ball 3 is potted, so the first pot is a solid. This
        // gives player A solids, B stripes and A another shot without ball in hand.
        Do("hit 0 3");
        Do("pot 3");
        Do("wait 4");
        Assert.Equal(BallTypes.Solid, game.PlayerA.GetComponent<Player>().BallType);
        Assert.Equal(BallTypes.Stripped, game.PlayerB.GetComponent<Player>().BallType);
        Assert.Same(game.PlayerA, game.Turn.Player);
        Assert.False(game.Turn.BallInHand);
    }

    [Fact]
    public void Job07_DragInThePowerStripShoots()
    {
        StartGame(GameMode.Versus);
        // Dragging 200 pixels left along the strip at the bottom fires the cue ball toward
        // negative x.
        Do("drag 700 40 500 40");
        Assert.Contains("sound: cue hit", Reports);
        Assert.True(Ball(0).rigidbody.velocity.x < -5);
    }

    [Fact]
    public void Job08_DragOnTheTableTurnsTheCueByTheSensitivity()
    {
        StartGame(GameMode.Versus);
        GameObject rotational = Live("WB Rotational");
        Do("drag 400 500 400 300");
        float normal = rotational.transform.eulerAngles.y;
        Assert.NotEqual(0, normal);
        Assert.True(Live("Laser Dot").renderer.enabled);
        rotational.GetComponent<RotationalHUD>().Sensitivity = CueSensitivity.Fast;
        rotational.GetComponent<RotationalHUD>().Rotate(Vector3.zero);
        Do("drag 400 500 400 300");
        // For the same 200-pixel drag, Fast must turn the cue more than 1.5 times as far as the
        // first setting did. Both angles go through Turned, so wrapping past 0 does not matter.
        Assert.True(Turned(rotational.transform.eulerAngles.y) > Turned(normal) * 1.5f);
    }

    static float Turned(float yaw)
    {
        // Folds a yaw in degrees into its distance from 0, in 0 to 180. For example, 350 gives
        // (890 % 360) - 180 = -10, so 10, and 10 gives 190 - 180 = 10.
        return Math.Abs((yaw + 540) % 360 - 180);
    }

    [Fact]
    public void Job09_BallInHandMovesTheCueBallOnFreeClothOnly()
    {
        StartGame(GameMode.Versus);
        Do("drag 720 320 800 400");
        Assert.Equal(new Vector3(8, 0.45f, 2), Ball(0).transform.position);
        Do("drag 800 400 950 400");
        // Pulling further right stops the ball at the cloth's edge, between x 11 and 11.55,
        // instead of following the finger.
        Assert.InRange(Ball(0).transform.position.x, 11, 11.55f);
        // The drag starts at 920, where the ball was stopped, not at 950, where the last drag
        // ended.
        Do("drag 920 400 560 240");
        Assert.Equal(new Vector3(6, 0.45f, -2), Ball(0).transform.position);
    }

    [Fact]
    public void Job10_PottedBallIsReportedAndRemovedAfterThreeSeconds()
    {
        Game game = StartGame(GameMode.Versus);
        Do("pot 5");
        Assert.Single(Match.GetInstance().PlayerAPottedBalls);
        Do("wait 2.9");
        Assert.True(Ball(5).GetComponent<BallPhysics>().IsPotted);
        Do("wait 0.2");
        // Layer 9 tells the ball apart from other objects also named "5"; 2.9 s after the pot it
        // is still there, by 3.1 s it is gone.
        Assert.Null(Engine.Live().FirstOrDefault(g => g.name == "5" && g.layer == 9));
    }

    [Fact]
    public void Job11_ComputerShootsOnItsTurn()
    {
        Game game = StartGame(GameMode.AI);
        Shoot();
        // Clearing drops the reports from setup and the player's own shot, so the asserts below
        // see only what follows.
        Reports.Clear();
        // The 600-frame bound stops the test from hanging if the turn never passes.
        for (int i = 0; i < 600 && game.Turn.Player != game.PlayerB; i++) Engine.Frame();
        // When the turn passes, the ad event is reported first; the computer's cue hit comes
        // within the next 2.5 s.
        Assert.Contains("ad: custom event", Reports);
        Assert.DoesNotContain("sound: cue hit", Reports);
        Do("wait 2.5");
        Assert.Contains("sound: cue hit", Reports);
        Assert.True(game.Turn.Shooted && game.Turn.Player == game.PlayerB);
    }

    [Fact]
    public void Job12_PauseClosesOpensOptionsAndLeaves()
    {
        StartGame(GameMode.Versus);
        Do("tap Pause Button");
        // The pause menu stops time with timeScale 0, and Close puts it back to 1.
        Assert.Equal(0, Time.timeScale);
        Do("tap Close");
        Assert.Null(Live("Pause(Clone)"));
        Assert.Equal(1, Time.timeScale);
        Do("tap Pause Button");
        Do("tap Options");
        Assert.NotNull(Live("Settings Overlay(Clone)"));
        Assert.False(Live("HUD").GetComponent<HUD>().enabled);
        // Escape here only closes the overlay; the level stays the game.
        Do("key escape");
        Assert.Null(Live("Settings Overlay(Clone)"));
        Do("tap Pause Button");
        Do("tap Leave");
        Assert.Contains("ad: lose", Reports);
        Assert.Equal("Main", Application.loadedLevelName);
    }

    [Fact]
    public void Job13_SettingsTurnSoundOffKeepTheSensitivityAndOpenThePolicy()
    {
        Open("Main");
        Do("tap Settings");
        Do("tap Sound On");
        Assert.Equal(0, AudioListener.volume);
        Do("tap Slow");
        // The default of 1 passed here is returned only if nothing was saved under "sens".
        Assert.Equal((int)CueSensitivity.Slow, PlayerPrefs.GetInt("sens", 1));
        Do("tap Privacy Policy");
        Assert.Contains(Reports, r => r.StartsWith("open url: http"));
        Do("key escape");
        Assert.Equal("Main", Application.loadedLevelName);
    }

    [Fact]
    public void Job14_CueShopBuysAndEquips()
    {
        Open("Main");
        Store.GetInstance().Coins = 1200;
        Do("tap Shop");
        Do("tap 307 198");
        // Buying cue 2 costs 1000 of the 1200 coins and equips it at once.
        Assert.Equal(200, Store.GetInstance().Coins);
        Assert.Equal("cue-2", Store.GetInstance().Cue.Id);
        // Equipping the bought default cue again goes through a tap on its own slot.
        Do("tap 134 352");
        Assert.Equal("cue-1", Store.GetInstance().Cue.Id);
        Do("tap Back");
        Assert.Equal("Main", Application.loadedLevelName);
    }

    [Fact]
    public void Job15_EndScreenShowsTheGainsAndReturnsToTheMainMenu()
    {
        StartGame(GameMode.Versus);
        Match.GetInstance().Prize = 50;
        // Potting the 8 ends the game; with Prize set to 50, that is the coin gain shown.
        Do("pot 8");
        Assert.Equal("50", Text("Coins Gained"));
        Assert.Equal("500", Text("Experience Gained"));
        Do("tap 10 10");
        Assert.Equal("Main", Application.loadedLevelName);
        // Leaving the end screen must leave time running, whatever the end screen set.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Job16_TutorialPausesTheFirstGameForFourTaps()
    {
        // The tutorial flag is left unset here, unlike in StartGame, so this first game shows the
        // tutorial.
        Open("Main");
        Match.Instance(Store.GetInstance().FindCharacterTicket(3), Store.GetInstance().FindCharacterTicket(4), GameMode.Versus);
        Engine.Load("Game");
        Engine.Frame();
        float turnTime = Game.GetInstance().TurnTime;
        Do("wait 1");
        // While the tutorial is up, a second of waiting leaves the turn timer where it was.
        Assert.Equal(turnTime, Game.GetInstance().TurnTime);
        for (int i = 0; i < 3; i++) Do("tap 10 10");
        Assert.NotNull(Live("Tutorial(Clone)"));
        Do("tap 10 10");
        Assert.Null(Live("Tutorial(Clone)"));
        Do("wait 1");
        // Once the fourth tap closes it, the timer runs: one second must take off more than 0.9.
        Assert.True(Game.GetInstance().TurnTime < turnTime - 0.9f);
        Engine.Load("Game");
        Engine.Frame();
        // A second versus game does not show the tutorial again; the practice game below does.
        Assert.Null(Live("Tutorial(Clone)"));
        Match.GetInstance().Mode = GameMode.Practice;
        Engine.Load("Game");
        Engine.Frame();
        Assert.NotNull(Live("Tutorial(Clone)"));
    }

    [Fact]
    public void Job17_CharactersHudHighlightsThePlayerOnTurn()
    {
        Game game = StartGame(GameMode.Versus);
        Assert.Equal(Store.GetInstance().FindCharacterTicket(3).Name, Text("Character A Name"));
        GUITexture a = Live("Character A Background").GetComponent<GUITexture>();
        // Player A is on turn at the start, so A's background has red 0.5. After a shot that
        // touches nothing and 4 s, the turn has passed and it falls to 0.149.
        Assert.Equal(0.5f, a.color.r);
        Shoot();
        Do("wait 4");
        Assert.Equal(0.149f, a.color.r);
        Assert.Single(Engine.Live(), g => g.name == "Character 4");
    }

    [Fact]
    public void Job18_ProgressIsReadBackFromPlayerPrefs()
    {
        // No scene is opened: 300 starting coins plus 700 makes 1000, which buys cue 2 at the same
        // 1000 as in Job14, leaving 0.
        Store.GetInstance().GainCoins(700);
        Store.GetInstance().BuyTicket_Virtual(Store.GetInstance().FindCueTicket(2));
        Store.GetInstance().EquipCue(Store.GetInstance().FindCueTicket(2));
        User.GetInstance().GainExperience(2500);
        // New Store and User objects read only PlayerPrefs, so this checks what was saved, not
        // what is in memory. 2500 experience gives level 1.
        Store restarted = new Store();
        Assert.Equal(0, restarted.Coins);
        Assert.True(restarted.FindCueTicket(2).Bought);
        Assert.Equal("cue-2", restarted.Cue.Id);
        Assert.Equal(1u, new User().Level);
    }

    [Fact]
    public void Job19_OneMusicPlayerAndOneSoundManagerAcrossScenes()
    {
        Open("Main");
        SoundManager sounds = SoundManager.GetInstance();
        MusicBackground music = MusicBackground.GetInstance();
        Do("tap Shop");
        Do("tap Back");
        Assert.Same(sounds, SoundManager.GetInstance());
        Assert.Same(music, MusicBackground.GetInstance());
        // After a round trip through the shop, music was started once, by the one surviving
        // MusicBackground.
        Assert.Single(Reports, "sound: music");
    }

    [Fact]
    public void Job20_BackGoesThroughTheHistoryAndTheSurfaceScales()
    {
        Open("Main");
        Do("tap Versus");
        Do("tap Shop");
        // Escape steps back one scene through the history, from the shop to the table picker
        // rather than the menu.
        Do("key escape");
        Assert.Equal("Tables", Application.loadedLevelName);
        Do("tap Back");
        Assert.Equal("Main", Application.loadedLevelName);
        Screen.width = 1920;
        Screen.height = 1280;
        // Doubling the stub screen from 960 by 640 doubles the surface scale to 2.
        Assert.Equal(2, new Surface(new Vector3(960, 640, 0)).Scale.y);
        // Screen sizes are static fields, so they are put back to the stub's defaults for the
        // tests that follow.
        Screen.width = 960;
        Screen.height = 640;
    }
}
