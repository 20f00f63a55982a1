/*
 * Exercises the game's rules through the Play harness: each test sets static tuning in GameParams
 * and CarParams, drives the game with scripted steps such as "tap", "wait", "touch" and "tilt",
 * then asserts on spawned objects, coins, the invite list and on-screen text. Traffic tests swap
 * the round tables round0 and round1 for rows built by Row, so a stage spawns one chosen kind of
 * car. Invite tests feed the login and friend answers through Answer before tapping addCoinBt.
 * Restart is used mid-test to check what a fresh start still holds.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The rules and error paths that the jobs rest on.</summary>
public class RulesTests : Play
{
    /// <summary>A table row that picks only by chance (no runs of normal or medium and hard cars).</summary>
    static RoundParams Row(float normal, float medium, float hard, float truck, int numNeedToPetrol = 1000)
    {
        // Only the four chances and numNeedToPetrol vary between rows; every other argument is
        // held fixed.
        return new RoundParams(normal, medium, hard, truck, 0f, 0.03f, 0, 0, numNeedToPetrol);
    }

    static void PassStage(string transitionSection)
    {
        // One past S_TO_PASS forces the stage to end, and the wait fails unless the caller's
        // transition section appears within 3.
        GameParams.S = GameParams.S_TO_PASS + 1;
        WaitFor(() => Find(transitionSection) != null, 3);
    }

    // Traffic choice

    [Fact]
    public void PetrolComesAfterNumNeedToPetrolCars()
    {
        // With trucks only and numNeedToPetrol 3, the sequence should read like "tptttpt", with a
        // petrol after every third truck.
        RoundParams trucks = Row(0, 0, 0, 1, 3);
        GameParams.round0 = new[] { trucks, trucks, trucks, trucks };
        StartRace();
        // Names reduce to their first letter ("truck…" to 't', "petrol" to 'p'), and normalCar is
        // dropped, so the regex sees only table-driven kinds.
        string kinds = new string(SpawnedDuring(15).Select(o => o.name).Where(n => n != "normalCar").Select(n => n[0]).ToArray());
        Assert.Contains("p", kinds);
        Assert.Matches("^t{0,3}(pttt)*p?t{0,3}$", kinds);
    }

    [Fact]
    public void EachStageTakesItsRowAndAfterFourTheHarderTableAndTopSpeed()
    {
        RoundParams normal = Row(1, 0, 0, 0);
        // Only stage two spawns trucks and round1 opens with hard cars, so the two checks prove
        // which row each stage reads.
        GameParams.round0 = new[] { normal, Row(0, 0, 0, 1), normal, normal };
        GameParams.round1 = new[] { Row(0, 0, 1, 0), normal, normal, normal };
        StartRace();
        PassStage("one2two");
        Assert.All(SpawnedDuring(2).Select(o => o.name).Where(n => n != "normalCar"), n => Assert.StartsWith("truck", n));

        PassStage("two2three");
        PassStage("three2four");
        // Top speed stays 18 through stage four, rises to 19 once four2one starts the harder
        // table, and returns to 18 after exiting home.
        Assert.Equal(18f, CarParams.MAX_SPEED);
        PassStage("four2one");
        Assert.Equal(19f, CarParams.MAX_SPEED);
        // passRoundText is dropped too, since it shows up among the objects spawned at the stage
        // change.
        Assert.All(SpawnedDuring(2).Select(o => o.name).Where(n => n != "normalCar" && n != "passRoundText"), n => Assert.StartsWith("hardCar", n));

        Run("back", "tap exitBt");
        Assert.Equal(18f, CarParams.MAX_SPEED);
    }

    [Fact]
    public void TheFirstCarComesAcrossTheWideOrTheNarrowRoad()
    {
        // While the car stands, traffic drives off the top and a first car comes again.
        CarParams.MAX_SPEED = 0;
        StartRace();
        float[] wide = SpawnedDuring(5).Select(o => o.transform.position.x).ToArray();
        Assert.All(wide, x => Assert.InRange(x, -0.95f, 1.5f));
        // At least one car left of -0.57, the narrow road's left bound, shows the wide road's
        // extra width is really used.
        Assert.Contains(wide, x => x < -0.57f);

        CarParams.MAX_SPEED = 18;
        PassStage("one2two");
        // The section two1 must exist before the car is stopped again, so the first cars come
        // across the narrow road.
        WaitFor(() => Find("two1") != null, 3);
        CarParams.MAX_SPEED = 0;
        float[] narrow = SpawnedDuring(3).Where(o => o.name == "normalCar").Select(o => o.transform.position.x).ToArray();
        Assert.NotEmpty(narrow);
        Assert.All(narrow, x => Assert.InRange(x, -0.57f, 1.45f));
    }

    [Fact]
    public void MediumCarsChangeLaneOnceAndHardCarsSteerTowardThePlayer()
    {
        // Traffic keeps its place beside a car at its own speed.
        CarParams.MAX_SPEED = CarParams.ENEMY_SPEED;
        StartRace();
        // The spawn offsets below are relative to the player, so the car must first reach its full
        // speed.
        WaitFor(() => CarParams.speed == CarParams.MAX_SPEED, 3);
        Vector3 player = Game.player.transform.position;
        // Both cars start 3.7 ahead; the medium one at x 0.3, the hard one a unit left of the
        // player.
        GameObject medium = Spawn(1, 0.3f, player.y + 3.7f);
        GameObject hard = Spawn(2, player.x - 1, player.y + 3.7f);

        Run("wait 1.5");
        float mediumX = medium.transform.position.x;
        Assert.NotEqual(0.3f, mediumX);
        Assert.InRange(mediumX, -1.15f, 1.65f);
        // The hard car moved right, toward the player's x.
        Assert.True(hard.transform.position.x > player.x - 1);
        Run("wait 1");
        // An unchanged x a second later shows the medium car changed lane only once.
        Assert.Equal(mediumX, medium.transform.position.x);
    }

    // Invites

    [Fact]
    public void OnlyNewIdsPayOnceEachAndNothingIsSavedWhenNoOneIsNew()
    {
        GameParams.fbList.Add("ann");
        // With ann known, only bob and cy are new; the duplicate bob pays once, so 5 starting
        // coins plus 2 each gives 9.
        Answer("y", "ann, bob, bob, cy");
        Run("tap addCoinBt");
        Assert.Equal(9, GameParams.coin);
        Assert.Equal(new[] { "ann", "bob", "cy" }, GameParams.fbList);

        Restart();
        GameParams.fbList.Add("ann");
        // After the restart the list holds the three saved ids, so adding ann again duplicates it
        // only in memory.
        Answer("y", "ann");
        Run("tap addCoinBt");
        Assert.Equal("Invited already! Try with others", Text("noticeText"));
        Restart();
        Assert.Equal(9, GameParams.coin);
        // The second restart reloads three ids, not four, proving the refused invite saved
        // nothing.
        Assert.Equal(new[] { "ann", "bob", "cy" }, GameParams.fbList);
    }

    [Fact]
    public void TheExcludeListKeepsTheNewest50InOrder()
    {
        GameParams.fbList.AddRange(Enumerable.Range(1, 49).Select(i => "f" + i));
        Answer("y", "n1,n2,n3");
        Run("tap addCoinBt");
        // 49 old plus 3 new ids make 52, so f1 and f2 drop out; coins are 5 + 3 × 2 = 11.
        Assert.Equal(Enumerable.Range(3, 47).Select(i => "f" + i).Concat(new[] { "n1", "n2", "n3" }), GameParams.fbList);
        Assert.Equal(11, GameParams.coin);
    }

    [Fact]
    public void AFailedLoginAndACancelledInviteEachShowTheirToast()
    {
        Answer("n");
        Run("tap addCoinBt");
        Assert.Equal("Facebook login failed!", Text("noticeText"));

        // An empty friend list counts as a cancelled invite and pays nothing, leaving the starting
        // 5 coins.
        Answer("y", "");
        Run("wait 3", "tap addCoinBt");
        Assert.Equal("Facebook invite cancelled!", Text("noticeText"));
        Assert.Equal(5, GameParams.coin);
    }

    // Save me

    [Fact]
    public void SaveMeCosts5Then10Then15AndShowsThePriceFirst()
    {
        // 30 coins cover exactly 5 + 10 + 15, so the fourth rescue finds 0 coins and the game
        // ends.
        GameParams.coin = 30;
        StartRace();
        foreach (int price in new[] { 5, 10, 15 })
        {
            RunOutOfFuel();
            // The price must be on screen before the tap.
            Assert.Equal("" + price, Text("saveMeCoinText"));
            int coins = GameParams.coin;
            Run("tap saveMeBt");
            Assert.Equal(coins - price, GameParams.coin);
        }

        RunOutOfFuel();
        Run("tap saveMeBt");
        Assert.Equal("Not enough coins! Please \"Add coin\"", Text("noticeText"));
        Assert.True(GameParams.isGameOver);
        Assert.Equal(0, GameParams.coin);
    }

    // Saved data

    [Fact]
    public void GoingHomeAgainKeepsOneCopyOfTheInviteList()
    {
        GameParams.fbList.Add("ann");
        GameParams.SaveFbList();
        Restart();
        StartRace();
        // Going home reloads the list; a single "ann" shows it replaces rather than appends.
        Run("back", "tap exitBt");
        Assert.Equal(new[] { "ann" }, GameParams.fbList);
    }

    // The pause layer

    [Fact]
    public void ATapCountsOnlyWhenPressedAndReleasedOnTheSameButton()
    {
        StartRace();
        Run("back");
        Vector3 rest = Find("continueBt").transform.position;
        Input.Press(rest);
        Engine.RunFrame(1f / 30);
        // A press alone moves continueBt out of its resting place.
        Assert.NotEqual(rest, Find("continueBt").transform.position);

        Input.mousePosition = Find("exitBt").transform.position;
        // Releasing over exitBt after pressing continueBt triggers neither: the game stays paused
        // in GAME_SCENE and continueBt returns to rest.
        Input.Release();
        Engine.RunFrame(1f / 30);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(GameParams.GAME_SCENE, Application.loadedLevel);
        Assert.Equal(rest, Find("continueBt").transform.position);
    }

    /// <summary>Answers a dialog with "n", noting whether the buttons took taps meanwhile.</summary>
    class Watcher : StringReader
    {
        /// <summary>
        /// Stays null until the dialog reads an answer, so the later Assert.False also fails if it
        /// never asks.
        /// </summary>
        public bool? enabledDuringDialog;

        public Watcher() : base("")
        {
        }

        public override string ReadLine()
        {
            // Records whether againBt takes taps at the moment the dialog reads, then declines.
            enabledDuringDialog = Find("againBt").GetComponent<Collider2D>().enabled;
            return "n";
        }
    }

    [Fact]
    public void FacebooksDialogTurnsTheButtonsOffAndOnAgain()
    {
        StartRace();
        RunOutOfFuel();
        Watcher watcher = new Watcher();
        // Routes the dialog's input to the watcher.
        Console.SetIn(watcher);
        Run("tap addCoinBt");
        Assert.False(watcher.enabledDuringDialog);
        Assert.True(Find("againBt").GetComponent<Collider2D>().enabled);
    }

    // The player's car

    [Fact]
    public void PetrolRefillsTheFuel()
    {
        StartRace();
        GameParams.seconds = 40;
        Vector3 at = Game.player.transform.position;
        Spawn(8, at.x, at.y);
        Run("wait 0.1");
        // Touching petrol tops the fuel from 40 back up to 100 and removes the can.
        Assert.Equal(100, GameParams.seconds);
        Assert.Null(Find("petrol"));
    }

    [Fact]
    public void SteeringByTouchAndByTiltStaysOnTheRoad()
    {
        StartRace();
        Run("touch -5", "wait 2");
        // Two seconds of steering hard left or right ends clamped at MIN_X or MAX_X.
        Assert.Equal(CarParams.MIN_X, Game.player.transform.position.x);
        Run("touch 5", "wait 2", "untouch");
        Assert.Equal(CarParams.MAX_X, Game.player.transform.position.x);

        Restart();
        // The tilt button switches control before the race starts.
        Run("tap tiltBt");
        StartRace();
        Run("tilt -1", "wait 2");
        Assert.Equal(CarParams.MIN_X, Game.player.transform.position.x);
        Run("tilt 1", "wait 2");
        Assert.Equal(CarParams.MAX_X, Game.player.transform.position.x);
    }
}
