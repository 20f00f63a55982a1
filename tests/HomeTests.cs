/*
 * Drives the home level with taps and back presses, then checks the label blinks, the level loads,
 * the store URL, the saved settings and the Facebook invites. Restart relaunches the program and
 * resets the statics, but it keeps the test's prefs file. A value that is still there after a
 * Restart must therefore have come from the save.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The jobs of the home level.</summary>
public class HomeTests : Play
{
    [Fact]
    public void StartBlinksItsLabelThenLoadsTheRace()
    {
        Run("tap startBt");
        // The label is hidden at once, and the race loads only after a second of frames.
        Assert.Null(Find("startText"));
        Assert.Equal(GameParams.HOME_SCENE, Application.loadedLevel);

        Run("wait 1");
        Assert.Equal(GameParams.GAME_SCENE, Application.loadedLevel);
        Assert.NotNull(Find("player"));
    }

    [Fact]
    public void RateBlinksItsLabelThenOpensTheStorePage()
    {
        Run("tap rateBt");
        Assert.Null(Find("rateText"));
        // The store page is opened only once the blink has ended.
        Assert.DoesNotContain("open url", Printed);

        Run("wait 1");
        Assert.NotNull(Find("rateText"));
        Assert.Contains("open url: market://details?id=com.classic.roadracing", Printed);
    }

    [Fact]
    public void SteeringChoiceIsSavedAndHighlighted()
    {
        Run("tap tiltBt");
        Assert.Equal(GameParams.TILT, GameParams.controlType);
        // The chosen steering button gets a red channel of 0, and the other keeps 1.
        Assert.Equal(0f, Tint("tiltBt").r);
        Assert.Equal(1f, Tint("touchBt").r);

        // Restart resets controlType to TOUCH, so TILT here can only come from the saved prefs.
        Restart();
        Assert.Equal(GameParams.TILT, GameParams.controlType);
        Run("tap touchBt");
        Assert.Equal(GameParams.TOUCH, GameParams.controlType);
        Assert.Equal(0f, Tint("touchBt").r);
        Assert.Equal(1f, Tint("tiltBt").r);
    }

    [Fact]
    public void SoundOffIsSavedSwapsTheIconAndSilencesTheGame()
    {
        Run("tap soundBt");
        Assert.False(GameParams.sound);
        Assert.Equal("soundOff", Find("soundBt").GetComponent<SpriteRenderer>().sprite.name);

        // The output length before the race lets the check cover only what the race printed.
        int before = Printed.Length;
        StartRace();
        Run("wait 2");
        Assert.DoesNotContain("sound:", Printed.Substring(before));

        Restart();
        Assert.False(GameParams.sound);
        Run("tap soundBt");
        Assert.Equal("soundOn", Find("soundBt").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void ShareLogsInThenOpensTheFeed()
    {
        // Two "y" answers for the two Facebook dialogs: logging in, then posting to the feed.
        Answer("y", "y");
        Run("tap fbBt");
        Assert.True(FB.IsLoggedIn);
        Assert.Contains("facebook feed", Printed);
    }

    [Fact]
    public void InvitingNewFriendsAddsCoinsAndIsSaved()
    {
        // Two new names at 2 coins each add 4 to the 5 of a fresh start, giving 9.
        Answer("y", "ann, bob");
        Run("tap addCoinBt");
        Assert.Equal(9, GameParams.coin);
        Assert.Equal("9", Text("totalCoinText"));
        Assert.Equal("2 new users invited. 4 coins added!", Text("noticeText"));

        Restart();
        Assert.Equal(9, GameParams.coin);
        Assert.Equal(new[] { "ann", "bob" }, GameParams.fbList);
        // The invite sets an expiry more than four days ahead, and it is still there after the
        // Restart.
        Assert.True(GameParams.expire_at > DateTime.Now.AddDays(4));
    }

    [Fact]
    public void BackTogglesTheExitDialogWhoseButtonsRateOrQuit()
    {
        Run("back");
        Assert.NotNull(Find("exitDialog"));
        Run("back");
        Assert.Null(Find("exitDialog"));

        // In the exit dialog, yesBt opens the store page and does not quit; noBt asks the engine
        // to quit.
        Run("back", "tap yesBt");
        Assert.Contains("open url: market://details?id=com.classic.roadracing", Printed);
        Assert.False(Engine.quitRequested);
        Run("tap noBt");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void SavedDataIsShownWhenTheHomeLevelStarts()
    {
        // Each value is saved with its own Save method before the Restart resets the statics, so
        // everything shown afterwards was read back from the prefs file.
        GameParams.coin = 12;
        GameParams.SaveCoin();
        GameParams.sound = false;
        GameParams.SaveSound();
        GameParams.controlType = GameParams.TILT;
        GameParams.SaveControlType();
        GameParams.bestScore = 7;
        GameParams.SaveBestScore();
        GameParams.fbList.AddRange(new[] { "ann", "bob" });
        GameParams.SaveFbList();
        DateTime expiry = DateTime.Now.AddHours(3);
        GameParams.expire_at = expiry;
        GameParams.SaveExpire();

        Restart();
        Assert.Equal("12", Text("totalCoinText"));
        Assert.Equal("soundOff", Find("soundBt").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(0f, Tint("tiltBt").r);
        Assert.Equal(7, GameParams.bestScore);
        Assert.Equal(new[] { "ann", "bob" }, GameParams.fbList);
        Assert.Equal(expiry, GameParams.expire_at);
    }
}
