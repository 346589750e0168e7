/*
 * Checks the game's lifecycle: a new game's clock ticks and its save reloads, time spent away is
 * caught up both on load and on regaining focus, and a world reset replaces the game. Reload and
 * StartGame build a new GameData, so each test compares it with the object it held before.
 */
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void ANewGameRunsTicksAndItsSaveLoadsAgain()
    {
        GameData game = TestGame.NewGame();
        Assert.True(UIManager.Instance.GetUI(UIManager.UIType.Apartment).gameObject.activeSelf);
        int before = game._time.TotalSeconds;
        TestGame.Run(3f);
        Assert.True(game._time.TotalSeconds > before);
        Assert.True(GameSaveLoad.FileExists);

        int saved = game._time.TotalSeconds;
        // The quit message is sent before Reload, as Unity sends it when an application closes.
        EngineLoop.SendApplicationMessage("OnApplicationQuit");
        TestGame.Reload();
        GameManager.Instance.StartGame();
        TestGame.Run(2f);
        Assert.NotSame(game, GameManager.Instance.game);
        Assert.True(GameManager.Instance.game._time.TotalSeconds >= saved);
        Assert.Equal(game.Money, GameManager.Instance.game.Money);
    }

    [Fact]
    public void TimeAwayIsCaughtUpOnLoadAndOnResume()
    {
        GameData game = TestGame.NewGame();
        // Moving the creation stamp 100 seconds back makes the save look 100 seconds older, and
        // loading must add at least that much time.
        game.CreateTimeStamp -= Utility.SecondsToStamp(100);
        GameSaveLoad.Save(game);
        int saved = game._time.TotalSeconds;

        TestGame.Reload();
        GameManager.Instance.StartGame();
        TestGame.Run(2f);
        game = GameManager.Instance.game;
        Assert.True(game._time.TotalSeconds - saved >= 100);

        saved = game._time.TotalSeconds;
        game.CreateTimeStamp -= Utility.SecondsToStamp(50);
        // Resume is played as focus regained. The catch-up happens inside this message call, with
        // no run after it.
        EngineLoop.SendApplicationMessage("OnApplicationFocus", true);
        Assert.True(game._time.TotalSeconds - saved >= 50);
    }

    [Fact]
    public void ResetWorldStartsOver()
    {
        GameData game = TestGame.NewGame();
        game.Money += 1000;
        TestGame.Run(5f);
        GameManager.Instance.ResetWorld();
        Assert.NotSame(game, GameManager.Instance.game);
        // A reset game starts at TimeData(0, 0, 0, 2) and ends up with less money than the 1000
        // that were added.
        Assert.Equal(new TimeData(0, 0, 0, 2).TotalSeconds, GameManager.Instance.game._time.TotalSeconds);
        Assert.True(GameManager.Instance.game.Money < game.Money);
    }
}
