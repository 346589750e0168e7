/*
 * Plays the NFC cat boat, the NFC modules and five mini-games through the running game, as a
 * player would. Each test starts from TestGame.NewGame and moves time on with TestGame.Run or
 * EngineLoop.Frame. Small helpers find apartment areas, tell whether a UI screen exists and is
 * active, read the message box text, and find game instances spawned under a root canvas by their
 * "(Clone)" names. Input comes from simulated NFC tags, the pointer and EventSystem.Click on scene
 * paths. Each test then checks the money, bag, screens and scores the game left behind.
 */
using DigitsNFCToolkit;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Jobs 41-46: the NFC cat boat, the NFC modules and the mini-games.
public class MiniGameJobsTests
{
    static ApartmentArea Area(EnumArea area)
    {
        // Goes through the render manager's apartment singleton, so it only works after a game has
        // been created.
        return GameRenderManager.Instance._apartment.GetArea(area);
    }

    static bool Shown(UIManager.UIType type)
    {
        // The && checks existence first, so GetUI is never called for a UI that was never created.
        // A UI hidden by a Hide command still exists but counts as not shown.
        return UIManager.Instance.ExsitsUI(type) && UIManager.Instance.GetUI(type).gameObject.activeSelf;
    }

    static string MessageText()
    {
        // Returns null instead of stale text when the box is hidden, so asserting a message text
        // also asserts that the box is showing.
        return Shown(UIManager.UIType.MessageBox) ? ((UIMessageBox)UIManager.Instance.GetUI(UIManager.UIType.MessageBox))._content.text : null;
    }

    static Transform Game(string canvas, string name)
    {
        // Searches only under the named root canvas. A null result means the game object has gone,
        // and tests use that to confirm a game closed itself.
        return GameObject.Find("/" + canvas).transform.Find(name);
    }

    // A finger on the screen: pressed at one point, moved, lifted, a frame each.
    static void Finger(Vector2 from, Vector2 to)
    {
        // The press and the move each get a frame, then one more frame while still held, then the
        // release. With from equal to to this is a tap held for three frames.
        Input.SetPointer(from, true);
        EngineLoop.Frame(0.02f);
        Input.SetPointer(to, true);
        EngineLoop.Frame(0.02f);
        EngineLoop.Frame(0.02f);
        Input.SetPointer(to, false);
        EngineLoop.Frame(0.02f);
    }

