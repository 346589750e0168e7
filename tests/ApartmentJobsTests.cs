/*
 * Each test drives the running game scene through its own UI handlers, the message box's Ok button
 * and simulated pointer taps, then checks the results against the game data. Every test begins
 * with Game(), which makes a new game, reseeds the shared random source and taps through the
 * tutorial dialogs. After that, the test acts on GameManager.Instance.game and on the
 * GameRenderManager.Instance singletons. Tap turns a world object's position into a screen point
 * through the game camera, then presses, holds and releases the pointer, running frames between
 * steps so the input is seen. Module and UI are short lookups into the rendered apartment and the
 * UIManager.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// Jobs 9, 10, 12-18: the apartment's day, money, areas, rooms and furniture.
public class ApartmentJobsTests
{
    /// <summary>
    /// Tests assert on the bool that EventSystem.Click returns for this path: true where a confirm
    /// dialog must be offered, false where none should be clickable.
    /// </summary>
    const string Ok = "CanvasMessage/UIMessageBox(Clone)/Frame/OkCancel/BtnOk";

    static GameData Game()
    {
        GameData game = TestGame.NewGame();
        // NewGame seeds the random source with 1 when it reloads. Reseeding with 7 here makes the
        // hourly events and lodger choices in these tests repeat from run to run.
        GameManager.Instance.random = new System.Random(7);
        // Clicks the tutorial box until the click reports false, with 0.5 s between clicks so the
        // next dialog has time to appear.
        while (EventSystem.Click("CanvasMessage/UITutorial(Clone)/UITutorialDialog(Clone)/Box"))
        {
            TestGame.Run(0.5f);
        }
        return game;
    }

    // A finger on a world object, held for the given time, then lifted.
    static void Tap(GameObject go, float hold = 0.1f)
    {
        // The tap aims at the collider's centre offset, so it lands on the collider rather than
        // the transform origin. Without a BoxCollider, the origin itself is used.
        BoxCollider box = go.GetComponent<BoxCollider>();
        Vector3 point = GameRenderManager.Instance._gameCamera.WorldToScreenPoint(go.transform.position + (box != null ? box.center : Vector3.zero));
        Input.SetPointer(point, true);
        // The default hold of 0.1 s is a short tap. HoldingFurnitureOffersToRemoveIt passes 0.7 s
        // to make a long press.
        TestGame.Run(hold);
        Input.SetPointer(point, false);
        // The frames after release give the game time to act on the lift before the test asserts.
        TestGame.Run(0.2f);
    }

    static T UI<T>(UIManager.UIType type) where T : UIBase
    {
        // A plain cast, so asking for the wrong T throws InvalidCastException rather than
        // returning null.
        return (T)UIManager.Instance.GetUI(type);
    }

    static ApartmentAreaModule Module(int id)
    {
        return GameRenderManager.Instance._apartment.GetModule(id);
    }

    [Fact]
    public void EachHourDirtsRoomsAndBringsCleaningsThievesAndNotices()
    {
        GameData game = Game();
        // Builds rooms in slots 1 to 4, so five rooms, with slot 0 counted, can gather dirt and
        // notices.
        for (int i = 1; i < 5; i++) game.Apartment.BuildRoom(1, i, true);
        game.Apartment.LodgerIn(1);
        AgentLodgerData lodger = game.Apartment.LodgerGet(1);
        lodger.SetSatisfaction(80);
        // Puts item 12 into module 3, the hot-dog car that the final assert checks.
        game.ApartmentChangeItem(3, 12);

        UIApartment hud = UI<UIApartment>(UIManager.UIType.Apartment);
        // Matches by name prefix, so any notice type whose name starts with "Thief" counts as a
        // theft.
        System.Func<ApartmentNoticeData, bool> theft = n => n._type.ToString().StartsWith("Thief");
        System.Func<ApartmentNoticeData, bool> clean = n => n._type == ApartmentNoticeData.NoticeType.Clean;
        // Each click adds one game hour. The loop stops once more than three days have passed and
        // both kinds of notice exist, or after 250 hours, so it cannot run forever if they never
        // come.
        for (int h = 0; h < 250 && !(game._time.TotalDays > 3 && game.Apartment._notices.Any(theft) && game.Apartment._notices.Any(clean)); h++)
        {
            hud.OnTimeAddClick();
        }

        // More than three days with no cleaning should leave more than two days of upkeep owed.
        Assert.True(game.Apartment.GetLodgerRoom(1).MainTainDays > 2);
        Assert.True(lodger.Satisfaction < 80);
        Assert.True(game.Apartment._garbage > 0);
        Assert.Contains(game.Apartment._notices, n => theft(n));
        Assert.Contains(game.Apartment._notices, n => clean(n));
        // A day settled at once sells the hot-dog car's whole stock.
        Assert.Equal(0, game.Apartment._unlockedModules.Find(m => m.moduleID == 3).param);
    }

    [Fact]
    public void ACoinIsCollectedAndAnEmptyShopRestocked()
    {
        GameData game = Game();
        // Puts item 1 into module 1. The next hour then leaves a coin on it.
        game.ApartmentChangeItem(1, 1);
        UI<UIApartment>(UIManager.UIType.Apartment).OnTimeAddClick();
        // One short run lets the coin object be shown before it is looked up.
        TestGame.Run(0.2f);
        ApartmentAreaModule module = Module(1);
        GameObject coin = module.transform.Find("Money(Clone)").gameObject;
        Assert.True(coin.activeSelf);

        int money = game.Money;
        Tap(coin);
        // Tapping the coin adds 10 to the money and leaves the module's param at 10.
        Assert.Equal(money + 10, game.Money);
        Assert.Equal(10, game.Apartment._unlockedModules.Find(m => m.moduleID == 1).param);
        Assert.False(coin.activeSelf);

        // A sold-out hot-dog car asks to restock.
        game.ApartmentChangeItem(3, 12);
        ApartmentModuleData car = game.Apartment._unlockedModules.Find(m => m.moduleID == 3);
        // A param of 0 stands for an empty stock in this test, as the restock prompt shows.
        car.param = 0;
        // The food area is shown first so module 3 is on screen and the tap can hit it.
        GameRenderManager.Instance.ShowArea(EnumArea.Food);
        Tap(Module(3).gameObject);
        Assert.True(EventSystem.Click(Ok));
        Assert.Equal(10, car.param);
        // Money is still the earlier total plus the coin's 10, so the restock charged nothing.
        Assert.Equal(money + 10, game.Money);

        // A lodger out to play may buy a hot dog: one from the stock, its price paid.
        game.Apartment.LodgerIn(1);
        AgentLodgerData lodger = game.Apartment.LodgerGet(1);
        // Sets the behaviour and the Normal state again and again, up to 300 times, until the
        // random choice picks a purchase.
        for (int i = 0; i < 300 && lodger._purchasing == AgentData.HintType.None; i++)
        {
            lodger._behavior = 10020;
            lodger.SetState(AgentData.State.Normal);
        }
        Assert.Equal(AgentData.HintType.HotDog, lodger._purchasing);
        // Settling the state with true completes the purchase. The stock drops from 10 to 9, and
        // money goes from +10 to +18, so the hot dog paid 8.
        lodger.SetState(AgentData.State.Normal, true);
        Assert.Equal(9, car.param);
        Assert.Equal(money + 18, game.Money);
    }

    [Fact]
    public void MoneyBelowZeroTurnsToSoulAndBackAboveZeroReturns()
    {
        GameData game = Game();
        // Opening the living room first lets the test check that going into debt hides it.
        GameRenderManager.Instance._apartment.GetArea(EnumArea.Hall).ExitToLiving();
        var hall = (ApartmentAreaHall)GameRenderManager.Instance._apartment.GetArea(EnumArea.Hall);
        Assert.True(UI<UILivingRoom>(UIManager.UIType.LivingRoom).gameObject.activeSelf);

        // Spends the whole balance plus 100, leaving exactly -100.
        game.Expend(game.Money + 100);
        Assert.Equal(-100, game.Money);
        Assert.False(UI<UILivingRoom>(UIManager.UIType.LivingRoom).gameObject.activeSelf);
        Assert.False(UI<UIApartment>(UIManager.UIType.Apartment).gameObject.activeSelf);
        Assert.False(hall.transform.Find("Normal").gameObject.activeSelf);
        Assert.True(hall.transform.Find("Soul").gameObject.activeSelf);
        Assert.Equal("Soul", GameManager.Instance.GetImageSceneType());

        // Adding 150 to -100 gives +50. Above zero, the HUD and the hall's Normal child return and
        // Soul hides.
        game.Income(150);
        Assert.True(UI<UIApartment>(UIManager.UIType.Apartment).gameObject.activeSelf);
        Assert.True(hall.transform.Find("Normal").gameObject.activeSelf);
        Assert.False(hall.transform.Find("Soul").gameObject.activeSelf);
    }

    [Fact]
    public void AreasChangeByDoorsDragAndExitsAndTheMapMarksTheArea()
    {
        Game();
        Apartment apartment = GameRenderManager.Instance._apartment;
        // The food area's Joy door is found under _rightArea because the food area is not the
        // current area yet.
        Tap(GameObject.Find("/Apartment").transform.Find("_rightArea/Area_Food(Clone)/DoorJoy").gameObject);
        Assert.Equal(EnumArea.Joy, apartment.CurrentAreaType);
        apartment.CurrentArea.ExitToHall();
        Assert.Equal(EnumArea.Hall, apartment.CurrentAreaType);
        Tap(apartment.CurrentArea.transform.Find("Normal/DoorGym").gameObject);
        Assert.Equal(EnumArea.Gym, apartment.CurrentAreaType);
        apartment.CurrentArea.ExitToHall();

        // A swipe to the left shows the neighbour on the right.
        Input.SetPointer(new Vector3(900, 900, 0), true);
        TestGame.Run(0.1f);
        // The pointer moves 800 px to the left while held. Starting from the hall, the release
        // should leave the Food area current.
        Input.SetPointer(new Vector3(100, 900, 0), true);
        TestGame.Run(0.1f);
        Input.SetPointer(new Vector3(100, 900, 0), false);
        TestGame.Run(0.2f);
        Assert.Equal(EnumArea.Food, apartment.CurrentAreaType);

        Assert.True(EventSystem.Click("CanvasNormal/UIApartment(Clone)/BtnMap"));
        UIMap map = UI<UIMap>(UIManager.UIType.Map);
        // The map's location marker is parented under the node named after the current area.
        Assert.Equal("Food", map._location.parent.name);
    }

    [Fact]
    public void RoomSlotsUnlockAtTheirCostUpToTheRoofLadder()
    {
        GameData game = Game();
        // Sets the money to exactly 1000, so the four unlock costs can be checked to add up to the
        // whole balance.
        game.Income(1000 - game.Money);
        GameRenderManager.Instance._apartment.GetArea(EnumArea.Hall).ExitToLiving();
        UILivingRoom list = UI<UILivingRoom>(UIManager.UIType.LivingRoom);
        Assert.False(list._ladder.gameObject.activeSelf);
        System.Func<int, bool> offersUnlock = i => list._rooms[i].transform.Find("BtnUnlock").gameObject.activeSelf;
        // Slot 0 is owned from the start, so it offers no unlock.
        Assert.False(offersUnlock(0));

        for (int i = 1; i < 5; i++)
        {
            Assert.True(offersUnlock(i));
            list._rooms[i].OnUnlockClick();
            Assert.True(EventSystem.Click(Ok));
            Assert.False(offersUnlock(i));
        }
        // All four unlocks together cost exactly 1000.
        Assert.Equal(0, game.Money);
        // Room levels by slot read 1, 1, 2, 2, 3 after unlocking.
        Assert.Equal(new[] { 1, 1, 2, 2, 3 }, Enumerable.Range(0, 5).Select(i => game.Apartment.GetRoomData(i).Level));
        // The ladder shows only once slots 1 to 4 are unlocked.
        Assert.True(list._ladder.gameObject.activeSelf);

        list.OnLadderClick();
        Assert.True(UIManager.Instance.GetUI(UIManager.UIType.AreaRoof).gameObject.activeSelf);
        Assert.Equal(EnumArea.Roof, GameRenderManager.Instance._apartment.CurrentAreaType);
    }

    [Fact]
    public void UnlockingWithoutMoneyOnlyTellsTheCost()
    {
        GameData game = Game();
        // Spends all but 50.
        game.Expend(game.Money - 50);
        GameRenderManager.Instance._apartment.GetArea(EnumArea.Hall).ExitToLiving();
        UI<UILivingRoom>(UIManager.UIType.LivingRoom)._rooms[1].OnUnlockClick();
        // With 50 on hand, the dialog gives no Ok to click. Money stays at 50 and only the
        // starting room exists.
        Assert.False(EventSystem.Click(Ok));
        Assert.Equal(50, game.Money);
        Assert.Single(game.Apartment._rooms);
    }

    [Fact]
    public void BuildingFromTheRoomDetailBuildsTheNextFreeRoom()
    {
        GameData game = Game();
        GameRenderManager.Instance._apartment.GetArea(EnumArea.Hall).ExitToLiving();
        UILivingDetail detail = UI<UILivingRoom>(UIManager.UIType.LivingRoom)._rooms[0]._detail;
        int money = game.Money;
        // Each pass builds the next free slot: slot 1 on the first pass, slot 2 on the second.
        for (int n = 1; n <= 2; n++)
        {
            detail.OnBuildRoomClick();
            UIBuilding building = UI<UIBuilding>(UIManager.UIType.Building);
            building.OnBuildingClick(0);
            building.OnConfirmClick();
            Assert.True(EventSystem.Click(Ok));
            Assert.Equal(n + 1, game.Apartment._rooms.Count);
            Assert.NotNull(game.Apartment.GetRoomData(n));
            // Option 0 costs 100 per room, so after the second build the balance is 200 below the
            // start.
            Assert.Equal(money - 100 * n, game.Money);
        }
    }

    [Fact]
    public void ARoomIsRebuiltToAnotherLevelAndItsUpkeepPaid()
    {
        GameData game = Game();
        game.Apartment.LodgerIn(1);
        UIApartment hud = UI<UIApartment>(UIManager.UIType.Apartment);
        // Ten hours with a lodger build up upkeep days on room 0.
        for (int h = 0; h < 10; h++) hud.OnTimeAddClick();
        // Extra money so that cleaning and rebuilding can be paid.
        game.Income(1000);
        ApartmentRoomData room = game.Apartment.GetRoomData(0);
        int days = room.MainTainDays;
        Assert.True(days > 0);

        GameRenderManager.Instance._apartment.GetArea(EnumArea.Hall).ExitToLiving();
        UILivingDetail detail = UI<UILivingRoom>(UIManager.UIType.LivingRoom)._rooms[0]._detail;
        int money = game.Money;
        detail.OnCleanClick();
        Assert.True(EventSystem.Click(Ok));
        // Cleaning costs 5 per owed day. For example, 3 days cost 15, and the count then resets to
        // 0.
        Assert.Equal(money - 5 * days, game.Money);
        Assert.Equal(0, room.MainTainDays);

        money = game.Money;
        detail.OnRebuildClick();
        UIReBuilding rebuilding = UI<UIReBuilding>(UIManager.UIType.ReBuilding);
        // Option 1 rebuilds to level 2 for 200.
        rebuilding.OnBuildingClick(1);
        rebuilding.OnConfirmClick();
        Assert.True(EventSystem.Click(Ok));
        Assert.Equal(2, room.Level);
        Assert.Equal(money - 200, game.Money);

        // Going back down costs the base price, and the dialog asks for that price.
        money = game.Money;
        detail.OnRebuildClick();
        rebuilding.OnBuildingClick(0);
        rebuilding.OnConfirmClick();
        // The confirm text is checked to start with the prompt that names the price of 50.
        Assert.StartsWith("确定要花费50把", GameObject.Find("CanvasMessage/UIMessageBox(Clone)/Frame/Content").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(EventSystem.Click(Ok));
        Assert.Equal(1, room.Level);
        Assert.Equal(money - 50, game.Money);
    }

    [Fact]
    public void AReformClerkPlacesThePaidItemWhenItsWorkEnds()
    {
        GameData game = Game();
        game.Apartment.SetClerkWork(1, ApartmentData.WorkType.Reform);
        AgentClerkData clerk = game.Apartment.ClerkGet(1);
        // Runs 65 s in 0.5 s steps, long enough for the clerk to raise the reform hint.
        TestGame.Run(65f, 0.5f);
        Assert.Equal(AgentData.HintType.WorkReform, clerk.IsHint());
        // WorkParam holds the item the clerk proposes, read before confirming.
        int item = clerk.WorkParam;

        // Finds the active pooled render showing this clerk, so the tap can reach the clerk in the
        // world.
        AgentRender render = PoolManager.Instance._agentPool.First(a => a.gameObject.activeSelf && a._data == clerk);
        Tap(render.gameObject);
        UISelect select = UI<UISelect>(UIManager.UIType.Select);
        Assert.True(select.gameObject.activeSelf);
        int money = game.Money;
        Assert.True(EventSystem.Click("CanvasTop/UISelect(Clone)/BtnConfirm"));
        // Confirming charges the item's price from the Lua module-item config.
        Assert.Equal(money - LuaManager.Instance.GetCfgModuleItem(item).price, game.Money);
        int module = clerk._reformModule;
        Assert.True(module > 0);

        // Each pass is 1 s in 0.5 s steps, for up to 600 s, until the item is placed.
        for (int s = 0; s < 600 && !game.Apartment.HaveItem(item); s++) TestGame.Run(1f, 0.5f);
        Assert.Equal(item, game.Apartment._unlockedModules.Find(m => m.moduleID == module).itemID);
    }

    [Fact]
    public void StartingOverTakesTheOldGamesCoinAway()
    {
        GameData game = Game();
        game.ApartmentChangeItem(1, 1);
        UI<UIApartment>(UIManager.UIType.Apartment).OnTimeAddClick();
        TestGame.Run(0.2f);
        GameObject coin = Module(1).transform.Find("Money(Clone)").gameObject;
        Assert.True(coin.activeSelf);
        // Resetting the world and starting a new game should hide the coin left by the earlier
        // game.
        GameManager.Instance.ResetWorld();
        GameManager.Instance.StartGame();
        TestGame.Run(3f);
        Assert.False(coin.activeSelf);
    }

    [Fact]
    public void HoldingFurnitureOffersToRemoveIt()
    {
        GameData game = Game();
        game.ApartmentChangeItem(1, 1);
        ApartmentAreaModule module = Module(1);
        SpriteRenderer texture = module.transform.Find("Texture").GetComponent<SpriteRenderer>();
        // Scales the texture to 2×2. After RefreshArea, the sprite's size is expected to match
        // that scale.
        texture.transform.localScale = new Vector3(2, 2, 1);
        GameRenderManager.Instance.RefreshArea();
        Assert.Equal(new Vector2(2, 2), texture.size);

        // A 0.7 s hold counts as a long press and opens the destroy UI.
        Tap(module.gameObject, 0.7f);
        Assert.True(UIManager.Instance.GetUI(UIManager.UIType.Destroy).gameObject.activeSelf);
        Assert.True(EventSystem.Click("CanvasTop/UIDestroy(Clone)/BtnConfirm"));
        // Item ID 0 means an empty module, in both the saved data and the render.
        Assert.Equal(0, game.Apartment._unlockedModules.Find(m => m.moduleID == 1).itemID);
        Assert.Equal(0, module.itemID);
    }
}
