/*
 * Each test either starts from Game() or calls TestGame.NewGame directly, as the tutorial test
 * does so it can watch the tutorial from its start. It then works through on-screen buttons,
 * pointer taps, drags and application messages. Game() does not reseed the random source, so tests
 * that rely on random events set their own seed. Click fails the test if the UI click does not
 * happen, then runs frames. Shown treats a UI that was never created as hidden. Tests of saved
 * state send OnApplicationQuit, then call TestGame.Reload, which keeps the same data folder and
 * starts the game again.
 */
using System.Linq;
using System.Threading.Tasks;
using NotificationSamples;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// Shopping, supplier, notices, world events, tutorial, notifications, settings and the cheat panel.
public class EventJobsTests
{
    const string Box = "CanvasMessage/UITutorial(Clone)/UITutorialDialog(Clone)/Box";
    /// <summary>
    /// The trailing slash lets button names be appended. The tutorial test trims it to find the
    /// panel itself.
    /// </summary>
    const string Menu = "CanvasNormal/UIApartment(Clone)/PanelMenuOut/";
    const string Setting = "CanvasTop/UISetting(Clone)/";

    // A new game with the tutorial's dialogs tapped through to its end.
    static GameData Game()
    {
        GameData game = TestGame.NewGame();
        // Runs 0.2 s between clicks so each following dialog can appear.
        while (EventSystem.Click(Box))
        {
            TestGame.Run(0.2f);
        }
        return game;
    }

    // A finger on a world object, as the start taps: down for a frame, then up.
    static void Tap(string path)
    {
        // Aims at the transform's position, with no collider offset.
        Transform t = GameObject.Find(path).transform;
        Vector3 point = GameRenderManager.Instance._gameCamera.WorldToScreenPoint(t.position);
        Input.SetPointer(point, true);
        // Holds the pointer down for a single 0.1 s frame, then runs 0.3 s after release.
        EngineLoop.Frame(0.1f);
        Input.SetPointer(point, false);
        TestGame.Run(0.3f);
    }

    static void Click(string path)
    {
        // The path is passed as the assert message, so a failure names the element that could not
        // be clicked.
        Assert.True(EventSystem.Click(path), path);
        TestGame.Run(0.2f);
    }

    static void OpenSettings()
    {
        Click("CanvasNormal/UIApartment(Clone)/PanelMenuIn/BtnMenuOpen");
        Click(Menu + "BtnSetting");
    }

    static bool Shown(UIManager.UIType type)
    {
        // ExsitsUI is checked first, so GetUI is never asked for a UI that was never created.
        return UIManager.Instance.ExsitsUI(type) && UIManager.Instance.GetUI(type).gameObject.activeSelf;
    }

    [Fact]
    public void PhoneShoppingBuysAnItemIntoTheBagOnlyWithMoneyEnough()
    {
        GameData game = Game();
        game.Money = 800;
        Tap("Apartment/Area_Hall(Clone)/NFCItems/Phone");
        Assert.True(Shown(UIManager.UIType.NFC_PhoneShopping));
        // Shop entries are split on '_'. The first part parses as a BagItemData.Type, the second
        // as the item ID, and the last part turns from "_0" to "_1" when the item is bought.
        string[] item = game._shopData[0].Split('_');
        var type = (BagItemData.Type)System.Enum.Parse(typeof(BagItemData.Type), item[0]);
        int before = game._bag.GetBagItemAmount(type, int.Parse(item[1]));

        Click("CanvasTop/UIPhoneShopping(Clone)/Saling/BtnBuy");
        // Starting from 800, a balance of 300 after buying means the first item cost 500.
        Assert.Equal(300, game.Money);
        Assert.EndsWith("_1", game._shopData[0]);
        Assert.Equal(before + 1, game._bag.GetBagItemAmount(type, int.Parse(item[1])));
        Assert.Equal("x" + (before + 1), GameObject.Find("CanvasTop/UIPhoneShopping(Clone)/Scroll/Viewport/Content/0/Amount").GetComponent<UnityEngine.UI.Text>().text);

        // The next item is for sale, but 300 is short of the price: the button stays off.
        Click("CanvasTop/UIPhoneShopping(Clone)/Scroll/Viewport/Content/1");
        // The second item is still unsold at "_0", and with only 300 on hand the buy click fails.
        Assert.False(EventSystem.Click("CanvasTop/UIPhoneShopping(Clone)/Saling/BtnBuy"));
        Assert.Equal(300, game.Money);
        Assert.EndsWith("_0", game._shopData[1]);
    }

