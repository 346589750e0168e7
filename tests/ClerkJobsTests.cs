/*
 * Plays whole game scenarios through the UI, as a player would. Each test starts a new game and
 * taps through the tutorial. It then clicks hierarchy paths, drags, taps world objects through the
 * game camera and moves game time on with QuickPlay or TestGame.Run, and finally asserts on the
 * game's data. Click, Play, Tap and TapAgent each end with a short real run, so screens and
 * renders have settled before the next step looks them up. The tests cover clerk jobs, dressing
 * and renaming, explore cars, lost cats, the cat boat and composing fragments, and they rebuild
 * all shared singleton state through Start.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// Jobs 28-32: clerks, exploring, the world and the bag.
public class ClerkJobsTests
{
    /// <summary>
    /// Path prefix of the clerk manage screen. UI elements are reached by their hierarchy path, and
    /// "(Clone)" is the name Unity gives an instantiated prefab.
    /// </summary>
    const string Manage = "CanvasTop/UIClerkManage(Clone)/";

    // A new game with its tutorial dialog tapped through.
    static GameData Start()
    {
        GameData game = TestGame.NewGame();
        // Exactly three taps, each one asserted by Click, so a tutorial that needs a different
        // number of taps fails here.
        for (int i = 0; i < 3; i++)
        {
            Click("CanvasMessage/UITutorial(Clone)/UITutorialDialog(Clone)/Box");
        }
        return game;
    }

    static void Click(string path)
    {
        // The path doubles as the assertion message, so a failed click names the element it could
        // not reach.
        Assert.True(EventSystem.Click(path), path);
        // Half a second of run after every click lets the screen that opens settle before the next
        // step searches for it.
        TestGame.Run(0.5f);
    }

    static void Play(int seconds)
    {
        // QuickPlay moves game time on by the given seconds in one call, and the half-second run
        // afterwards lets the scene catch up.
        GameManager.Instance.QuickPlay(seconds);
        TestGame.Run(0.5f);
    }

    // A tap on a world object through the game camera, as the start's tap does.
    static void Tap(Transform t)
    {
        // The collider's center is added because the object's position need not be the middle of
        // its clickable box. The cast assumes a BoxCollider and throws InvalidCastException for
        // any other collider.
        Vector3 point = GameRenderManager.Instance._gameCamera.WorldToScreenPoint(t.position + ((BoxCollider)t.GetComponent<Collider>()).center);
        // Press and release at the same screen point a tenth of a second apart, then half a second
        // for whatever the tap opens.
        Input.SetPointer(point, true);
        TestGame.Run(0.1f);
        Input.SetPointer(point, false);
        TestGame.Run(0.5f);
    }

    static void TapAgent(AgentData data)
    {
        // The agent's area is shown first so that its pooled render is active and can be found.
        GameRenderManager.Instance.ShowArea(data._areaCurrent, false);
        TestGame.Run(0.5f);
        // Pooled renders are reused, so the match needs both an active object and a render bound
        // to this agent's data. First throws if neither the area nor the pool holds one.
        Tap(PoolManager.Instance._agentPool.First(a => a.gameObject.activeInHierarchy && a._data == data).transform);
    }

    [Fact]
    public void AClerkDraggedToAJobWorksAndItsActivityChosenInTheSelectChangesRelations()
    {
        GameData game = Start();
        ApartmentData apartment = game.Apartment;
        Click("CanvasNormal/UIApartment(Clone)/PanelMenuIn/BtnMenuOpen");
        Click("CanvasNormal/UIApartment(Clone)/PanelMenuOut/BtnClerk");
        // Dropping clerk 1 on screen point (200, 1500) only opens the dialog and leaves the work
        // at None. After BtnConfirm the work is Solicit, so that point lies on the Solicit post.
        Assert.True(EventSystem.Drag(Manage + "Clerks/1", new Vector2(200, 1500)));
        Assert.Equal(ApartmentData.WorkType.None, apartment.ClerkGet(1)._work);
        Assert.Equal(apartment.ClerkGet(1).Name, GameObject.Find(Manage + "Dialog/Single/Agent/Name").GetComponent<UnityEngine.UI.Text>().text);
        Click(Manage + "Dialog/BtnConfirm");
        Assert.Equal(ApartmentData.WorkType.Solicit, apartment.ClerkGet(1)._work);
        Click(Manage + "BtnClose");

        // Lodger 1's story opens the activity post, the third in the screen, where clerk 2 is dragged.
        Play(10 * 60);
        AgentLodgerData l1 = apartment.LodgerGet(1);
        TapAgent(l1);
        TestGame.Run(10f, 1f);
        // Waits up to 900 one-second runs for lodger 1's story hint. The loop itself asserts
        // nothing, so if the story never comes, the conversation clicks that follow fail instead.
        for (int i = 0; i < 900 && l1.IsHint() != AgentData.HintType.Story; i++)
        {
            TestGame.Run(1f, 0.25f);
        }
        TapAgent(l1);
        TestGame.Run(10f);
        Click("CanvasTop/UIConversation(Clone)/Choice/Options/0");
        TestGame.Run(10f);
        Click("CanvasTop/UIConversation(Clone)/BtnClose");
        Click("CanvasNormal/UIApartment(Clone)/PanelMenuIn/BtnMenuOpen");
        Click("CanvasNormal/UIApartment(Clone)/PanelMenuOut/BtnClerk");
        // Point (800, 1500) is the post that lodger 1's story opened, as the Activity assert after
        // the confirm shows.
        Assert.True(EventSystem.Drag(Manage + "Clerks/2", new Vector2(800, 1500)));
        Click(Manage + "Dialog/BtnConfirm");
        Assert.Equal(ApartmentData.WorkType.Activity, apartment.ClerkGet(2)._work);
        Click(Manage + "BtnClose");
        Play(10 * 60);
        // LodgerIn(2) brings lodger 2 in directly, without a clerk, so the activity has a second
        // lodger to work on.
        apartment.LodgerIn(2);
        AgentLodgerData l2 = apartment.LodgerGet(2);
        Assert.NotSame(l1, l2);
        // Relations are keyed by the other lodger's id. This one is read before the activity so
        // that the last asserts can see it change.
        int relation = l1.GetRelation(2);
        AgentClerkData clerk = apartment.ClerkGet(2);
        Assert.Equal(AgentData.HintType.WorkActivity, clerk.IsHint());
        TapAgent(clerk);
        // The first activity offered is chosen, and confirming it must show the activity effect on
        // the message canvas.
        Click("CanvasTop/UISelect(Clone)/ActivityPanel/Option0");
        Click("CanvasTop/UISelect(Clone)/BtnConfirm");
        Assert.True(UIManager.Instance.GetUI(UIManager.UIType.ActivityEffect, UIManager.CanvasType.CanvasMessage).gameObject.activeSelf);
        Play(60);
        ApartmentNoticeData notice = apartment._notices.Last();
        Assert.Equal(1f, notice._param);
        // The test accepts any of the three activity outcomes. Whichever one comes, lodger 1's
        // relation to lodger 2 must differ afterwards and the clerk's _workParam must be back at
        // 0.
        Assert.Contains(notice._type, new[] { ApartmentNoticeData.NoticeType.Activity, ApartmentNoticeData.NoticeType.ActivityFail, ApartmentNoticeData.NoticeType.ActivityGreat });
        Assert.NotEqual(relation, l1.GetRelation(2));
        Assert.Equal(0, clerk._workParam);
    }

    [Fact]
    public void AClerkIsDressedFromTheBagUndressedBackIntoItAndRenamed()
    {
        GameData game = Start();
        // One dress of id 1001 goes into the bag. The asserts below show that it is worn in the
        // glasses slot.
        game._bag.ChangeBagItem(BagItemData.Type.Dress, 1001, 1);
        AgentClerkData clerk = game.Apartment.ClerkGet(1);
        Click("CanvasNormal/UIApartment(Clone)/PanelMenuIn/BtnMenuOpen");
        Click("CanvasNormal/UIApartment(Clone)/PanelMenuOut/BtnClerk");

        Click(Manage + "Clerks/1");
        // Tapping the same dress toggles it. The first tap equips it and takes it out of the bag,
        // and the second tap below takes it off and returns it, bringing the amount from 0 back to
        // 1.
        Click(Manage + "Detail/Panel/Dresses/Viewport/Content/1001");
        Click(Manage + "Detail/Panel/BtnClose");
        Assert.Equal(1001, clerk._equipGlasses);
        Assert.Equal(0, game._bag.GetBagItemAmount(BagItemData.Type.Dress, 1001));

        Click(Manage + "Clerks/1");
        Click(Manage + "Detail/Panel/Dresses/Viewport/Content/1001");
        Click(Manage + "Detail/Panel/BtnClose");
        Assert.Equal(0, clerk._equipGlasses);
        Assert.Equal(1, game._bag.GetBagItemAmount(BagItemData.Type.Dress, 1001));

        Click(Manage + "Clerks/1");
        // Tapping the name opens an input. EventSystem.Type enters the new name, which must reach
        // both the clerk's data and the label.
        Click(Manage + "Detail/Panel/Name");
        Assert.True(EventSystem.Type(Manage + "Detail/Panel/Input", "小橘"));
        Assert.Equal("小橘", clerk.Name);
        Assert.Equal("小橘", GameObject.Find(Manage + "Detail/Panel/Name").GetComponent<UnityEngine.UI.Text>().text);
    }

    static Transform InArea(string name)
    {
        // Searches only under the area the game is showing now, so an object of another area is
        // not found.
        return GameRenderManager.Instance._apartment.CurrentArea.transform.Find(name);
    }

    [Fact]
    public void ACatPaysForTheCarTakesEquipmentAndBringsRewardsBackToTheBag()
    {
        GameData game = Start();
        // Area 1's lost value is set to 0 so that this trip keeps its cat. The lost-cat test below
        // sets it to 1.
        LuaManager.Instance.GetCfgExploreArea(1).lost = 0;
        game._bag.ChangeBagItem(BagItemData.Type.Equip, 1, 1);
        // Just over ten minutes of game time, after which car 1 is waiting at the station.
        Play(10 * 60 + 5);
        Assert.Equal(1, game._explore._currentCar);
        Tap(InArea("Normal/CatYard"));
        Assert.Equal(EnumArea.Station, GameRenderManager.Instance._apartment.CurrentAreaType);
        const string station = "CanvasTop/UIStation(Clone)/";

        int money = game.Money;
        Tap(InArea("Seat"));
        Click(station + "SeatPanel/Cats/Viewport/Content/1");
        Click("CanvasMessage/UIMessageBox(Clone)/Frame/OkCancel/BtnOk");
        // Seating cat 1 costs 20 money once the confirm box is accepted, and it puts clerk 1 on
        // Explore work.
        Assert.Equal(money - 20, game.Money);
        Assert.Equal(ApartmentData.WorkType.Explore, game.Apartment.ClerkGet(1)._work);
        Tap(InArea("Bag"));
        Click(station + "BagPanel/BtnAdd");
        Click(station + "EquipSelect/Equips/Viewport/Content/1");
        // The chosen equipment moves from the bag into the car's list, leaving 0 in the bag.
        Assert.Equal(new[] { 1 }, game._explore._equips);
        Assert.Equal(0, game._bag.GetBagItemAmount(BagItemData.Type.Equip, 1));

        // Five minutes later the car has left, so there is no current car, and it is headed for
        // area 1. Fifteen more minutes and it is settled.
        Play(5 * 60);
        Assert.Equal(0, game._explore._currentCar);
        Assert.Equal(1, game._explore._cars[0].area);
        Play(15 * 60);
        Assert.True(game._explore._cars[0].settled);

        // Back at the station from the world map: the car's rewards.
        Tap(InArea("Back"));
        Tap(InArea("Station"));
        Assert.True(GameObject.Find(station + "Result").activeSelf);
        Assert.Empty(game._explore._cars);
        Assert.Equal(1, game._bag.GetBagItemAmount(BagItemData.Type.Card, 1));
        Click(station + "Result/Start/BtnGift");
        Click(station + "Result/Card/BtnNext");
        // Each card dealt shows its own reward, and each reward is in the bag.
        Transform dealt = GameObject.Find(station + "Result/Rewards").transform;
        // Every dealt card must show one of these three names: gift 41, equipment 1 or dress 1001.
        string[] names = { LuaManager.Instance.GetCfgGift(41).name, LuaManager.Instance.GetCfgExploreEquip(1).name, LuaManager.Instance.GetCfgExploreDress(1001).name };
        for (int i = 0; i < dealt.childCount; i++)
        {
            Assert.Contains(dealt.GetChild(i).Find("Other/Name").GetComponent<UnityEngine.UI.Text>().text, names);
        }
        // Equipment 1 was taken out of the bag earlier, so every item counted here came back as a
        // reward, one for each dealt card.
        Assert.Equal(dealt.childCount, game._bag._gifts.Concat(game._bag._equips).Concat(game._bag._dresses).Sum(b => b._amount));
        // Take-all takes the Take button away, so no tap on it empties the queue under take-all.
        Assert.True(EventSystem.Click(station + "Result/Reward/Take/BtnTakeAll"));
        for (int i = 1; i < dealt.childCount; i++)
        {
            EventSystem.Click(station + "Result/Reward/Take/BtnTake");
        }
        TestGame.Run(5f);
        // Finishing destroys the result screen and frees clerk 1 from Explore work.
        Click(station + "Result/Finish/BtnFinish");
        Assert.Null(GameObject.Find(station + "Result"));
        Assert.True(game._bag._gifts.Count + game._bag._equips.Count + game._bag._dresses.Count > 0);
        Assert.Equal(ApartmentData.WorkType.None, game.Apartment.ClerkGet(1)._work);
    }

    [Fact]
    public void ACatLostOnTheTripLeavesTheApartmentAndIsToldInTheResult()
    {
        GameData game = Start();
        // Both areas get lost value 1. Which cat is lost is then read back from the data after the
        // trip rather than fixed in advance.
        LuaManager.Instance.GetCfgExploreArea(1).lost = 1;
        LuaManager.Instance.GetCfgExploreArea(2).lost = 1;
        Play(10 * 60 + 5);
        foreach (int cat in new[] { 1, 2 })
        {
            // Both cats go into the car and onto Explore work directly, without the station UI.
            game._explore.AddCat(cat);
            game.Apartment.ClerkGet(cat).SetWork(ApartmentData.WorkType.Explore);
        }
        Play(30 * 60);
        // A lost cat leaves the apartment, so ClerkGet returns null for it. The other cat is 3
        // minus the lost one (lost 1 gives back 2, lost 2 gives back 1), and it must still exist
        // with no work.
        int lost = game.Apartment.ClerkGet(1) == null ? 1 : 2, back = 3 - lost;
        Assert.Null(game.Apartment.ClerkGet(lost));
        Assert.Equal(ApartmentData.WorkType.None, game.Apartment.ClerkGet(back)._work);
        Assert.False(game._explore.IsClerkExploring(lost));
        // The settled car keeps the lost cat's name for the result screen to show.
        string name = game._explore._cars[0].lostCat;
        Assert.False(string.IsNullOrEmpty(name));

        const string result = "CanvasTop/UIStation(Clone)/Result/";
        Tap(InArea("Normal/CatYard"));
        Click(result + "Start/BtnGift");
        Click(result + "Card/BtnNext");
        Click(result + "Reward/Take/BtnTakeAll");
        TestGame.Run(5f);
        Click(result + "Finish/BtnFinish");
        // After Finish, the Lost panel must contain the cat's name, and only its BtnOk closes the
        // whole result.
        Assert.Contains(name, GameObject.Find(result + "Lost/Text").GetComponent<UnityEngine.UI.Text>().text);
        Click(result + "Lost/BtnOk");
        Assert.Null(GameObject.Find(result));
    }

    [Fact]
    public void TheCatBoatIsCalledPaidForItsFragmentsCollectedAndItLeavesWhenEmpty()
    {
        GameData game = Start();
        // Yard and then Back lead to the world map, where the boat button is.
        Tap(InArea("Normal/CatYard"));
        Tap(InArea("Back"));
        Assert.Equal(EnumArea.WorldMap, GameRenderManager.Instance._apartment.CurrentAreaType);
        // The first tap on the boat button calls the boat. The second tap, two seconds later, asks
        // for 50 money, which the confirm takes.
        Click("CanvasTop/UIWorld(Clone)/BoatButton");
        Assert.True(game._catBoat._appear);
        TestGame.Run(2f);
        int money = game.Money;
        Click("CanvasTop/UIWorld(Clone)/BoatButton");
        Click("CanvasMessage/UIMessageBox(Clone)/Frame/OkCancel/BtnOk");
        Assert.Equal(money - 50, game.Money);
        Assert.True(game._catBoat._payed);

        const string boat = "CanvasTop/UICatBoat(Clone)/";
        int amount = game._catBoat.Amount;
        // The boat holds between 3 and 6 runs, both included.
        Assert.InRange(amount, 3, 6);
        for (int i = 0; i < amount; i++)
        {
            money = game.Money;
            int held = game._bag._fragments.Sum(f => f._amount);
            Click(boat + "Elephant");
            TestGame.Run(2f);
            Transform frags = GameObject.Find(boat + "Frags").transform;
            // Single throws unless exactly one fragment is active, so each run must show one
            // pickup.
            Transform frag = Enumerable.Range(0, frags.childCount).Select(frags.GetChild).Single(t => t.gameObject.activeSelf);
            Click(boat + "Frags/" + frag.name);
            TestGame.Run(2f);
            Assert.False(frag.gameObject.activeSelf);
            // Collecting a run's pickup hides it and pays either money or exactly one more
            // fragment.
            Assert.True(game.Money > money || game._bag._fragments.Sum(f => f._amount) == held + 1);
        }
        // Once all runs are used, closing sends the boat away and brings back the world UI.
        Assert.Equal(0, game._catBoat.Amount);
        Click(boat + "BtnClose");
        Assert.False(game._catBoat._appear);
        Assert.True(UIManager.Instance.GetUI(UIManager.UIType.World, UIManager.CanvasType.CanvasTop).gameObject.activeSelf);
    }

    [Fact]
    public void ClosingTheBoatMidRunDoesNotRefundTheRunWhosePickupsAreCollected()
    {
        GameData game = Start();
        Tap(InArea("Normal/CatYard"));
        Tap(InArea("Back"));
        Click("CanvasTop/UIWorld(Clone)/BoatButton");
        TestGame.Run(2f);
        Click("CanvasTop/UIWorld(Clone)/BoatButton");
        Click("CanvasMessage/UIMessageBox(Clone)/Frame/OkCancel/BtnOk");
        const string boat = "CanvasTop/UICatBoat(Clone)/";
        int amount = game._catBoat.Amount;
        int money = game.Money;
        int held = game._bag._fragments.Sum(f => f._amount);
        // The boat is closed a tenth of a second into a run. That run still pays its money or
        // fragment, and the amount still drops by one.
        Assert.True(EventSystem.Click(boat + "Elephant"));
        TestGame.Run(0.1f);
        Assert.True(EventSystem.Click(boat + "BtnClose"));
        TestGame.Run(0.5f);
        Assert.True(game.Money > money || game._bag._fragments.Sum(f => f._amount) > held);
        Assert.Equal(amount - 1, game._catBoat.Amount);
    }

    [Fact]
    public void FragmentsComposeIntoAGiftAndAClerkAndAGiftShowsItsDetail()
    {
        GameData game = Start();
        // 3 fragments of gift 41 and 5 of clerk 3. The asserts below show that each set composes
        // exactly one item and leaves no fragments.
        game._bag.ChangeFragment(BagItemData.Type.Gift, 41, 3);
        game._bag.ChangeFragment(BagItemData.Type.Clerk, 3, 5);
        Click("CanvasNormal/UIApartment(Clone)/PanelMenuIn/BtnMenuOpen");
        Click("CanvasNormal/UIApartment(Clone)/PanelMenuOut/BtnBag");
        const string bag = "CanvasTop/UIBag(Clone)/";

        // The compose panel takes the fragment's index as its name.
        Click(bag + "FragPanel/0");
        Click(bag + "0/BtnCompose");
        Assert.Equal(1, game._bag.GetBagItemAmount(BagItemData.Type.Gift, 41));
        Assert.Equal(0, game._bag.GetFragmentAmount(BagItemData.Type.Gift, 41));
        Click(bag + "ComposeResult/BtnOk");
        // With the gift fragments used up, the clerk fragments are now at index 0.
        Click(bag + "FragPanel/0");
        Click(bag + "0/BtnCompose");
        Assert.NotNull(game.Apartment.ClerkGet(3));
        Assert.Empty(game._bag._fragments);
        Click(bag + "ComposeResult/BtnOk");

        Click(bag + "TabGift");
        // The first gift in the bag and its detail screen both show gift 41's configured name.
        Assert.Equal("巧克力", GameObject.Find(bag + "GiftPanel/0/Name").GetComponent<UnityEngine.UI.Text>().text);
        Click(bag + "GiftPanel/0");
        Assert.Equal("巧克力", GameObject.Find("CanvasTop/UIItemDetail(Clone)/Gift/_name").GetComponent<UnityEngine.UI.Text>().text);
    }
}
