/*
 * Plays scripted shots, pots, waits, taps and drags through the shared harness and asserts the
 * resulting game, store, user, menu and HUD state. Game tests start a match with StartGame, drive
 * it with Do command strings, and then read the turn, players, live objects and the Reports log.
 * Store, User and Match tests call singletons or fresh instances directly, and some reach private
 * members through reflection. Every test relies on the harness to give it fresh prefs, coins and
 * scenes, so no test depends on another's order.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using BxLib.BxAds;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests : Harness
{
    /// <summary>
    /// Writes the group straight onto the Player component without any pot, so a test can start
    /// from an assigned group.
    /// </summary>
    static void SetGroup(GameObject player, BallTypes type)
    {
        player.GetComponent<Player>().BallType = type;
    }

    [Theory]
    [InlineData(GameMode.Versus, true)]
    [InlineData(GameMode.AI, false)]
    public void GameNoBallHitIsAFaultGivingTheNextPlayerBallInHand(GameMode mode, bool dragAllowed)
    {
        // In AI mode the cue ball stays undraggable for PlayerB, who holds the AI component, while
        // Versus enables the drag.
        Game game = StartGame(mode);
        Shoot();
        Do("wait 4");
        Assert.Same(game.PlayerB, game.Turn.Player);
        Assert.True(game.Turn.BallInHand);
        Assert.True(Live("Ball In Hand").renderer.enabled);
        Assert.Equal(dragAllowed, Ball(0).GetComponent<BallDrag>().enabled);
    }

    /// <summary>
    /// Only the first contact counts: with solids, hitting 9 or 8 first is a fault and hitting 1 is
    /// not; without a group, hitting 8 is a fault; Practice never faults.
    /// </summary>
    [Theory]
    [InlineData(GameMode.Versus, BallTypes.Solid, 9, true)]
    [InlineData(GameMode.Versus, BallTypes.Solid, 1, false)]
    [InlineData(GameMode.Versus, BallTypes.Stripped, 1, true)]
    [InlineData(GameMode.Versus, BallTypes.None, 8, true)]
    [InlineData(GameMode.Versus, BallTypes.Solid, 8, true)]
    [InlineData(GameMode.Practice, BallTypes.Stripped, 1, false)]
    public void GameTheFirstBallTheCueBallTouchesDecidesTheFault(GameMode mode, BallTypes group, int first, bool fault)
    {
        Game game = StartGame(mode);
        SetGroup(game.PlayerA, group);
        Shoot();
        Do("hit 0 " + first);
        // This second contact with 12 must not change the fault decided by the first contact.
        Do("hit 0 12");
        Assert.Equal(fault, game.Turn.Fault);
        Do("wait 4");
        Assert.Equal(fault, game.Turn.BallInHand);
    }

    [Fact]
    public void GameScratchIsAFaultAndLosesOnceTheGroupIsCleared()
    {
        Game game = StartGame(GameMode.Versus);
        Shoot();
        Do("pot 0");
        Assert.Same(game.PlayerB, game.Turn.Player);
        Assert.True(game.Turn.BallInHand);
        // A scratch places the cue ball at (6, 0.45, 0) with zero velocity.
        Assert.Equal(new Vector3(6, 0.45f, 0), Ball(0).transform.position);
        Assert.Equal(Vector3.zero, Ball(0).rigidbody.velocity);
        Assert.Null(Live("Game Lost(Clone)"));

        // PlayerB now holds solids and pots 1 to 7, so the next scratch comes with the group
        // cleared and must show the lost screen.
        SetGroup(game.PlayerB, BallTypes.Solid);
        for (int n = 1; n <= 7; n++) Do("pot " + n);
        Do("pot 0");
        Assert.NotNull(Live("Game Lost(Clone)"));
    }

    [Theory]
    [InlineData(GameMode.Versus)]
    [InlineData(GameMode.AI)]
    public void GameScratchAfterAnOwnPotStillGivesTheNextPlayerBallInHand(GameMode mode)
    {
        Game game = StartGame(mode);
        Shoot();
        // Own ball 3 is hit first and potted, yet the scratch that follows still passes the turn
        // with ball in hand.
        Do("hit 0 3");
        Do("pot 3");
        Do("pot 0");
        Do("wait 4");
        Assert.Same(game.PlayerB, game.Turn.Player);
        Assert.True(game.Turn.BallInHand);
    }

    [Fact]
    public void GamePotInAFaultedTurnGivesNoShotAgainNorAGroup()
    {
        Game game = StartGame(GameMode.Versus);
        Shoot();
        // Hitting 8 first makes this a fault, so the later pot of 2 neither grants another shot
        // nor assigns solids to PlayerA.
        Do("hit 0 8");
        Do("pot 2");
        Assert.False(game.Turn.ShootAgain);
        Assert.Equal(BallTypes.None, game.PlayerA.GetComponent<Player>().BallType);
        Do("wait 4");
        Assert.Same(game.PlayerB, game.Turn.Player);
    }

    [Fact]
    public void GameFirstPotOfPlayerBGivesPlayerATheOtherGroup()
    {
        Game game = StartGame(GameMode.Versus);
        Shoot();
        // The empty first shot passes the turn, so the pots below are PlayerB's.
        Do("wait 4");
        Shoot();
        Do("hit 0 10");
        Do("pot 10");
        // Ball 3 is counted for PlayerB too, giving 2 potted balls, and it does not change the
        // groups already set by ball 10.
        Do("pot 3");
        Assert.Equal(BallTypes.Stripped, game.PlayerB.GetComponent<Player>().BallType);
        Assert.Equal(BallTypes.Solid, game.PlayerA.GetComponent<Player>().BallType);
        Assert.Equal(2, Match.GetInstance().PlayerBPottedBalls.Count);
    }

    [Theory]
    [InlineData(GameMode.Practice, "", false, "Game Lost")]
    [InlineData(GameMode.Practice, "1 2 3 4 5 6 7 9 10 11 12 13 14 15", false, "Game Victory")]
    [InlineData(GameMode.AI, "1 2 3 4 5 6 7", false, "Game Victory")]
    [InlineData(GameMode.AI, "1", false, "Game Lost")]
    [InlineData(GameMode.AI, "", false, "Game Lost")]
    [InlineData(GameMode.AI, "", true, "Game Victory")]
    [InlineData(GameMode.AI, "9", true, "Game Victory")]
    [InlineData(GameMode.AI, "9 10 11 12 13 14 15", true, "Game Lost")]
    [InlineData(GameMode.Versus, "", false, "Game Victory Player B")]
    [InlineData(GameMode.Versus, "9 10 11 12 13 14 15", false, "Game Victory Player A")]
    [InlineData(GameMode.Versus, "1", true, "Game Victory Player A")]
    public void GameTheBlackWinsOrLosesByModeAndGroup(GameMode mode, string potsFirst, bool playerB, string screen)
    {
        // potsFirst lists the balls potted before the 8, and playerB first lets one turn pass. In
        // Practice the 8 loses unless all fourteen others are down. In AI, solids cleared wins and
        // an early 8 loses. In Versus, an early 8 hands the win to the other player.
        Game game = StartGame(mode);
        if (playerB)
        {
            Shoot();
            Do("wait 4");
        }
        foreach (string n in potsFirst.Split(' ', StringSplitOptions.RemoveEmptyEntries)) Do("pot " + n);
        Do("pot 8");
        // Potting after the match has ended must not raise a second end screen, which the next
        // assertion checks by counting GameLost clones.
        Do("pot 3");
        Assert.Single(Engine.Live(), g => g.name.EndsWith("(Clone)") && g.GetComponent<GameLost>() != null);
        Assert.NotNull(Live(screen + "(Clone)"));
        uint experience = Match.GetInstance().CalculateExperience();
        // A loss credits half of CalculateExperience, and a win credits all of it.
        Assert.Equal(screen == "Game Lost" ? experience / 2 : experience, User.GetInstance().Experience);
        Assert.Contains(screen == "Game Lost" ? "ad: lose" : "ad: win", Reports);
    }

    [Fact]
    public void GameTurnPassesWhenTheTimerRunsOut()
    {
        Game game = StartGame(GameMode.Versus);
        // The turn still belongs to PlayerA at 29.9 seconds and passes once 0.2 more have elapsed,
        // with no ball in hand for the timeout.
        Do("wait 29.9");
        Assert.Same(game.PlayerA, game.Turn.Player);
        Do("wait 0.2");
        Assert.Same(game.PlayerB, game.Turn.Player);
        Assert.False(game.Turn.BallInHand);
    }

    /// <summary>The balls the computer's target search picks in 40 tries, by name.</summary>
    static string[] AiPicks(Game game)
    {
        var findTarget = typeof(AI).GetMethod("FindTarget", BindingFlags.Instance | BindingFlags.NonPublic);
        // FindTarget is private and its choice can vary, so 40 calls gather the set of balls it
        // can return, then distinct and sorted names make that set comparable.
        var picked = Enumerable.Range(0, 40).Select(i => ((TargetInfo)findTarget.Invoke(game.PlayerB.GetComponent<AI>(), null)).ball.name);
        return picked.Distinct().OrderBy(n => n).ToArray();
    }

    [Fact]
    public void AiWithNoClearBallCanPickAnyOfItsBalls()
    {
        Game game = StartGame(GameMode.AI);
        // With 1 to 5 potted and solids set, only 6 and 7 remain, and both must be reachable
        // picks.
        foreach (int n in new[] { 1, 2, 3, 4, 5 }) Do("pot " + n);
        Do("wait 3.1");
        SetGroup(game.PlayerB, BallTypes.Solid);
        Assert.Equal(new[] { "6", "7" }, AiPicks(game));
    }

    [Fact]
    public void AiWithNoGroupYetPicksAClearBall()
    {
        // Right after the break with no group assigned, 15 is the only ball the search returns.
        Assert.Equal(new[] { "15" }, AiPicks(StartGame(GameMode.AI)));
    }

    [Fact]
    public void StoreRefusesAPurchaseWithTooFewCoins()
    {
        Store store = Store.GetInstance();
        // Coins start at 300, which must be too few for cue 2, so nothing is spent or marked
        // bought.
        CueTicket cue = store.FindCueTicket(2);
        Assert.False(store.BuyTicket_Virtual(cue));
        Assert.False(cue.Bought);
        Assert.Equal(300, store.Coins);
    }

    [Fact]
    public void StoreSellsATableAgainAndAgainWithoutKeepingIt()
    {
        Store store = Store.GetInstance();
        TableTicket table = store.TableIATickets[1];
        // 300 plus 200 gives 500, and two purchases bring it to 0, so each sale costs 250. The
        // table is selected as the current Table yet never marked bought or saved to PlayerPrefs.
        store.GainCoins(200);
        Assert.True(store.BuyTicket_Virtual(table));
        Assert.True(store.BuyTicket_Virtual(table));
        Assert.Equal(0, store.Coins);
        Assert.False(table.Bought);
        Assert.Same(table, store.Table);
        Assert.False(PlayerPrefs.HasKey(table.Id));
    }

    [Fact]
    public void StoreKeepsOneCueEquipped()
    {
        Store store = Store.GetInstance();
        store.GainCoins(5000);
        store.BuyTicket_Virtual(store.FindCueTicket(2));
        // Cue 3 is not bought, so equipping it is refused and cue-1 stays equipped.
        store.EquipCue(store.FindCueTicket(3));
        Assert.Equal("cue-1", store.Cue.Id);
        store.EquipCue(store.FindCueTicket(2));
        // Equipping cue-2 leaves it as the only equipped cue and stores its id under the "cue"
        // key.
        Assert.Equal(new[] { "cue-2" }, store.CueTickets.Where(c => c.Equipped).Select(c => c.Id));
        Assert.Equal("cue-2", PlayerPrefs.GetString("cue", ""));
    }

    [Theory]
    [InlineData(23, 300)]
    [InlineData(25, 500)]
    public void StoreGivesTheGiftOnlyAfter24Hours(int hoursAgo, float coins)
    {
        // At 23 hours the balance stays 300 and nothing is received. At 25 hours 200 coins are
        // added for 500, and the gift clock restarts, so more than 23.9 hours remain.
        PlayerPrefs.SetString("received coins", DateTime.Now.AddHours(-hoursAgo).ToString());
        Store store = Store.GetInstance();
        float received = 0;
        store.GiftReceived += c => received = c;
        store.RefreshGift();
        Assert.Equal(coins, store.Coins);
        Assert.Equal(coins - 300, received);
        Assert.True(store.TimeLeftForGift().TotalHours > (hoursAgo > 24 ? 23.9 : 0.9));
    }

    [Fact]
    public void StoreGiftShowsOnePromptAfterTheShopAndTablesWereLeft()
    {
        Open("Main");
        Do("tap Shop");
        Do("key escape");
        Do("tap CPU");
        Do("key escape");
        // The private gift date is set 25 hours back so the gift falls due on the next frame,
        // after the visits to the shop and the tables.
        typeof(Store).GetField("m_receivedCoinsDate", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Store.GetInstance(), DateTime.Now.AddHours(-25));
        Engine.Frame();
        Assert.Equal("Main", Application.loadedLevelName);
        // Exactly one reward prompt must appear, and the scene must stay on Main.
        Assert.Single(Engine.Live(), g => g.name == "Reward Arrived Prompt(Clone)");
    }

    [Fact]
    public void StoreReadsItsGiftDateAgainAfterTheCultureChanges()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            DateTime date = new DateTime(2026, 12, 14, 1, 31, 53);
            // The date is written in the German format, read once by a Store built under de-DE,
            // then read again by a second Store after the culture switches to en-US; it must still
            // parse to the same value.
            PlayerPrefs.SetString("received coins", date.ToString());
            new Store();
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Assert.Equal(date, new Store().ReceivedGiftDate);
        }
        finally
        {
            // Restores the culture so that the following tests parse and format as before.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void UserLevelsUpEvery2000AndFillsTheBar()
    {
        User user = User.GetInstance();
        Assert.False(user.GainExperience(1999));
        // 1999 plus 2501 gives 4500, which is level 2; the 500 past 4000 is a quarter of the 2000
        // step, giving 0.25 for the bar.
        Assert.True(user.GainExperience(2501));
        Assert.Equal(2u, user.Level);
        Assert.Equal(0.25f, user.ExperienceProportion());
        Assert.Equal(4500, PlayerPrefs.GetInt("experience", 0));
    }

    [Fact]
    public void MatchSortsPottedBallsByGroupAndPlayer()
    {
        var match = new Match(null, null, GameMode.Versus);
        // The cue and the 8 join neither group list but still count toward each player's total, so
        // 7 lands in solids, 9 in stripes, and each player holds 2.
        match.BallPockedA(new Ball(BallIds.Cue));
        match.BallPockedA(new Ball(BallIds.Seven));
        match.BallPockedB(new Ball(BallIds.Eight));
        match.BallPockedB(new Ball(BallIds.Nine));
        Assert.Equal(new[] { BallIds.Seven }, match.SolidPottedBalls.Select(b => b.Id));
        Assert.Equal(new[] { BallIds.Nine }, match.StrippedPottedBalls.Select(b => b.Id));
        Assert.Equal(2, match.PlayerAPottedBalls.Count);
        Assert.Equal(2, match.PlayerBPottedBalls.Count);
    }

    [Theory]
    [InlineData(GameMode.AI, 800u)]
    [InlineData(GameMode.Practice, 400u)]
    [InlineData(GameMode.Versus, 500u)]
    public void MatchExperienceDependsOnTheMode(GameMode mode, uint experience)
    {
        Assert.Equal(experience, new Match(null, null, mode).CalculateExperience());
    }

    [Fact]
    public void MenuCommonGoesBackThroughDistinctScenesOnly()
    {
        Open("Main");
        MenuCommon menu = MenuCommon.GetInstance();
        // The repeated Tables load must not be pushed twice, so going back runs Store, then
        // Tables, then Main, and a further back on Main stays there.
        menu.LoadScene("Tables");
        menu.LoadScene("Tables");
        menu.LoadScene("Store");
        Engine.Frame();
        menu.LoadPrevScene();
        Engine.Frame();
        Assert.Equal("Tables", Application.loadedLevelName);
        menu.LoadPrevScene();
        Engine.Frame();
        Assert.Equal("Main", Application.loadedLevelName);
        menu.LoadPrevScene();
        Engine.Frame();
        Assert.Equal("Main", Application.loadedLevelName);
        // Pins the number of scene reports written during this navigation.
        Assert.Equal(4, Reports.Count(r => r.StartsWith("scene: ")));
    }

    [Fact]
    public void HudCancelsAShortDragAndClampsTheComputersShot()
    {
        StartGame(GameMode.Versus);
        // A 2-pixel drag is too short to shoot, so no cue sound plays and rotation stays enabled.
        Do("drag 700 40 698 40");
        Assert.DoesNotContain("sound: cue hit", Reports);
        Assert.True(Live("WB Rotational").GetComponent<RotationalHUD>().RotationEnabled);

        Live("HUD").GetComponent<HUD>().ProgressiveShoot(100000);
        // Runs up to 300 frames until the cue hit sound is reported, then one frame more so the
        // ball velocity has been set.
        for (int i = 0; i < 300 && !Reports.Contains("sound: cue hit"); i++) Engine.Frame();
        Engine.Frame();
        // 36000 / 40 / 60 gives 15, so an oversized power of 100000 must end within 14.55 to 15.
        Assert.InRange(Ball(0).rigidbody.velocity.magnitude, 36000 / 40f / 60 * 0.97f, 36000 / 40f / 60);
    }

    [Fact]
    public void HudPauseLeaveLetsTheNextPracticeGameRun()
    {
        StartGame(GameMode.Versus);
        Do("tap Pause Button");
        Do("tap Leave");
        Do("tap Practice");
        // After leaving a Versus game from the pause menu, a Practice game is started and shot;
        // the cue ball leaving x = 6 shows that the new game advances.
        Do("tap 480 320");
        Do("drag 700 40 400 40");
        Do("wait 1");
        Assert.Equal("Game", Application.loadedLevelName);
        Assert.NotEqual(6f, Ball(0).transform.position.x);
    }

    [Fact]
    public void BallPhysicsBringsASlowBallToRest()
    {
        StartGame(GameMode.Versus);
        Rigidbody body = Ball(3).rigidbody;
        body.velocity = new Vector3(0.5f, 0.2f, 0);
        Engine.Frame();
        // A ball at 0.5 is slowed to 0.49 and then scaled by 0.975, giving 0.47775, and its y
        // velocity is zeroed. At 0.05 the ball is brought fully to rest.
        Assert.Equal(new Vector3(0.49f * 0.975f, 0, 0), body.velocity);
        body.velocity = new Vector3(0.05f, 0, 0);
        Engine.Frame();
        Assert.Equal(Vector3.zero, body.velocity);
    }

    static float[] TableXs()
    {
        // Scales each table's x by 960 and rounds it, so the assertions compare whole numbers.
        return Engine.Live().Where(g => g.name == "Table(Clone)").Select(g => (float)Math.Round(g.transform.position.x * 960)).ToArray();
    }

    [Fact]
    public void TablesShowThePromptWhenCoinsAreShort()
    {
        Open("Main");
        Do("tap CPU");
        // With 300 coins the tapped table is refused with the error sound, and the gift countdown
        // shows 23:59.
        Do("tap 768 320");
        Assert.Equal("Tables", Application.loadedLevelName);
        Assert.Equal(300, Store.GetInstance().Coins);
        Assert.StartsWith("23:59:", Text("Next Gift In"));
        Assert.Contains("sound: error", Reports);
        // After this tap no prompt is left and the scene is still Tables.
        Do("tap 192 320");
        Assert.Null(Live("Not Enough Coins Prompt(Clone)"));
        Assert.Equal("Tables", Application.loadedLevelName);
    }

    [Fact]
    public void TablesScrollWithoutPickingATable()
    {
        Open("Main");
        Do("tap CPU");
        // A 108-unit drag moves the tables from 192, 480 and 768 to 84, 372 and 660, 288 apart,
        // without loading a game.
        Do("drag 300 320 192 320");
        Assert.Equal("Tables", Application.loadedLevelName);
        Assert.Equal(new[] { 84f, 372f, 660f }, TableXs());
    }

    [Fact]
    public void TablesScrollStopsAtEachLimit()
    {
        Open("Main");
        Do("tap CPU");
        // A long left drag stops at -384, -96 and 192, and a long right drag stops back at the
        // start, 192, 480 and 768.
        Do("drag 900 320 0 320");
        Assert.Equal(new[] { -384f, -96f, 192f }, TableXs());
        Do("drag 100 320 900 320");
        Assert.Equal(new[] { 192f, 480f, 768f }, TableXs());
    }

    [Fact]
    public void SettingsKeepTheSensitivityAndTheGameCueFollowsIt()
    {
        Game game = StartGame(GameMode.Versus);
        Do("tap Pause Button");
        Do("tap Options");
        Do("tap Fast");
        // The change reaches the RotationalHUD of the running game at once.
        Assert.Equal(CueSensitivity.Fast, Live("WB Rotational").GetComponent<RotationalHUD>().Sensitivity);
        Engine.Load("Settings");
        Engine.Frame();
        // Reloading Settings shows the Fast button pressed, so the choice is read back on load.
        Assert.True(Live("Fast Pressed").GetComponent<GUITexture>().enabled);
        Assert.False(Live("Fast").GetComponent<GUITexture>().enabled);
    }

    [Fact]
    public void SettingsRevokePopupNoClosesAndYesRevokesAndQuits()
    {
        Open("Settings");
        Do("tap Revoke Consent");
        // While the revoke popup is open, Slow must not change "sens", which still reads 1.
        Do("tap Slow");
        Assert.Equal(1, PlayerPrefs.GetInt("sens", 1));
        Do("tap No");
        Assert.Null(Live("Revoke Popup"));
        Assert.True(BxAds.GetInstance().isConsentAccepted());
        Assert.False(Engine.QuitRequested);
        Do("tap Revoke Consent");
        // Yes withdraws the BxAds consent and requests quit, whereas No only closed the popup.
        Do("tap Yes");
        Assert.False(BxAds.GetInstance().isConsentAccepted());
        Assert.True(Engine.QuitRequested);
    }
}
