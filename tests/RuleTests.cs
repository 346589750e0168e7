/*
 * Checks single rules of the game data and managers, mostly by calling them directly instead of
 * going through screens. Game() builds a new game and taps through its tutorial dialog. Config()
 * only resets the loop and loads the Lua config, for tests that read static tables but need no
 * game. Check wraps ActionManager.ConditionCheck. Time rules are driven with GameManager.QuickPlay
 * in seconds. The save tests save, switch user or reload, then load. The HTTP test runs a local
 * listener and reads the message box that HttpManager shows for its replies.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The rules, branches and error paths the jobs rest on: conditions, relations, clerks' hours,
// offline catch-up, saves, the tutorial's resume, the server's errors, the bag, exploring, rewards.
public class RuleTests
{
    // A new game with its tutorial dialog tapped through.
    static GameData Game()
    {
        GameData game = TestGame.NewGame();
        // EventSystem.Click returns false once the dialog box path is gone, which ends the loop.
        // Each tap gets 0.2 s for the next dialog to appear.
        while (EventSystem.Click("CanvasMessage/UITutorial(Clone)/UITutorialDialog(Clone)/Box"))
        {
            TestGame.Run(0.2f);
        }
        return game;
    }

    static void Config()
    {
        // The loop is reset before LuaManager is created and initialised. Tests using Config rely
        // on StaticData and the config tables but have no GameData.
        EngineLoop.Reset();
        new GameObject("LuaManager").AddComponent<LuaManager>().Init();
    }

    static bool Check(EnumCondition condition, params float[] param)
    {
        return ActionManager.ConditionCheck(condition, param);
    }

    [Fact]
    public void EventConditionsReadPresenceGiftCountsAndTheWish()
    {
        GameData game = Game();
        game.Apartment.LodgerIn(1);
        AgentLodgerData lodger = game.Apartment.LodgerGet(1);
        // The second value is the lodger id, and the first asks for presence (1) or absence (0):
        // lodger 1 has moved in, lodger 2 has not. With a single value the check is false.
        Assert.True(Check(EnumCondition.ApartmentHaveLodgerID, 1, 1));
        Assert.False(Check(EnumCondition.ApartmentHaveLodgerID, 0, 1));
        Assert.True(Check(EnumCondition.ApartmentHaveLodgerID, 0, 2));
        Assert.False(Check(EnumCondition.ApartmentHaveLodgerID, 1));  // too short
        // A liked gift (41) raises satisfaction up to the maximum only; 43 is neither liked nor hated.
        lodger.SetSatisfaction(StaticData.LODGER_MAX_SATISFICATION - 2);
        lodger.SendGift(41);
        Assert.Equal(StaticData.LODGER_MAX_SATISFICATION, lodger.Satisfaction);
        lodger.SendGift(43);
        // Lodger 1 has now received gifts 41 and 43. The four cases pin how the three values
        // combine: (1,1,1) and (1,3,2) pass, (1,1,2) and (1,2,1) fail.
        Assert.True(Check(EnumCondition.LodgerReciveGiftAmount, 1, 1, 1));
        Assert.False(Check(EnumCondition.LodgerReciveGiftAmount, 1, 1, 2));
        Assert.False(Check(EnumCondition.LodgerReciveGiftAmount, 1, 2, 1));
        Assert.True(Check(EnumCondition.LodgerReciveGiftAmount, 1, 3, 2));
        Assert.False(Check(EnumCondition.LodgerWishFinished, 1));
        // The wish condition reads _wish directly, so setting it to Finish is enough to pass.
        lodger._wish = AgentLodgerData.LodgerWish.Finish;
        Assert.True(Check(EnumCondition.LodgerWishFinished, 1));
    }

    [Fact]
    public void RelationsStayAtZeroOrAboveAndAnActivityRaisesThemOnlyToFriends()
    {
        GameData game = Game();
        game.Apartment.LodgerIn(1);
        AgentLodgerData lodger = game.Apartment.LodgerGet(1);
        // A negative change from 0 stays at 0.
        lodger.ChangeRelation(2, -5);
        Assert.Equal(0, lodger.GetRelation(2));
        // With the third argument true, +100 stops at FRIEND_RELATION. The plain +5 below goes
        // past it to FRIEND_RELATION + 5.
        lodger.ChangeRelation(2, 100, true);
        Assert.Equal(StaticData.FRIEND_RELATION, lodger.GetRelation(2));
        lodger.ChangeRelation(2, 5);
        Assert.Equal(StaticData.FRIEND_RELATION + 5, lodger.GetRelation(2));
    }

    [Fact]
    public void RelationLevelsAddUpAndBestFriendsAreOfTheSameSexLoversOfTheOther()
    {
        Config();
        int friend = StaticData.FRIEND_RELATION, close = friend + StaticData.CLOSE_RELATION;
        // With F = FRIEND_RELATION and C = F + CLOSE_RELATION: below F is level 0, F up to C - 1
        // is level 1, C is level 2, and C + PROPOSE_RELATION is level 3.
        Assert.Equal(new[] { 0, 1, 1, 2, 3 }, new[] { friend - 1, friend, close - 1, close, close + StaticData.PROPOSE_RELATION }.Select(StaticData.GetLodgerRelationLevel));

        // Lodger 1 is a woman; 2 and 4 are men, 3 is a woman.
        var record = new AgentLodgerRecordData(1);
        // _relation[i] holds lodger 1's relation to lodger i + 1, as the expected Friends {2, 3,
        // 4} show.
        record._relation[1] = (byte)(close + 1);
        record._relation[2] = (byte)(close + 1);
        record._relation[3] = (byte)(friend + 1);
        Assert.Equal(new[] { 2, 3, 4 }, record.Friends);
        // Lodgers 2 and 3 are both at close + 1: woman 3 becomes the best friend and man 2 the
        // lover. Lodger 4, at friend + 1, is only a friend.
        Assert.Equal(new[] { 3 }, record.BestFriend);
        Assert.Equal(2, record.Lover);
    }

    [Fact]
    public void AProposalNeedsOppositeSexesBothSatisfiedAndNeitherMarried()
    {
        GameData game = Game();
        // Two rooms are built before three lodgers move in.
        game.Apartment.BuildRoom(1, 1, true);
        game.Apartment.BuildRoom(1, 2, true);
        AgentLodgerData[] l = new[] { 1, 2, 3 }.Select(id => { game.Apartment.LodgerIn(id); return game.Apartment.LodgerGet(id); }).ToArray();
        int propose = StaticData.FRIEND_RELATION + StaticData.CLOSE_RELATION + StaticData.PROPOSE_RELATION;
        foreach (AgentLodgerData lodger in l) lodger.SetSatisfaction(80);
        // Lodger 1 reaches the proposal level with both 2 and 3. Only man 2 passes, because woman
        // 3 shares lodger 1's sex.
        l[0].ChangeRelation(2, propose);
        l[0].ChangeRelation(3, propose);
        Assert.True(l[0].IsMarryChecking(l[1]));
        Assert.False(l[0].IsMarryChecking(l[2]));

        // One point below PROPOSE_REQUIRE_SATISFICATION fails, as does being already married
        // (_married = 4) with satisfaction restored.
        l[1].SetSatisfaction(StaticData.PROPOSE_REQUIRE_SATISFICATION - 1);
        Assert.False(l[0].IsMarryChecking(l[1]));
        l[1].SetSatisfaction(80);
        l[1]._record._married = 4;
        Assert.False(l[0].IsMarryChecking(l[1]));
    }

    [Fact]
    public void ClerksWorkOnlyInTheDayHours()
    {
        GameData game = Game();
        // To 3:59:30: half a minute before hour 4, a night hour like hour 0.
        GameManager.Instance.QuickPlay(new TimeData(0, 0, 0, 3, 59, 30).TodaySeconds - game._time.TodaySeconds);
        // Soliciting starts at 3:59:30, and the next 1800 s pass without lodger 1 arriving.
        game.Apartment.SetClerkWork(1, ApartmentData.WorkType.Solicit);
        GameManager.Instance.QuickPlay(600);
        GameManager.Instance.QuickPlay(1200);
        Assert.Null(game.Apartment.LodgerGet(1));

        // At 1:00:40 of the next day the 30 s before the night and the 40 after it make the minute soliciting takes.
        GameManager.Instance.QuickPlay(5 * 3600 - game._time.TodaySeconds + 3640);
        Assert.NotNull(game.Apartment.LodgerGet(1));
    }

    [Fact]
    public void TimeAwayIsCappedItsGainCutToTheRoomsShareAndANewDayRestocksTheShop()
    {
        GameData game = Game();
        game.ApartmentChangeItem(3, 12);  // the hot-dog car: 10 in stock at 8
        var shop = game._shopData;
        int money = game.Money;
        GameManager.Instance.QuickPlay(5 * 3600 - game._time.TodaySeconds + 60);
        // The new day is detected by reference: _shopData must be a new object.
        Assert.NotSame(shop, game._shopData);
        // The stock sold while away (80) is cut to the one room's offline share (0.8).
        Assert.Equal(64, game.Money - money);

        int time = game._time.TotalSeconds;
        int freeze = LuaManager.Instance._cfgCommonMisc.OFFLINE_FREEZE_TIME;
        // Being away freeze + 600 s moves the clock only by freeze. For example, a freeze of 7200
        // moves 7200 s, not 7800.
        GameManager.Instance.QuickPlay(freeze + 600);
        Assert.Equal(time + freeze, game._time.TotalSeconds);
    }

    [Fact]
    public void EachPhoneHasItsOwnSave()
    {
        GameData game = TestGame.NewGame();
        // The 500 makes the saved money differ from a fresh game's.
        game.Money += 500;
        GameSaveLoad.Save(game);
        // The save is expected to belong to user "13800000000"; another number finds no file, and
        // switching back loads the saved money.
        GameSaveLoad.User = "13800000001";
        Assert.False(GameSaveLoad.FileExists);
        GameSaveLoad.User = "13800000000";
        GameData loaded = null;
        GameSaveLoad.Load(ref loaded);
        Assert.Equal(game.Money, loaded.Money);
    }

    [Fact]
    public void AnUnfinishedTutorialResumesAtItsSegmentsStartAndOnePast40IsFinished()
    {
        // Step 9 resumes at 7. Step 41 becomes int.MaxValue and also marks the exploring tutorial
        // finished.
        foreach (int step in new[] { 9, 41 })
        {
            GameData game = TestGame.NewGame();
            game._tutorialStep = step;
            GameSaveLoad.Save(game);
            // Reload and StartGame are what read the save back.
            TestGame.Reload();
            GameManager.Instance.StartGame();
            TestGame.Run(2f);
            Assert.Equal(step == 9 ? 7 : int.MaxValue, GameManager.Instance.game._tutorialStep);
            Assert.Equal(step != 9, GameManager.Instance.game._explore._tutorialFinished);
        }
    }

    [Fact]
    public void AnHttpErrorIsToldAsSuchAndNotReadAsTheServersAnswer()
    {
        // Binding to port 0 lets the system pick a free port, which is released again for the
        // HttpListener.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        // user/check fails at the HTTP level with a 400; user/code answers 200 carrying status 500.
        new Thread(() =>
        {
            try
            {
                // Serves until listener.Stop makes GetContext throw HttpListenerException, which
                // ends the thread. IsBackground keeps the thread from holding the process open.
                while (true)
                {
                    HttpListenerContext c = listener.GetContext();
                    // Requests are routed on the path suffix alone.
                    bool check = c.Request.Url.AbsolutePath.EndsWith("check");
                    c.Response.StatusCode = check ? 400 : 200;
                    c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(check ? "{\"status\":400,\"msg\":\"\"}" : "{\"status\":500,\"msg\":\"busy\"}"));
                    c.Response.Close();
                }
            }
            catch (HttpListenerException) { }
        }) { IsBackground = true }.Start();
        try
        {
            TestGame.NewScene();
            HttpManager.Instance._prefix = "http://127.0.0.1:" + port + "/";
            HttpManager.Instance.CheckCode("1234");
            // A 400 status is reported as "Network Error:400" and its body is not read as an
            // answer. A 200 carrying status 500 becomes "Server Error:" with that status and the
            // msg.
            Assert.StartsWith("Network Error:400", Box());
            UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage);
            HttpManager.Instance.GetCode("13800000001");
            Assert.Equal("Server Error:500 busy", Box());
        }
        finally
        {
            // Runs even when an assertion fails, and also stops the serving thread.
            listener.Stop();
        }
    }

    // Frames run until the message box shows (the answer comes over the network); its text.
    static string Box()
    {
        // Gives up to 200 frames of 0.1 s, each with 20 ms of real sleep so the reply can arrive;
        // returns null if the box never shows.
        for (int i = 0; i < 200; i++)
        {
            GameObject box = GameObject.Find("/CanvasMessage/UIMessageBox(Clone)/Frame/Content");
            if (box != null && box.activeInHierarchy)
            {
                return box.GetComponent<UnityEngine.UI.Text>().text;
            }
            EngineLoop.Frame(0.1f);
            Thread.Sleep(20);
        }
        return null;
    }

    [Fact]
    public void TheBagDropsEmptyStacksAndPutsComposableFragmentsFirst()
    {
        Config();
        var bag = new BagData();
        // Adding 1 and then -1 removes the gift stack. A -1 on a fragment that is not there leaves
        // the list empty.
        bag.ChangeBagItem(BagItemData.Type.Gift, 41, 1);
        bag.ChangeBagItem(BagItemData.Type.Gift, 41, -1);
        Assert.Empty(bag._gifts);
        bag.ChangeFragment(BagItemData.Type.Gift, 41, -1);
        Assert.Empty(bag._fragments);

        bag.ChangeFragment(BagItemData.Type.Gift, 41, 1);
        bag.ChangeFragment(BagItemData.Type.Clerk, 3, 1);
        // Clerk 3 ends at exactly its compose cost, 1 + (cost - 1), and is listed before gift 41
        // although it was added after it.
        bag.ChangeFragment(BagItemData.Type.Clerk, 3, StaticData.COMPOSE_COST[(int)BagItemData.Type.Clerk] - 1);
        Assert.Equal(new[] { 3, 41 }, bag._fragments.Select(f => f._id));
    }

    [Fact]
    public void TheExploreClockRunsThroughSeveralPhasesAndEquipmentShortensTheTrip()
    {
        TestGame.NewScene();
        var explore = new ExploreData { _tutorialFinished = true };
        var clock = new TimeData(0, 0, 0, 0, 0, 30);
        // Continue gets the change between the clock and s seconds later, then the clock moves on,
        // so each span is seen exactly once.
        System.Action<int> pass = s => { explore.Continue(clock.TimeChanged(s)); clock.AddSecond(s); };
        // Starting from 0:00:30, after 901 s the timer reads 599, one second short of ten minutes
        // to the next car.
        pass(15 * 60 + 1);  // a car came at 10 minutes and left empty at 15
        Assert.Equal(0, explore._currentCar);
        Assert.Equal(10 * 60 - 1, explore._timer.TotalSeconds);
        // The remaining 599 s bring the next car, so _currentCar becomes 1.
        pass(10 * 60 - 1);
        Assert.Equal(1, explore._currentCar);
        // The compass sends it to the forest (20 / speed 10 * 5 = 10 minutes), the shoes halve that.
        explore.AddCat(1);
        explore.AddEquip(1);
        explore.AddEquip(2);
        pass(5 * 60 - 1);
        pass(1);  // leaves on a second that starts no new minute
        Assert.Equal(1, explore._cars[0].area);
        Assert.Equal(5, explore._cars[0].minutes);
    }

    [Fact]
    public void AMiniGameStopsPayingOnceItsAllowanceIsSpent()
    {
        GameData game = TestGame.NewGame();
        int money = game.Money;
        // The snake's allowance is 200; a score of 20 earns 50.
        for (int i = 0; i < 4; i++) Assert.Equal(50, game._sggameData.SettleReward(4, 20));
        Assert.Equal(0, game._sggameData.SettleReward(4, 20));
        Assert.Equal(money + 200, game.Money);
    }

    [Fact]
    public void AnNfcBoatLeavingLeavesTheNormalBoatAndItsCountdown()
    {
        var boat = new CatBoatData { _intervalTime = 5, _nfcID = 7, _appear = true };
        // Disappear clears only the NFC id: _appear stays true and _intervalTime stays 5.
        boat.Disappear();
        Assert.Equal(0, boat._nfcID);
        Assert.True(boat._appear);
        Assert.Equal(5, boat._intervalTime);
    }
}