    [Fact]
    public void TheVendingMachineOpensTheSupplierScreen()
    {
        Game();
        Tap("Apartment/Area_Hall(Clone)/Normal/VEM");
        Assert.True(Shown(UIManager.UIType.SupplierSelect));
        Click("CanvasTop/UIApartmentSupplier(Clone)/Supplier2");
        Assert.True(Shown(UIManager.UIType.SupplierSelect));
        // After choosing Supplier2, the same button can no longer be clicked, while the screen
        // stays open.
        Assert.False(EventSystem.Click("CanvasTop/UIApartmentSupplier(Clone)/Supplier2"));
        Click("CanvasTop/UIApartmentSupplier(Clone)/BtnClose");
        Assert.False(Shown(UIManager.UIType.SupplierSelect));
    }

    [Fact]
    public void TheHoursBringNoticesWithTheRedDotAndTheFeedKeepsFive()
    {
        GameData game = Game();
        // Reseeds with 7 so the first notice arrives within the hour cap in a repeatable way.
        GameManager.Instance.random = new System.Random(7);
        GameObject red = ((UIApartment)UIManager.Instance.GetUI(UIManager.UIType.Apartment))._noticeRedGO;
        Assert.False(red.activeSelf);
        // Jumps one game hour per pass, for up to 100 hours, until the first notice exists.
        for (int hour = 0; hour < 100 && game.Apartment._notices.Count == 0; hour++)
        {
            GameManager.Instance.QuickPlay(3600);
        }
        Assert.NotEmpty(game.Apartment._notices);
        Assert.True(red.activeSelf);

        Click("CanvasNormal/UIApartment(Clone)/BtnNotice");
        // Opening the notice list marks every notice read and hides the red dot.
        Assert.False(red.activeSelf);
        Assert.True(Shown(UIManager.UIType.Notice));
        Assert.All(game.Apartment._notices, n => Assert.True(n._read));
        Assert.NotEqual("", GameObject.Find("CanvasTop/UINotice(Clone)/Scroll/Content/Notice0/Text").GetComponent<UnityEngine.UI.Text>().text);
        Assert.False(GameObject.Find("CanvasTop/UINotice(Clone)/Scroll/Content/Notice0").GetComponent<UINoticeItem>()._lodger1.gameObject.activeInHierarchy);

        // Adds six Ads notices with params 0 to 5.
        for (int i = 0; i < 6; i++)
        {
            game.Apartment.AddNotice(ApartmentNoticeData.NoticeType.Ads, i);
        }
        Assert.Equal(5, game.Apartment._notices.Count);
        // The feed keeps five: the newest, with param 5, is last, and the oldest is dropped.
        Assert.Equal(5f, game.Apartment._notices.Last()._param);

        Click("CanvasTop/UINotice(Clone)/BtnClose");
        Click("CanvasNormal/UIApartment(Clone)/BtnNotice");
        string page = "CanvasTop/UINotice(Clone)/Scroll/Content/Notice0";
        UINotice notice = GameObject.Find("CanvasTop/UINotice(Clone)").GetComponent<UINotice>();
        Camera camera = GameObject.Find("CanvasTop").GetComponent<Canvas>().worldCamera;
        Vector3 at = camera.WorldToScreenPoint(GameObject.Find(page).transform.position);
        // Drags the first page 700 px left, which moves the page indicator to point 2. The drag
        // right then brings it back to point 0.
        Assert.True(EventSystem.Drag(page, new Vector2(at.x - 700, at.y)));
        Assert.True(notice._points[2].transform.GetChild(0).gameObject.activeSelf);
        at = camera.WorldToScreenPoint(GameObject.Find(page).transform.position);
        Assert.True(EventSystem.Drag(page, new Vector2(at.x + 700, at.y)));
        Assert.True(notice._points[0].transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void AWorldEventNpcComesTalksIsRecordedAndLeaves()
    {
        GameData game = Game();
        // Seed 3 makes the first world event within 20 hours the one with ID 1001.
        GameManager.Instance.random = new System.Random(3);
        for (int hour = 0; hour < 20 && game.Apartment._activedWorldEvent == 0; hour++)
        {
            GameManager.Instance.QuickPlay(3600);
        }
        Assert.Equal(1001, game.Apartment._activedWorldEvent);
        // Three seconds let the event's NPC arrive before it is looked up among the pooled agents.
        TestGame.Run(3f);
        AgentRender npc = GameObject.Find("PoolManager").GetComponentsInChildren<AgentRender>().First(a => a._data is AgentNPCData);
        npc.OnAgentClick();
        Assert.True(Shown(UIManager.UIType.WorldConversation));

        // The second option, then the dialogue's actions: the choice recorded, the fee, the world map.
        TestGame.Run(5f);
        // The "#2" suffix picks the second Option clone, so the recorded choice is 2.
        Click("CanvasTop/UIWorldConversation(Clone)/Choice/Options/Option(Clone)#2");
        // Money is read after the choice, so the +10 checked below comes only from the dialogue's
        // actions during the next 15 s.
        int money = game.Money;
        TestGame.Run(15f);
        Assert.Equal(0, game.Apartment._activedWorldEvent);
        Assert.Contains(1001, game.Apartment._finishedWorldEventList);
        Assert.Equal(2, game.Apartment.GetAllWorldRecord().Single(r => r.eventID == 1001).choice);
        Assert.Equal(money + 10, game.Money);
        Click("CanvasTop/UIWorldConversation(Clone)/BtnClose");
        Assert.False(Shown(UIManager.UIType.WorldConversation));
        TestGame.Run(5f);
        // Five seconds after closing, NPC 1 has left the apartment.
        Assert.Null(game.Apartment.NPCGet(1));

        // A warning event is checked every game minute: the first thief brings it.
        game.Apartment.Record._totalThiefEvents = 1;
        // A single game minute with one thief on record is enough to start event 1002.
        GameManager.Instance.QuickPlay(60);
        Assert.Equal(1002, game.Apartment._activedWorldEvent);

        // The hall's world-map door leads to the world map.
        GameRenderManager.Instance.ShowArea(EnumArea.Hall);
        // Half a second lets the hall finish showing before its door is tapped.
        TestGame.Run(0.5f);
        Tap("Apartment/Area_Hall(Clone)/WorldMapAccess");
        Assert.Equal(EnumArea.WorldMap, GameRenderManager.Instance._apartment.CurrentAreaType);
    }

    [Fact]
    public void AWorldEventLineKeepsItsGiftPlaceholder()
    {
        // Runs on a worker thread with a 3 s wait, so a hang fails the test instead of blocking
        // it. The placeholder must come back unchanged.
        Task<string> text = Task.Run(() => UIWorldConversation.GetPatternText("送你{Gift:1}吧"));
        Assert.True(text.Wait(3000));
        Assert.Equal("送你{Gift:1}吧", text.Result);
    }

    [Fact]
    public void ANewGamePlaysTheComicAndTheTutorialToItsEndAndHelpShowsTheCurrentStep()
    {
        // Uses NewGame, not Game(), so the start animation and the tutorial can be seen at step 0.
        GameData game = TestGame.NewGame();
        Assert.True(Shown(UIManager.UIType.StartAnim));
        Assert.True(Shown(UIManager.UIType.Tutorial));
        Assert.Equal(0, game._tutorialStep);
        Click(Box);
        // One click on the box moves the tutorial from step 0 to step 1 and opens the menu panel.
        Assert.Equal(1, game._tutorialStep);
        Assert.True(GameObject.Find(Menu.TrimEnd('/')).activeSelf);
        // Seven seconds are long enough for the start animation to close.
        TestGame.Run(7f);
        Assert.False(Shown(UIManager.UIType.StartAnim));

        // Help opens the tutorial again, above the settings, at the step the player is on.
        Click(Menu + "BtnSetting");
        Click(Setting + "BtnHelp");
        Assert.True(Shown(UIManager.UIType.Tutorial));
        Assert.Equal(1, game._tutorialStep);
        // The dialog shows step 1's line, not the first one, so help resumes where the player is.
        Assert.Equal("点开右下角的菜单，可以管理店员、查看住客和背包。", GameObject.Find("CanvasTop/UITutorial(Clone)/UITutorialDialog(Clone)/Box/Text").GetComponent<UnityEngine.UI.Text>().text);

        Click("CanvasTop/UITutorial(Clone)/UITutorialDialog(Clone)/Box");
        Click("CanvasTop/UITutorial(Clone)/UITutorialDialog(Clone)/Box");
        // Two more clicks end the tutorial, which is stored as step int.MaxValue.
        Assert.Equal(int.MaxValue, game._tutorialStep);
        Assert.False(Shown(UIManager.UIType.Tutorial));

        // A finished tutorial stays finished on the next start.
        EngineLoop.SendApplicationMessage("OnApplicationQuit");
        // Reloads on the same data folder, so the finished step must come from what was saved on
        // quit.
        TestGame.Reload();
        GameManager.Instance.StartGame();
        TestGame.Run(2f);
        Assert.False(Shown(UIManager.UIType.Tutorial));
    }

    [Fact]
    public void GoingToTheBackgroundSchedulesTheRemindersOnlyWithPushEnabled()
    {
        GameData game = Game();
        var notices = GameObject.Find("NotificationManager").GetComponent<GameNotificationsManager>();
        // A soliciting clerk plus an empty room are the conditions for the first reminder.
        game.Apartment.SetClerkWork(1, ApartmentData.WorkType.Solicit);
        Assert.True(game.Apartment.HaveEmptyRoom());

        EngineLoop.SendApplicationMessage("OnApplicationPause", true);
        // Pausing schedules two reminders, whose titles are checked in order. Resuming clears
        // them.
        Assert.Equal(new[] { "来新住客啦", "猫船已抵达" }, notices.PendingNotifications.Select(n => n.Notification.Title).ToArray());
        EngineLoop.SendApplicationMessage("OnApplicationPause", false);
        Assert.Empty(notices.PendingNotifications);

        // With push turned off, pausing schedules nothing.
        StaticData.PushEnable = false;
        EngineLoop.SendApplicationMessage("OnApplicationPause", true);
        Assert.Empty(notices.PendingNotifications);
    }

    [Fact]
    public void SettingsAndTheSceneToysAreKeptInPlayerPrefs()
    {
        Game();
        string log = "";
        // Collects log lines so the group-join button's logged call can be checked.
        Application.LogCallback onLog = (text, trace, type) => log += text + "\n";
        Application.logMessageReceived += onLog;
        OpenSettings();
        Click(Setting + "SoundOff");
        Click(Setting + "PushOff");
        Click(Setting + "BtnQQ");
        // The handler is removed before later steps so it collects nothing more.
        Application.logMessageReceived -= onLog;
        Assert.Contains("joinQQGroup", log);

        // NFC from the settings opens above them, and closing it leaves settings and the apartment up.
        Click(Setting + "BtnNFC");
        // Opened from settings, the NFC screen sits on CanvasTop above them.
        Assert.Equal(UIManager.CanvasType.CanvasTop, UIManager.Instance.GetUI(UIManager.UIType.NFC).GetCanvas());
        Click("CanvasTop/UINFC(Clone)/BtnClose");
        Assert.True(Shown(UIManager.UIType.Setting));
        Assert.True(Shown(UIManager.UIType.Apartment));
        Click(Setting + "BtnClose");

        Tap("Apartment/Area_Hall(Clone)/Normal/Music");
        // Tapping the music toy stores BGM as 1 in PlayerPrefs.
        Assert.Equal(1, PlayerPrefs.GetInt("BGM"));
        GameObject light = GameObject.Find("Apartment/Area_Hall(Clone)/Normal/LightSwitch/Light");
        // Each tap on the switch toggles the light: off after the first, on after the second.
        Tap("Apartment/Area_Hall(Clone)/Normal/LightSwitch");
        Assert.False(light.activeSelf);
        Tap("Apartment/Area_Hall(Clone)/Normal/LightSwitch");
        Assert.True(light.activeSelf);

        // Quit and reload: volume 0, push off and BGM 1 must all come back from saved preferences.
        EngineLoop.SendApplicationMessage("OnApplicationQuit");
        TestGame.Reload();
        GameManager.Instance.StartGame();
        TestGame.Run(2f);
        OpenSettings();
        Assert.Equal(0f, AudioManager.Instance.PlayMasterVolume);
        Assert.False(StaticData.PushEnable);
        Assert.Equal(1, PlayerPrefs.GetInt("BGM"));
        // SoundOn and PushOn restore volume 1 and push on.
        Click(Setting + "SoundOn");
        Click(Setting + "PushOn");
        Assert.Equal(1f, AudioManager.Instance.PlayMasterVolume);
        Assert.True(StaticData.PushEnable);
    }

    [Fact]
    public void SixVersionTapsShowTheCheatPanelOnlyInCheatMode()
    {
        GameData game = Game();
        OpenSettings();
        GameObject cheat = ((UIApartment)UIManager.Instance.GetUI(UIManager.UIType.Apartment))._cheat;
        // Without cheat mode, six taps on the version leave the panel hidden.
        for (int i = 0; i < 6; i++)
        {
            Click(Setting + "BtnCheat");
        }
        Assert.False(cheat.activeSelf);

        // The same six taps show the panel once cheat mode is on.
        GameManager.Instance._cheatMode = true;
        for (int i = 0; i < 6; i++)
        {
            Click(Setting + "BtnCheat");
        }
        Assert.True(cheat.activeSelf);
        Click(Setting + "BtnClose");
        // World event 99 does not exist, so the message box shows the not-found text ending in 99.
        Assert.True(EventSystem.Type("CanvasNormal/UIApartment(Clone)/Cheat/World", "99"));
        Click("CanvasNormal/UIApartment(Clone)/Cheat/BtnWorld");
        Assert.Equal("找不到指定的世界事件:99", ((UIMessageBox)UIManager.Instance.GetUI(UIManager.UIType.MessageBox))._content.text);

        float money = game.Money;
        Click("CanvasNormal/UIApartment(Clone)/Cheat/BtnMoneyAdd");
        Assert.Equal(money + 10000, game.Money);
        int time = game._time.TotalSeconds;
        Click("CanvasNormal/UIApartment(Clone)/Cheat/BtnTimeAdd");
        // The time button adds at least one game hour, 3600 s.
        Assert.True(game._time.TotalSeconds - time >= 3600);
        Assert.True(EventSystem.Type("CanvasNormal/UIApartment(Clone)/Cheat/GiftID", "1"));
        Click("CanvasNormal/UIApartment(Clone)/Cheat/BtnGift");
        Assert.Equal(1, game._bag.GetBagItemAmount(BagItemData.Type.Gift, 1));
        Click("CanvasNormal/UIApartment(Clone)/Cheat/BtnAllEquips");
        // The all-equips button puts one of equip 2 into the bag, among others.
        Assert.Equal(1, game._bag.GetBagItemAmount(BagItemData.Type.Equip, 2));
        Click("CanvasNormal/UIApartment(Clone)/Cheat/BtnHide");
        Assert.False(cheat.activeSelf);
    }
}
