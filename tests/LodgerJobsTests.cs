/*
 * Plays the lodgers' side of the game through its UI. A solicit clerk brings lodgers, who check
 * in, pay rent, check out, take gifts, play stories, meet for coffee, marry, wish, and show up in
 * the collection and the card book. Helpers build the state each test needs: one or two checked-in
 * lodgers, set relations, fixed random draws. Agents and world objects are reached by calling
 * OnClick on their renders. RunUntil steps game time until a condition holds and asserts it, so an
 * event that never comes fails at that point.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// Jobs 19-27: lodgers come, pay, get gifts, live their stories, marry, wish and are collected.
public class LodgerJobsTests
{
    /// <summary>
    /// Detail of the first room in the room list, which holds the rent, leave and room buttons.
    /// </summary>
    const string Rooms = "CanvasTop/UILivingRoom(Clone)/Content/Room0/Detail";

    /// <summary>
    /// Read anew on every use, since NewGame and Reload replace GameManager's game.
    /// </summary>
    static GameData game => GameManager.Instance.game;
    static ApartmentData apt => GameManager.Instance.game.Apartment;

    static bool Shown(UIManager.UIType type)
    {
        // ExsitsUI is checked first, so a UI that was never created counts as not shown.
        return UIManager.Instance.ExsitsUI(type) && UIManager.Instance.GetUI(type).gameObject.activeSelf;
    }

    // A new game with its tutorial dialog tapped through.
    static void NewGame()
    {
        TestGame.NewGame();
        // Taps until the box no longer takes a click, so the number of tutorial steps does not
        // matter here.
        while (EventSystem.Click("CanvasMessage/UITutorial(Clone)/UITutorialDialog(Clone)/Box"))
        {
            TestGame.Run(0.2f);
        }
    }

    // A new game whose Solicit clerk has brought lodger 1 in and who has been tapped to check in.
    static AgentLodgerData NewGameWithLodger()
    {
        NewGame();
        apt.SetClerkWork(1, ApartmentData.WorkType.Solicit);
        // With clerk 1 on Solicit, 61 game seconds bring lodger 1. The tap and ten seconds of run
        // then check the lodger in.
        GameManager.Instance.QuickPlay(61);
        TestGame.Run(1f);
        AgentLodgerData lodger = apt.LodgerGet(1);
        Tap(lodger);
        TestGame.Run(10f, 1f);
        return lodger;
    }

    // A tap on the lodger where it is shown, as the raycast delivers it.
    static void Tap(AgentData agent)
    {
        // Areas numbered above 100 are reached through the room list's room button rather than
        // ShowArea.
        if ((int)agent._areaCurrent > 100)
        {
            ShowRoomList();
            Assert.True(EventSystem.Click(Rooms + "/BtnRoom"));
        }
        else
        {
            GameRenderManager.Instance.ShowArea(agent._areaCurrent);
        }
        TestGame.Run(0.2f);
        AgentRender render = PoolManager.Instance._agentPool.First(r => r.gameObject.activeSelf && r._data == agent);
        // The animation controller's OnClick is called directly, as a raycast hit on the render
        // would call it.
        render.GetComponentInChildren<AnimationController>().OnClick();
    }

    // Lodger 2 brought into a second room and checked in beside lodger 1; no scripted story runs.
    static AgentLodgerData[] TwoLodgers()
    {
        AgentLodgerData first = NewGameWithLodger();
        apt._finishedStoryEventList.AddRange(new[] { 101, 102, 103 });
        // A second room is built so that lodger 2 has a place, and 200 game seconds let that
        // lodger arrive.
        apt.BuildRoom(1, 1, true);
        GameManager.Instance.QuickPlay(200);
        TestGame.Run(1f);
        AgentLodgerData second = apt.LodgerGet(2);
        Tap(second);
        TestGame.Run(10f, 1f);
        return new[] { first, second };
    }

    static void SetRelation(AgentLodgerData a, AgentLodgerData b, int value)
    {
        // ChangeRelation takes a change, not a value, so each side moves by its own difference.
        // For example, wanting 30 from 12 gives a change of 18. Each side keeps its own relation,
        // so both are set.
        a.ChangeRelation(b.templateID, value - a.GetRelation(b.templateID));
        b.ChangeRelation(a.templateID, value - b.GetRelation(a.templateID));
    }

    // A tap on a world object of the shown area, as the raycast delivers it.
    static void TapWorld(string path)
    {
        // Calls the object's GameRender.OnClick directly, with a short run for what it opens.
        EventSystem.FindPath(path).GetComponent<GameRender>().OnClick();
        TestGame.Run(0.2f);
    }

    // A tap on one of the Achive area's objects, reached from the world map's certificate.
    static void TapInAchive(string name)
    {
        GameRenderManager.Instance.ShowArea(EnumArea.WorldMap);
        // The certificate on the world map opens the Achive area.
        TapWorld("Apartment/Area_WorldMap(Clone)/Certificate");
        TapWorld("Apartment/Area_Achive(Clone)/" + name);
    }

    // A random source that always draws the same point of its range.
    class FixedRandom : System.Random
    {
        readonly double at;
        public FixedRandom(double at) { this.at = at; }
        /// <summary>
        /// NextDouble and the bounded Next overloads draw from Sample, so each draw lands at the
        /// same fraction of its range. At 0.5, a range of 100 gives 50.
        /// </summary>
        protected override double Sample() { return at; }
    }

    // The two lodgers' coffee conversation, opened from the coffee area; option picks the choice.
    static void CoffeeConversation(string option)
    {
        GameRenderManager.Instance.ShowArea(EnumArea.Hall);
        TapWorld("Apartment/Area_Hall(Clone)/Normal/DoorCoffee");
        Assert.True(Shown(UIManager.UIType.Coffee));
        Transform agents = EventSystem.FindPath("CanvasNormal/UICoffee(Clone)/Agents").transform;
        // Taps the first agent the coffee screen shows as active.
        Assert.True(EventSystem.Click("CanvasNormal/UICoffee(Clone)/Agents/" + Enumerable.Range(0, agents.childCount).Select(agents.GetChild).First(a => a.gameObject.activeSelf).name));
        string conversation = "CanvasTop/UIConversation(Clone)";
        // Waits up to 60 game seconds for the chosen option and then for the close button.
        RunUntil(() => Active(conversation + option), 60);
        Assert.True(EventSystem.Click(conversation + option));
        RunUntil(() => Active(conversation + "/BtnClose"), 60);
        Assert.True(EventSystem.Click(conversation + "/BtnClose"));
    }

    // The room list, as the living-room door opens it.
    static void ShowRoomList()
    {
        // Opens the list through UIManager rather than by tapping the door.
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.LivingRoom, UIManager.CanvasType.CanvasTop);
        TestGame.Run(0.2f);
    }

    // Runs the game a second at a time until the condition holds (at most the given game seconds).
    static void RunUntil(System.Func<bool> done, int seconds = 900)
    {
        for (int i = 0; i < seconds && !done(); i++)
        {
            TestGame.Run(1f, 0.25f);
        }
        // done is asserted after the loop, so a condition still false after the last second fails
        // here.
        Assert.True(done());
    }

    static bool Active(string path)
    {
        GameObject go = EventSystem.FindPath(path);
        // FindPath can give null for an unknown path, which counts as not active.
        return go != null && go.activeInHierarchy;
    }

    [Fact]
    public void ASolicitClerkBringsALodgerWhoChecksInOnATap()
    {
        NewGame();
        apt.SetClerkWork(1, ApartmentData.WorkType.Solicit);
        GameManager.Instance.QuickPlay(61);
        TestGame.Run(1f);
        AgentLodgerData lodger = apt.LodgerGet(1);
        Assert.NotNull(lodger);
        // The new lodger is put in room 0 and waits with the CheckIn hint until tapped.
        Assert.Equal(1, apt.GetRoomData(0).Lodger);
        Assert.Equal(AgentData.HintType.CheckIn, lodger.IsHint());

        Tap(lodger);
        // The tap opens the new-lodger screen and sets the lodger to Normal.
        Assert.True(Shown(UIManager.UIType.NewLodger));
        Assert.Equal(AgentLodgerData.LodgerState.Normal, lodger._lodgerState);
    }

    [Fact]
    public void RentIsCollectedFromTheRoomDetail()
    {
        NewGameWithLodger();
        // 130 game seconds let rent build up. Collecting it pays at least 10 and sets RentDays
        // back to 0.
        TestGame.Run(130f, 1f);
        int money = game.Money;
        ShowRoomList();
        Assert.True(EventSystem.Click(Rooms + "/Lodger/BtnRent"));
        Assert.True(game.Money >= money + 10);
        Assert.Equal(0, apt.LodgerGet(1).RentDays);
    }

    [Fact]
    public void AnUnhappyLodgerChecksOutThroughTheCheckGame()
    {
        AgentLodgerData lodger = NewGameWithLodger();
        // One below the leave threshold puts the lodger into CheckOut within two seconds.
        lodger.SetSatisfaction(StaticData.LODGER_OUT_SATISFICATION - 1);
        TestGame.Run(2f, 1f);
        Assert.Equal(AgentData.State.CheckOut, lodger.state);
        ShowRoomList();
        Assert.True(EventSystem.Click(Rooms + "/Lodger/BtnLeave"));
        Assert.Null(apt.LodgerGet(1));
        Assert.True(apt.GetRoomData(0).IsEmpty);
        // The record left behind holds no relation, since its values sum to 0.
        Assert.Equal(0, apt.LodgerRecordGet(1)._relation.Sum(r => r));

        TestGame.Run(4f);
        int money = game.Money;
        Assert.True(EventSystem.Click("CanvasTop/CheckingGame(Clone)/Top/BtnOK"));
        // No circle drawn: every difference the scene hid counts as missed.
        string result = GameObject.Find("/CanvasTop/CheckingGame(Clone)/Result/Text").GetComponent<UnityEngine.UI.Text>().text;
        // The result text ends with the missed count after its last colon.
        int missed = int.Parse(result.Substring(result.LastIndexOf(':') + 1));
        // The bonus is paid only when nothing was missed. Otherwise each miss costs
        // CHECKOUT_INCORRECT_VALUE, so 3 misses cost three times that value.
        Assert.Equal(money + (missed == 0 ? StaticData.CHECKOUT_BONUS : -missed * StaticData.CHECKOUT_INCORRECT_VALUE), game.Money);
        Assert.True(EventSystem.Click("CanvasTop/CheckingGame(Clone)/BtnBack"));
        TestGame.Run(0.2f);
        Assert.Null(GameObject.Find("/CanvasTop/CheckingGame(Clone)"));
    }

    [Fact]
    public void AGiftDraggedOntoTheLodgerInItsRoomChangesSatisfaction()
    {
        AgentLodgerData lodger = NewGameWithLodger();
        GameManager.Instance.QuickPlay(new TimeData(0, 0, 0, 1, 52, 0).TotalSeconds);  // 3:52, bath time in the room
        RunUntil(() => lodger._areaCurrent == EnumArea.Room1, 600);
        game._bag.ChangeBagItem(BagItemData.Type.Gift, 41, 2);
        // Satisfaction is set to 50 so that the gift's effect is a known +5.
        lodger.SetSatisfaction(50);
        ShowRoomList();
        Assert.True(EventSystem.Click(Rooms + "/BtnRoom"));
        TestGame.Run(0.5f);
        Assert.True(EventSystem.Click("CanvasNormal/UILivingRoomBack(Clone)/BtnGift"));
        TestGame.Run(0.2f);

        AgentRender render = PoolManager.Instance._agentPool.First(r => r.gameObject.activeSelf);
        Vector3 at = GameRenderManager.Instance._gameCamera.WorldToScreenPoint(render._texture.transform.position);
        // The gift is dropped on the lodger texture's screen point, projected through the game
        // camera.
        Assert.True(EventSystem.Drag("CanvasNormal/UILivingRoomBack(Clone)/GiftPanel/Scroll/Viewport/Content/0", new Vector2(at.x, at.y)));
        Assert.Equal(55, lodger.Satisfaction);
        // One of the two gifts of id 41 is used up.
        Assert.Equal(1, game._bag._gifts.Single(g => g._id == 41)._amount);
    }

    [Fact]
    public void AStoryIsPlayedFromItsDialogueTreeAndRecorded()
    {
        AgentLodgerData lodger = NewGameWithLodger();
        // Uses RunUntil's default limit of 900 game seconds.
        RunUntil(() => lodger.IsHint() == AgentData.HintType.Story);
        Tap(lodger);
        Assert.True(Shown(UIManager.UIType.Conversation));
        string conversation = "CanvasTop/UIConversation(Clone)";
        RunUntil(() => Active(conversation + "/Choice/Options/0"), 60);
        Assert.True(EventSystem.Click(conversation + "/Choice/Options/0"));
        RunUntil(() => Active(conversation + "/BtnClose"), 60);
        Assert.True(EventSystem.Click(conversation + "/BtnClose"));

        // Story 102 is recorded in three places: the apartment's finished list, the lodger's
        // record and the story records. The lodger then leaves the Story state.
        Assert.Contains(102, apt._finishedStoryEventList);
        Assert.Contains(102, apt.LodgerRecordGet(1)._unlockedStories);
        Assert.Contains(apt.GetAllStoryRecord(), r => r.eventID == 102);
        Assert.NotEqual(AgentData.State.Story, lodger.state);
    }

    [Fact]
    public void ACoffeeDateWithAGiftChangesTheRelation()
    {
        AgentLodgerData[] pair = TwoLodgers();
        // Close plus friend relation is the level set here for a coffee date to come.
        SetRelation(pair[0], pair[1], StaticData.CLOSE_RELATION + StaticData.FRIEND_RELATION);
        RunUntil(() => apt._activedCoffeeStory != 0 && GameManager.Instance.game.Apartment.GetAllLodgers().Values.Any(l => l._areaCurrent == EnumArea.Coffee));
        // The active coffee story and the host's _lodgerStory both hold a lodger id negated, so
        // the minus turns each back into an id for LodgerGet.
        AgentLodgerData host = apt.LodgerGet(-apt._activedCoffeeStory);
        AgentLodgerData guest = apt.LodgerGet(-host._lodgerStory);

        CoffeeConversation("/Choice/OptionsImage/Option(Clone)");
        Assert.NotEqual(StaticData.CLOSE_RELATION + StaticData.FRIEND_RELATION, host.GetRelation(guest.templateID));
        // After the date, the active coffee story is cleared back to 0.
        Assert.Equal(0, apt._activedCoffeeStory);
    }

    [Fact]
    public void AnAcceptedProposalLeadsToAWeddingAndTheMarriageBook()
    {
        AgentLodgerData[] pair = TwoLodgers();
        GameManager.Instance.QuickPlay(1500);  // past today's wedding hour
        // Relation is set to the sum of the friend, close and propose thresholds, with both
        // lodgers at 80 satisfaction.
        SetRelation(pair[0], pair[1], StaticData.FRIEND_RELATION + StaticData.CLOSE_RELATION + StaticData.PROPOSE_RELATION);
        pair[0].SetSatisfaction(80);
        pair[1].SetSatisfaction(80);
        RunUntil(() => apt._activedCoffeeStory != 0 && apt.GetAllLodgers().Values.Any(l => l._areaCurrent == EnumArea.Coffee), 1800);
        GameManager.Instance.random = new FixedRandom(0.5);  // the answer: yes (80%)
        CoffeeConversation("/Choice/Options/0");
        // Each record's _married holds the partner's id: 2 for lodger 1 and 1 for lodger 2.
        Assert.Equal(2, apt.LodgerRecordGet(1)._married);
        Assert.Equal(1, apt.LodgerRecordGet(2)._married);
        Assert.Contains(apt._notices, n => n._type == ApartmentNoticeData.NoticeType.Marry);

        // Seeded again so that the wedding's draws are no longer all fixed at 0.5.
        GameManager.Instance.random = new System.Random(1);
        // With 18000-second days, this gives the seconds until 1:59:30 (7170 s). For example, at
        // today 3000 s it is (7170 - 3000 + 18000) % 18000 = 4170.
        GameManager.Instance.QuickPlay((2 * 3600 - 30 - game._time.TodaySeconds + 5 * 3600) % (5 * 3600));  // next day, 1:59:30
        RunUntil(() => apt.IsWeddingTime(), 60);
        TestGame.Run(3f, 1f);
        // Lodger 2 takes the WeddingMain state during the wedding and leaves it once the wedding
        // time ends.
        Assert.Equal(AgentData.State.WeddingMain, pair[1].state);
        RunUntil(() => !apt.IsWeddingTime(), 600);
        Assert.NotEqual(AgentData.State.WeddingMain, pair[1].state);

        TapInAchive("MarryBook");
        Assert.Contains("喜结良缘", EventSystem.FindPath("CanvasTop/UIMarryBook(Clone)").GetComponent<UIMarryBook>()._content.text);
    }

    [Fact]
    public void AGrantedWishSendsTheLodgerAwayAndALetterComes()
    {
        AgentLodgerData lodger = NewGameWithLodger();
        // With story 102 finished and gift 41 given, the wish must start within 60 seconds.
        apt._finishedStoryEventList.Add(102);
        lodger.SendGift(41);  // a liked gift: the wish's condition
        RunUntil(() => lodger.state == AgentData.State.Wish, 60);
        Assert.Equal(AgentLodgerData.LodgerWish.Finish, apt.LodgerRecordGet(1)._wish);
        Assert.Contains(1, apt._finishedWishEventList);
        // A tap on the dream's background closes it.
        Assert.True(EventSystem.Click("CanvasMessage/Dream/Bg"));
        TestGame.Run(0.5f);
        Assert.False(UIManager.Instance._dreamEffect.gameObject.activeSelf);

        RunUntil(() => apt.GetAllNPC().Count > 0, 120);
        AgentNPCData npc = apt.GetAllNPC()[0];
        // The letter comes with an NPC, which is tapped once it has arrived in the hall. The tap
        // shows the letter and records letter event 3001.
        RunUntil(() => npc.Ariving && npc._areaCurrent == EnumArea.Hall, 600);
        Tap(npc);
        Assert.True(Shown(UIManager.UIType.WishLetter));
        Assert.Contains(3001, apt._finishedLetterEventList);
        Assert.True(EventSystem.Click("CanvasTop/UIWishLetter(Clone)/BtnClose"));

        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.ColletionItem, UIManager.CanvasType.CanvasTop, 1);
        // The collection detail opened with 1 lists letter 3001 among its stories and shows it
        // again.
        Assert.True(EventSystem.Click("CanvasTop/UICollectionDetail(Clone)/Stories/3001"));
        Assert.True(Shown(UIManager.UIType.WishLetter));
    }

    [Fact]
    public void TheCollectionShowsALodgerWhoCanBeRenamedAndHerStoryReplayed()
    {
        AgentLodgerData[] pair = TwoLodgers();
        SetRelation(pair[0], pair[1], StaticData.FRIEND_RELATION);
        // Story 102 is taken off the finished list and then finished through FinishStoryEvent.
        apt._finishedStoryEventList.Remove(102);
        apt.FinishStoryEvent(102);
        apt.LodgerRecordGet(1)._wish = AgentLodgerData.LodgerWish.Active;  // as the UnlockLodgerWish effect does
        Assert.True(EventSystem.Click("CanvasNormal/UIApartment(Clone)/PanelMenuIn/BtnMenuOpen"));
        Assert.True(EventSystem.Click("CanvasNormal/UIApartment(Clone)/PanelMenuOut/BtnCollect"));
        TestGame.Run(0.2f);
        Assert.True(EventSystem.Click("CanvasTop/UICollection(Clone)/Scroll/Viewport/Content/0/1"));
        string detail = "CanvasTop/UICollectionDetail(Clone)";
        Assert.True(Shown(UIManager.UIType.ColletionItem));

        Assert.True(EventSystem.Click(detail + "/Name"));
        Assert.True(EventSystem.Type(detail + "/Input", "画家小美"));
        Assert.Equal("画家小美", apt.LodgerRecordGet(1).Name);
        Assert.Equal("画家小美", EventSystem.FindPath(detail + "/Name").GetComponent<UnityEngine.UI.Text>().text);

        Assert.True(EventSystem.Click(detail + "/BtnRelation"));
        // With a single other lodger, only the first relation row is active.
        Assert.True(Active(detail + "/RelationPanel/Relation0"));
        Assert.False(Active(detail + "/RelationPanel/Relation1"));
        Assert.True(EventSystem.Click(detail + "/BtnWish"));
        // The wish text is the lodger config's wish after the fixed prefix and line break.
        Assert.Equal("心愿:\n" + pair[0].LodgerConfig.wish, EventSystem.FindPath(detail).GetComponent<UICollectionDetail>()._wishText.text);

        Assert.True(EventSystem.Click(detail + "/Stories/102"));
        Assert.True(Shown(UIManager.UIType.Conversation));
        // A replayed story shows BtnEnd.
        Assert.True(Active("CanvasTop/UIConversation(Clone)/BtnEnd"));
    }

    [Fact]
    public void TheAchiveAreaOpensTheCardBookWhoseStoryCardReplaysItsStory()
    {
        NewGame();
        game._bag.ChangeBagItem(BagItemData.Type.Card, 1, 1);
        TapInAchive("CardBook");
        string book = "CanvasTop/UICardBook(Clone)";
        // With card 1 in the bag, slot 1 hides its Empty image while slot 2 still shows it.
        Assert.False(EventSystem.FindPath(book + "/Scroll/Viewport/Content/0/1/Empty").GetComponent<UnityEngine.UI.Image>().enabled);
        Assert.True(EventSystem.FindPath(book + "/Scroll/Viewport/Content/1/2/Empty").GetComponent<UnityEngine.UI.Image>().enabled);

        Assert.True(EventSystem.Click(book + "/Stories/Story102"));
        Assert.True(Shown(UIManager.UIType.StoryDialog));
        RunUntil(() => Active("CanvasTop/UIDialog(Clone)/Choice/Options/Option(Clone)"), 60);
        Assert.True(EventSystem.Click("CanvasTop/UIDialog(Clone)/Choice/Options/Option(Clone)"));
        RunUntil(() => !Shown(UIManager.UIType.StoryDialog), 60);
        // Replaying from the card book does not add story 102 to the finished list.
        Assert.DoesNotContain(102, apt._finishedStoryEventList);

        TapInAchive("Achivement");
        // A locked achievement shows a message box instead of the achievement screen.
        Assert.False(Shown(UIManager.UIType.Achivement));
        Assert.Equal("成就尚未解锁", EventSystem.FindPath("CanvasMessage/UIMessageBox(Clone)/Frame/Content").GetComponent<UnityEngine.UI.Text>().text);
    }
}