    [Fact]
    public void AnNfcTagWithANumberSummonsTheCatBoatAndOtherTagsAreRefused()
    {
        GameData game = TestGame.NewGame();
        // Clicking the hall's NFC element opens the NFC screen once a second of game time has run.
        Area(EnumArea.Hall).transform.Find("Normal/NFC").GetComponent<ElementNFCRender>().OnClick();
        TestGame.Run(1f);
        Assert.True(Shown(UIManager.UIType.NFC));
        // The numeric tag "7" becomes the boat's NFC id 7 and closes both the NFC screen and the
        // world screen.
        NativeNFCManager.HoldTag("7");
        TestGame.Run(0.5f);
        Assert.Equal(7, game._catBoat._nfcID);
        Assert.False(Shown(UIManager.UIType.NFC));
        Assert.False(Shown(UIManager.UIType.World));
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.CatBoat, UIManager.CanvasType.CanvasTop);
        // Read after the cat boat screen is shown: the bag must hold a clerk fragment with the
        // tag's id, in the amount COMPOSE_COST[0].
        Assert.Contains(game._bag._fragments, f => f._type == BagItemData.Type.Clerk && f._id == 7 && f._amount == StaticData.COMPOSE_COST[0]);
        UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.CatBoat, UIManager.CanvasType.CanvasTop);
        // With a boat still docked, a second click gives the message instead of opening the NFC
        // screen.
        Area(EnumArea.Hall).transform.Find("Normal/NFC").GetComponent<ElementNFCRender>().OnClick();
        Assert.Equal("港口里已经停靠了猫船了哦，要空出来才能召唤呢", MessageText());
        Assert.False(Shown(UIManager.UIType.NFC));
        UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage);

        // The settings screen opens the NFC reader by a second path. An empty tag and a
        // non-numeric one are each refused with the same message, and the boat keeps id 7.
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Setting, UIManager.CanvasType.CanvasTop);
        ((UISetting)UIManager.Instance.GetUI(UIManager.UIType.Setting)).OnNFCClick();
        TestGame.Run(1f);
        foreach (string tag in new[] { "", "boat" })
        {
            NativeNFCManager.HoldTag(tag);
            TestGame.Run(0.5f);
            Assert.Equal("无效的NFC信息", MessageText());
            UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage);
        }
        Assert.Equal(7, game._catBoat._nfcID);
        Assert.True(Shown(UIManager.UIType.NFC));
    }

    [Fact]
    public void NfcModulesPayOpenTheirScreensAndLaunchTheirGames()
    {
        GameData game = TestGame.NewGame();
        ApartmentArea hall = Area(EnumArea.Hall);
        int money = game.Money;
        // The hall's money tree adds exactly 1, so money becomes m + 1.
        hall.OnNFCMoneyTreeClick(hall.transform.Find("NFCItems/MoneyTree"));
        Assert.Equal(money + 1, game.Money);
        hall.OnNFCMarriageBellClick();
        Assert.True(Shown(UIManager.UIType.NFC_PeachFlower));
        hall.OnNFCShoppingClick();
        Assert.True(Shown(UIManager.UIType.NFC_PhoneShopping));

        // The Joy room's NFC modules: the money tree pays its reward once per allowance step.
        Transform modules = Area(EnumArea.Joy).transform.Find("NFCModules");
        int allowance = game._sggameData.MoneyTreeReward;
        // A click here pays 10 and takes 10 from MoneyTreeReward. Added to the hall tree's 1, the
        // total gain is m + 11.
        modules.Find("NFC_Money").GetComponent<ApartmentAreaModuleNFC>().OnClick();
        Assert.Equal(money + 11, game.Money);
        Assert.Equal(allowance - 10, game._sggameData.MoneyTreeReward);
        // With the allowance at 0, a further click pays nothing and money stays at m + 11.
        game._sggameData.MoneyTreeReward = 0;
        modules.Find("NFC_Money").GetComponent<ApartmentAreaModuleNFC>().OnClick();
        Assert.Equal(money + 11, game.Money);

        // All three games are launched before any frame runs. After half a second each clone sits
        // under CanvasMessage, and the money screen stays hidden while they are open.
        modules.Find("NFC_Switch").GetComponent<ApartmentAreaModuleNFC>().OnClick();
        modules.Find("NFC_Egg").GetComponent<ApartmentAreaModuleNFC>().OnClick();
        hall.OnNFCIcecreamClick();
        TestGame.Run(0.5f);
        Assert.NotNull(Game("CanvasMessage", "SwitchGame(Clone)").GetComponent<SGSwitchManager>());
        Assert.True(Game("CanvasMessage", "FriedEggGame(Clone)").gameObject.activeSelf);
        Assert.True(Game("CanvasMessage", "IcecreamGame(Clone)").gameObject.activeSelf);
        Assert.False(Shown(UIManager.UIType.Money));
    }

    [Fact]
    public void BananaPlayedToItsEndPaysByScore()
    {
        GameData game = TestGame.NewGame();
        // Spending all the money plus 100 leaves the player 100 below zero. After 2 s the test
        // expects the hall's Soul/BananaGame entry to be active.
        game.Expend(game.Money + 100);
        TestGame.Run(2f);
        ApartmentAreaHall hall = (ApartmentAreaHall)Area(EnumArea.Hall);
        Assert.True(hall.transform.Find("Soul/BananaGame").gameObject.activeInHierarchy);
        hall.OnBananaGameClick();
        TestGame.Run(0.5f);
        Transform banana = Game("CanvasTop", "BananaGame(Clone)");
        // The pointer is held for 20 s and released, then 42 s more run, which plays the game to
        // its end: the Result panel shows.
        Input.SetPointer(new Vector2(200f, 100f), true);
        TestGame.Run(20f);
        Input.SetPointer(new Vector2(200f, 100f), false);
        TestGame.Run(42f);
        int score = int.Parse(banana.Find("Top/Score").GetComponent<Text>().text);
        Assert.True(score > 0);
        Assert.True(banana.Find("Result").gameObject.activeSelf);
        int money = game.Money;
        Assert.True(EventSystem.Click("CanvasTop/BananaGame(Clone)/Result/BtnOk"));
        TestGame.Run(0.5f);
        // Pay is score × BANANA_MONEY_PER_SCORE, counted from the money read just before BtnOk.
        // For example, a score of 12 at a rate of 2 adds 24.
        Assert.Equal(money + score * StaticData.BANANA_MONEY_PER_SCORE, game.Money);
        Assert.Null(Game("CanvasTop", "BananaGame(Clone)"));
        // After the clone is destroyed, the smallGaming flag must be cleared.
        Assert.False(GameManager.Instance.smallGaming);
    }

    [Fact]
    public void CheckPaysRightChecksAndChargesWrongOnes()
    {
        GameData game = TestGame.NewGame();
        // Seeding the random source with 2 makes the check scene choose the same differences on
        // every run.
        GameManager.Instance.random = new System.Random(2);
        GameManager.Instance.PlaySmallGameCheck(1, 1);
        TestGame.Run(3f);
        SGCheckScene scene = GameRenderManager.Instance.GetComponentInChildren<SGCheckScene>();
        Camera camera = GameRenderManager.Instance._gameCamera;
        var differences = new System.Collections.Generic.List<Transform>();
        foreach (Transform variant in scene._rooms[0].GetComponentsInChildren<Transform>())
        {
            // Only active objects exactly two levels below room 0 count as differences. The room
            // itself and its direct children are excluded.
            if (variant.parent.parent == scene._rooms[0] && variant.gameObject.activeInHierarchy)
            {
                differences.Add(variant);
            }
        }
        Assert.NotEmpty(differences);
        // At most two differences are tapped, so right is 2 unless fewer exist.
        int right = System.Math.Min(2, differences.Count);
        for (int i = 0; i < right; i++)
        {
            Vector2 p = camera.WorldToScreenPoint(differences[i].position);
            Finger(p, p);
        }
        // The world point (-6, -6) is taken to hold no difference, so this tap counts as one wrong
        // answer.
        Vector2 nowhere = camera.WorldToScreenPoint(new Vector3(-6f, -6f, 0f));
        Finger(nowhere, nowhere);
        // Wrong is the missed tap plus every untapped difference. With 5 differences and right =
        // 2, wrong = 1 + 5 - 2 = 4.
        int wrong = 1 + differences.Count - right;
        int money = game.Money;
        Assert.True(EventSystem.Click("CanvasTop/CheckingGame(Clone)/Top/BtnOK"));
        Assert.Equal("正确:" + right + "，错误:" + wrong, Game("CanvasTop", "CheckingGame(Clone)/Result/Text").GetComponent<Text>().text);
        // The money change is clamped below at -CHECKOUT_REDUCE_LIMIT, so a bad round loses at
        // most that limit.
        int change = right * StaticData.CHECKOUT_CORRECT_VALUE - wrong * StaticData.CHECKOUT_INCORRECT_VALUE;
        Assert.Equal(money + System.Math.Max(change, -StaticData.CHECKOUT_REDUCE_LIMIT), game.Money);
    }

    [Fact]
    public void FootballFromTheGameMenuScoresGoalsAndEnds()
    {
        GameData game = TestGame.NewGame();
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.JoyGame, UIManager.CanvasType.CanvasTop);
        UIJoyGame menu = (UIJoyGame)UIManager.Instance.GetUI(UIManager.UIType.JoyGame);
        menu.OnFootballClick();
        // Without the football machine the menu only shows this message and no game.
        Assert.Equal("该游戏解锁需要\n公寓有台足球机", MessageText());
        // Placing item 38 in slot 4 is what lets the second click start the game.
        game.ApartmentChangeItem(4, 38);
        menu.OnFootballClick();
        TestGame.Run(0.1f, 0.02f);
        Transform football = Game("CanvasMessage", "FootballGame(Clone)");
        for (int round = 0; round < 5; round++)
        {
            // A swipe at x 540 from y 660 up to 400, followed by 4.5 s for the shot to play out.
            // Five rounds must give 5:0 and a result text with the reward.
            Finger(new Vector2(540f, 660f), new Vector2(540f, 400f));
            TestGame.Run(4.5f, 0.02f);
        }
        Assert.Equal("5:0", football.Find("Score").GetComponent<Text>().text);
        Assert.Equal("5:0\n+50香蕉", football.Find("Result/Text").GetComponent<Text>().text);
        int money = game.Money;
        Assert.True(EventSystem.Click("CanvasMessage/FootballGame(Clone)/Result/BtnOk"));
        TestGame.Run(0.5f);
        Assert.Null(Game("CanvasMessage", "FootballGame(Clone)"));
        // Closing the game brings the money screen back; the NFC module test shows it hidden while
        // games run.
        Assert.True(Shown(UIManager.UIType.Money));
        Assert.False(GameManager.Instance.smallGaming);
        // After item 14 is placed in slot 6, the menu's shopping entry opens the phone shopping
        // screen.
        game.ApartmentChangeItem(6, 14);
        menu.OnShoppingClick();
        Assert.True(Shown(UIManager.UIType.NFC_PhoneShopping));
    }

    [Fact]
    public void SnakeTurnsOnItsFourButtonsAndEndsAtTheWall()
    {
        GameData game = TestGame.NewGame();
        Area(EnumArea.Hall).OnNFCGameMachineClick();
        TestGame.Run(0.05f, 0.05f);
        Transform board = Game("CanvasMessage", "SwitchGame(Clone)/Board");
        RectTransform head = board.GetComponent<SGSwitchSnake>().she_Tou;
        string[] buttons = { "BtnUp", "BtnLeft", "BtnDown", "BtnRight" };
        // Each button click moves the head one 30-unit cell at once, with no frame run in between:
        // up adds (0, 30), left (-30, 0).
        Vector2[] steps = { new Vector2(0, 30), new Vector2(-30, 0), new Vector2(0, -30), new Vector2(30, 0) };
        for (int i = 0; i < 4; i++)
        {
            Vector2 before = head.anchoredPosition;
            Assert.True(EventSystem.Click("CanvasMessage/SwitchGame(Clone)/" + buttons[i]));
            Assert.Equal(before + steps[i], head.anchoredPosition);
        }
        int money = game.Money;
        // Left alone for 5 s, the snake ends and the result panel shows.
        TestGame.Run(5f);
        Transform result = Game("CanvasMessage", "SwitchGame(Clone)/Result");
        Assert.True(result.gameObject.activeSelf);
        int score = int.Parse(Game("CanvasMessage", "SwitchGame(Clone)/Score").GetComponent<Text>().text);
        Assert.StartsWith("x" + score, result.Find("Text").GetComponent<Text>().text);
        // The game pays 10 when the score is at least 5, otherwise nothing.
        Assert.Equal(money + (score >= 5 ? 10 : 0), game.Money);
        Assert.True(EventSystem.Click("CanvasMessage/SwitchGame(Clone)/Result/BtnOk"));
        TestGame.Run(0.5f);
        Assert.Null(Game("CanvasMessage", "SwitchGame(Clone)"));
        Assert.False(GameManager.Instance.smallGaming);
    }

    [Fact]
    public void ASnakeThatAPressRunsIntoTheWallMovesNoMore()
    {
        TestGame.NewGame();
        Area(EnumArea.Hall).OnNFCGameMachineClick();
        TestGame.Run(0.05f, 0.05f);
        RectTransform head = Game("CanvasMessage", "SwitchGame(Clone)/Board").GetComponent<SGSwitchSnake>().she_Tou;
        Transform result = Game("CanvasMessage", "SwitchGame(Clone)/Result");
        // Left is pressed at most 40 times, stopping as soon as the result panel appears, which
        // drives the head into the wall.
        for (int i = 0; i < 40 && !result.gameObject.activeSelf; i++)
        {
            Assert.True(EventSystem.Click("CanvasMessage/SwitchGame(Clone)/BtnLeft"));
        }
        Assert.True(result.gameObject.activeSelf);
        Vector2 at = head.anchoredPosition;
        // Once the game has ended, a further press must leave the head where it stopped.
        EventSystem.Click("CanvasMessage/SwitchGame(Clone)/BtnUp");
        Assert.Equal(at, head.anchoredPosition);
    }
}
