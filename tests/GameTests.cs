/*
 * Drives the race level with the host's taps, back presses and waits, starting from the home
 * level, then checks the game's statics, the shown texts and the printed sound lines. Most tests
 * begin with StartRace, which taps start and waits for the start sound to finish. The game-over
 * tests then use RunOutOfFuel, which sets the fuel to one second and waits for game over. WaitFor
 * runs frames of 0.1 s until its condition holds, so each timeout is a budget of game time.
 */
using UnityEngine;
using Xunit;

/// <summary>The jobs of the game level.</summary>
public class GameTests : Play
{
    [Fact]
    public void TheCarSpeedsUpAfterTheStartSoundWhileTheRoadScrollsAndWraps()
    {
        Run("tap startBt", "wait 1");
        // One second after the tap the start sound is still playing, so the car has not moved yet.
        Assert.Equal(0f, CarParams.speed);
        Assert.Contains("sound: start", Printed);

        WaitFor(() => GameParams.finishStartSound, 4);
        Assert.Contains("sound: engine", Printed);
        WaitFor(() => CarParams.speed == CarParams.MAX_SPEED, 5);
        Assert.Equal("400", Text("speedText"));
        // The time text shows the fuel seconds as a plain number.
        Assert.Equal("" + GameParams.seconds, Text("timeText"));

        // The road pieces scroll down and wrap: within 5 s, one1 is moved back above one2.
        WaitFor(() => Find("one1").transform.position.y > Find("one2").transform.position.y, 5);
    }

    [Fact]
    public void TrafficComesAndEachCarPassedScores()
    {
        StartRace();
        WaitFor(() => GameParams.score > 0, 30);
        // Passing a car needs traffic, so up to 30 s are allowed, and at least one object in the
        // level must carry EnemyController1.
        Assert.Contains(Engine.Objects, o => o.GetComponent<EnemyController1>() != null);
    }

    [Fact]
    public void FuelCountsDownWarnsUnderTenAndEndsTheGameAtZero()
    {
        StartRace();
        // At 11 seconds a single tick takes the fuel under 10, where the warning tints the time
        // text with a red channel of 0 and plays petrolLow.
        GameParams.seconds = 11;
        WaitFor(() => GameParams.seconds < 10, 2);
        Run("wait 0.1");
        Assert.Equal(0f, Find("timeText").GetComponent<TextMesh>().color.r);
        Assert.Contains("sound: petrolLow", Printed);

        // From 9 seconds left, the count needs 9 times timePerSecond of game time to reach zero;
        // the extra second is slack.
        WaitFor(() => GameParams.isGameOver, 9 * GameParams.timePerSecond + 1);
        Assert.NotNull(Find("gameoverText"));
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void TouchingACarPlaysTheBoomAndStopsTheCar()
    {
        StartRace();
        // The car must be faster than the traffic, so it closes on a car placed half a unit ahead
        // of it.
        WaitFor(() => CarParams.speed > CarParams.ENEMY_SPEED, 3);
        Vector3 at = Game.player.transform.position;
        Spawn(0, at.x, at.y + 0.5f);
        Run("wait 0.1");
        Assert.Contains("sound: boom", Printed);
        Assert.True(CarParams.speed < 1);

        // After the crash the car speeds up again to MAX_SPEED within 5 s.
        WaitFor(() => CarParams.speed == CarParams.MAX_SPEED, 5);
    }

    [Fact]
    public void PassingAStageBringsItsSectionCoinsFuelAndBanner()
    {
        StartRace();
        GameParams.seconds = 50;
        // Setting S past S_TO_PASS passes the stage on the next frame: fuel is refilled from 50 to
        // at least 99, and the mini car goes back to its start height, compared to one decimal
        // place.
        GameParams.S = GameParams.S_TO_PASS + 1;
        Run("wait 0.1");
        Assert.True(GameParams.seconds >= 99);
        Assert.Equal(GameParams.MINI_CAR_START_Y, Game.miniCar.transform.position.y, 1);

        WaitFor(() => Find("one2two") != null, 3);
        // Restart leaves 5 coins, so 8 means the stage added 3.
        Assert.Equal(8, GameParams.coin);
        Assert.NotNull(Find("passRoundText"));
        Assert.Contains("sound: passRound", Printed);
    }

    [Fact]
    public void BackPausesContinueResumesAndExitGoesHome()
    {
        StartRace();
        Run("back");
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(Find("pauseText"));
        // The second AudioSource on the player is stopped by the pause.
        Assert.False(Game.player.GetComponent<CarController>().GetComponents<AudioSource>()[1].isPlaying);
        float y = Find("one1").transform.position.y;
        Run("wait 1");
        // With timeScale 0, a second of frames leaves the road where it was.
        Assert.Equal(y, Find("one1").transform.position.y);

        Run("tap continueBt", "wait 0.5");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Find("pauseLayer"));
        Assert.NotEqual(y, Find("one1").transform.position.y);

        GameParams.score = 3;
        Run("back", "tap exitBt");
        Assert.Equal(GameParams.HOME_SCENE, Application.loadedLevel);
        // Exit resets the game state: the score of 3 goes back to 0 and the fuel to 100.
        Assert.Equal(0, GameParams.score);
        Assert.Equal(100, GameParams.seconds);
    }

    [Fact]
    public void GameOverShowsScoreAndBestAgainRestartsAndBackGoesHome()
    {
        StartRace();
        GameParams.score = 42;
        RunOutOfFuel();
        // The score is padded to six digits: 42 gives "000042", and since 42 beats the best of 0
        // it becomes the best.
        Assert.Equal("000042", Text("scoreText"));
        Assert.Equal("000042", Text("bestText"));
        // Clearing bestScore and loading it again gives 42, which shows the best score was already
        // saved at game over.
        GameParams.bestScore = 0;
        GameParams.GetSaveData();
        Assert.Equal(42, GameParams.bestScore);

        // Restarting with "again" puts MAX_SPEED back from 19 to 18.
        CarParams.MAX_SPEED = 19;
        Run("tap againBt", "wait 0.1");
        Assert.Equal(GameParams.GAME_SCENE, Application.loadedLevel);
        Assert.False(GameParams.isGameOver);
        Assert.Equal(0, GameParams.score);
        Assert.Equal(18f, CarParams.MAX_SPEED);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Find("pauseLayer"));

        StartRace();
        RunOutOfFuel();
        Run("back");
        Assert.Equal(GameParams.HOME_SCENE, Application.loadedLevel);
    }

    [Fact]
    public void SaveMeSpendsCoinsAndGoesOnWith35Fuel()
    {
        StartRace();
        RunOutOfFuel();
        Run("tap saveMeBt");
        // A fresh start gives 5 coins; after saving the run, none are left.
        Assert.Equal(0, GameParams.coin);
        Assert.False(GameParams.isGameOver);
        Assert.Null(Find("pauseLayer"));
        Assert.Equal(35, GameParams.seconds);

        // The fuel starts counting down again from 35 within one second.
        WaitFor(() => GameParams.seconds < 35, 1);
    }

    [Fact]
    public void AddCoinOnTheGameOverScreenInvitesFriends()
    {
        StartRace();
        RunOutOfFuel();
        // Two answers for the Facebook dialogs: "y", then one friend's name. One new friend adds 2
        // coins, so 5 + 2 = 7.
        Answer("y", "ann");
        Run("tap addCoinBt");
        Assert.Equal(7, GameParams.coin);
        Assert.Equal("7", Text("totalCoinText"));
        Assert.Equal("1 new users invited. 2 coins added!", Text("noticeText"));
    }
}
