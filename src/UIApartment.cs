/*
 * Runs the apartment's main HUD. It has a fold-out button menu animated with DOTween, a notice red
 * dot with a wobble tween, an area-name label and a day counter, plus toggleable test panels.
 * Awake connects each button to a handler that plays a click sound and asks UIManager to show a
 * panel on the top canvas. It also registers OnAreaChange and RefreshDate as the apartment's
 * area-change callback and the game's data-change callback, so both labels follow the game state.
 * The Test region reads InputFields, falling back to a default when a field is empty (int.Parse
 * throws on non-numeric text), and calls straight into GameManager, LuaManager config lookups and
 * GameRenderManager.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIApartment : UIBaseFullRect
{
    public GameObject _noticeRedGO;
    /// <summary>
    /// Hidden again by OnNoticeBgClick when its background is clicked.
    /// </summary>
    public GameObject _noticePanel;
    public Image _noticeImage;
    public Text _noticeText;
    /// <summary>
    /// Stays disabled until ShowNoticeRed runs; every path that disables it also zeroes the
    /// rotation, so the icon never freezes at an angle.
    /// </summary>
    public MyDOTween _noticeTween;

    public GameObject _cheat;
    public RectTransform _btnSetting;
    public RectTransform _btnNotice;
    public RectTransform _btnCollect;
    public RectTransform _btnClerk;
    public RectTransform _btnBag;
    public RectTransform _btnMap;
    public RectTransform _btnGame;
    public Button _btnMenuOpen;
    public Button _btnMenuClose;
    public RectTransform _panelMenuIn;
    public RectTransform _panelMenuOut;

    public Text _areaName;
    public Text _apartmentDays;

    public InputField _money;
    public InputField _item;
    /// <summary>
    /// Config item index used by OnItemChangeClick; it cycles 0, 1, 2 and then back to 0.
    /// </summary>
    int itemLevel;
    public InputField _activity;
    public InputField _story;
    public InputField _world;

    public InputField _hour;
    public InputField _minute;

    public InputField _lodger;
    public InputField _lodgerID;
    public InputField _lodgerSatisfication;

    public InputField _room;
    public InputField _roomLodger;
    public InputField _relationLodger1;
    public InputField _relationLodger2;

    public InputField _giftID;
    public InputField _giftAmount;

    public List<GameObject> _cheatPanels;

    #region Unity Method
    void Awake()
    {
        // Each button only forwards to a private handler, so the menu animation and the
        // panel-opening logic live in the methods below.
        _btnSetting.GetComponent<Button>().onClick.AddListener(delegate () { OnSettingClick(); });
        _btnNotice.GetComponent<Button>().onClick.AddListener(delegate () { OnNoticeClick(); });
        _btnClerk.GetComponent<Button>().onClick.AddListener(delegate () { OnClerkClick(); });
        _btnGame.GetComponent<Button>().onClick.AddListener(delegate () { OnJoyGameClick(); });
        _btnMap.GetComponent<Button>().onClick.AddListener(delegate () { OnMapClick(); });
        _btnBag.GetComponent<Button>().onClick.AddListener(delegate () { OnBagClick(); });
        _btnCollect.GetComponent<Button>().onClick.AddListener(delegate () { OnCollectClick(); });
        _btnMenuOpen.onClick.AddListener(delegate () { OnMenuOpenClick(); });
        _btnMenuClose.onClick.AddListener(delegate () { OnMenuCloseClick(); });

        // These are plain assignments, not +=, so they replace whatever callback was registered
        // before; the HUD that ran Awake most recently owns both hooks.
        GameRenderManager.Instance._apartment._onAreaChanged = delegate () { OnAreaChange(); };
        GameManager.Instance.game.OnDataChangeEvent = delegate () { RefreshDate(); };
    }
    protected override void Start()
    {
        base.Start();
        // The notice tween must not run until a notice arrives, so it is turned off and
        // straightened on start.
        _noticeTween.enabled = false;
        _noticeTween.transform.localEulerAngles = Vector3.zero;
    }
    void Update()
    {

    }
    #endregion

    #region Base Method
    public override void Open(params System.Object[] param)
    {
        base.Open(param);
        // The area name's container is hidden while the current area is the station and shown for
        // every other area.
        Utility.SetActive(_areaName.transform.parent.gameObject, GameRenderManager.Instance._apartment.CurrentAreaType != EnumArea.Station);
        // The day label is refreshed on every open, because data changes made while the HUD was
        // closed may not have reached it.
        RefreshDate();
    }

    public override void ResetWorld()
    {
        base.ResetWorld();

        // A world reset drops any pending notice indicator. The tween is left untouched here.
        _noticeRedGO.SetActive(false);
    }

    void OnBagClick()
    {
        AudioManager.Instance.PlayAudioEffect(AudioNameEnum.Click, false, 0, 1);
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Bag, UIManager.CanvasType.CanvasTop);
    }
    void OnSettingClick()
    {
        AudioManager.Instance.PlayAudioEffect(AudioNameEnum.Click, false, 0, 1);
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Setting, UIManager.CanvasType.CanvasTop);
    }
    void OnMapClick()
    {
        AudioManager.Instance.PlayAudioEffect(AudioNameEnum.Click, false, 0, 1);
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Map, UIManager.CanvasType.CanvasTop);
    }
    public void OnNoticeClick()
    {
        // Opening the notices counts as reading them: the dot is hidden, and the tween is stopped
        // and reset to zero rotation before the panel opens.
        _noticeRedGO.SetActive(false);
        _noticeTween.enabled = false;
        _noticeTween.transform.localEulerAngles = Vector3.zero;
        AudioManager.Instance.PlayAudioEffect(AudioNameEnum.Click, false, 0, 1);
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Notice, UIManager.CanvasType.CanvasTop);
    }
    public void OnNoticeBgClick()
    {
        _noticePanel.SetActive(false);
    }
    void OnClerkClick()
    {
        AudioManager.Instance.PlayAudioEffect(AudioNameEnum.Click, false, 0, 1);
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.ClerkManage, UIManager.CanvasType.CanvasTop);
    }
    void OnCollectClick()
    {
        AudioManager.Instance.PlayAudioEffect(AudioNameEnum.Click, false, 0, 1);
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Collection, UIManager.CanvasType.CanvasTop);
    }
    void OnJoyGameClick()
    {
        AudioManager.Instance.PlayAudioEffect(AudioNameEnum.Click, false, 0, 1);
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.JoyGame, UIManager.CanvasType.CanvasTop);
    }
    /// <summary>
    /// Collapses the menu to its closed state with no animation, which matches what OnAreaChange
    /// does.
    /// </summary>
    public void ResetMenu()
    {
        _panelMenuIn.gameObject.SetActive(true);
        _panelMenuOut.gameObject.SetActive(false);
    }

    #region Menu
    public void OnMenuOpenClick()
    {
        AudioManager.Instance.PlayAudioEffect(AudioNameEnum.Click, false, 0, 1);

        _panelMenuOut.gameObject.SetActive(true);
        _btnMenuClose.interactable = true;
        // Running tweens are killed first, so a reopen in the middle of a close does not fight the
        // return tweens. Killing a DOTween tween this way skips its onComplete, so the close
        // callback that hides _panelMenuOut never fires.
        _btnMenuClose.DOKill();
        _btnCollect.DOKill();
        _btnClerk.DOKill();
        _btnBag.DOKill();
        _btnSetting.DOKill();
        _btnGame.DOKill();

        // The rotation restarts from 0 on every click, so the button always turns a full 0→180
        // regardless of any earlier rotation.
        _btnMenuClose.transform.localEulerAngles = Vector3.zero;
        _btnMenuClose.transform.DORotate(new Vector3(0, 0, 180), 0.3f);

        // The horizontal buttons snap to the collapsed spot (78,35) and fan out left. Each delay
        // plus duration sums to 0.3s (Collect 0+0.3, Clerk 0.1+0.2, Bag 0.2+0.1), so they start
        // staggered but all land together.
        _btnBag.anchoredPosition = _btnClerk.anchoredPosition = _btnCollect.anchoredPosition = new Vector2(78, 35);
        _btnCollect.DOAnchorPos(new Vector2(-600, 26), 0.3f);
        _btnClerk.DOAnchorPos(new Vector2(-370, 26), 0.2f).SetDelay(0.1f);
        _btnBag.DOAnchorPos(new Vector2(-150, 26), 0.1f).SetDelay(0.2f);

        // The vertical pair follows the same rule: Setting takes 0.3s, and Game waits 0.1s then
        // takes 0.2s, so both finish at 0.3s.
        _btnGame.anchoredPosition = _btnSetting.anchoredPosition = new Vector2(-33, 49);
        _btnSetting.DOAnchorPosY(457, 0.3f);
        _btnGame.DOAnchorPosY(254, 0.2f).SetDelay(0.1f);
    }
    public void OnMenuCloseClick()
    {
        AudioManager.Instance.PlayAudioEffect(AudioNameEnum.Click, false, 0, 1);
        // The close button stays disabled for the rest of the close and is enabled again only by
        // OnMenuOpenClick.
        _btnMenuClose.interactable = false;
        _btnMenuOpen.DOKill();
        _btnCollect.DOKill();
        _btnClerk.DOKill();
        _btnBag.DOKill();
        _btnSetting.DOKill();
        _btnGame.DOKill();

        _btnMenuClose.transform.localEulerAngles = Vector3.zero;
        _btnMenuClose.transform.DORotate(new Vector3(0, 0, 180), 0.3f);
        // All five buttons return to their collapsed positions over the same 0.2s. The horizontal
        // ones go back to (78,35), and the vertical ones go back to y 49.
        _btnCollect.DOAnchorPos(new Vector2(78, 35), 0.2f);
        _btnClerk.DOAnchorPos(new Vector2(78, 35), 0.2f);
        _btnBag.DOAnchorPos(new Vector2(78, 35), 0.2f);

        _btnSetting.DOAnchorPosY(49, 0.2f);
        // The outer panel is hidden only once the Game button's return tween completes, so the
        // buttons stay visible while they slide back.
        _btnGame.DOAnchorPosY(49, 0.2f).onComplete = ()=>
        {
            _panelMenuOut.gameObject.SetActive(false);
        };
    }
    #endregion

    #region Click
    public void OnAreaChange()
    {
        // Called through the apartment's area-change callback. It updates the label and collapses
        // the menu, so a menu left open does not carry over into the new area.
        _areaName.text = StaticData.GetAreaNameStr(GameRenderManager.Instance._apartment.CurrentAreaType);

        _panelMenuIn.gameObject.SetActive(true);
        _panelMenuOut.gameObject.SetActive(false);
    }
    public void RefreshDate()
    {
        // TotalDays counts from zero, so adding 1 makes the first day show as 1 (TotalDays 4 → "5"
        // plus the unit suffix).
        _apartmentDays.text = (GameManager.Instance.game._time.TotalDays + 1) + "天";
    }
    #endregion

    #region Red Dot
    public void ShowNoticeRed()
    {
        // The dot and the tween are switched on together. OnNoticeClick is the only method here
        // that switches both off again.
        _noticeRedGO.SetActive(true);
        _noticeTween.enabled = true;
    }
    #endregion

    #endregion

    #region Test
    public void OnMoneyAddClick()
    {
        GameManager.Instance.game.Income(10000);
    }
    public void OnMoneyReduceClick()
    {
        GameManager.Instance.game.Expend(10000);
    }
    public void OnMoneyChangeClick()
    {
        // An empty field means 10000. The difference from the current float balance is applied as
        // income or expense, so the balance ends at the typed value. For example, typing 5000 with
        // 12000 held calls Expend(7000), and equal values do nothing.
        int value = string.IsNullOrEmpty(_money.text) ? 10000 : int.Parse(_money.text);
        float money = GameManager.Instance.game.Money;

        if (value > money)
        {
            GameManager.Instance.game.Income(value - money);
        }
        else if (value < money)
        {
            GameManager.Instance.game.Expend(money - value);
        }
    }
    public void OnItemChangeClick()
    {
        int value = string.IsNullOrEmpty(_item.text) ? 0 : int.Parse(_item.text);

        // Every module in every apartment area gets the config item at index itemLevel. Modules
        // whose config is missing or whose items array has no entry at that index are skipped.
        foreach (var item in GameRenderManager.Instance._apartment._areas)
        {
            foreach (var module in item.Value._modules)
            {
                var cfg = LuaManager.Instance.GetCfgModule(module._moduleID);
                if (cfg != null && cfg.items.Length > itemLevel)
                {
                    GameManager.Instance.game.ApartmentChangeItem(module._moduleID, cfg.items[itemLevel]);
                }
            }
        }
        // The level advances after the pass and wraps at 3. Clicks one, two and three use indexes
        // 0, 1 and 2, and the fourth click uses 0 again.
        itemLevel++;
        if (itemLevel >= 3)
            itemLevel = 0;
        // The area is redrawn once, after all item changes, so the visuals pick up the new items.
        GameRenderManager.Instance._apartment.RefreshArea();
    }
    public void OnActivityChangeClick()
    {
        AgentClerkData data = null;
        // Takes the first clerk whose work type is Activity, in the order the clerk collection
        // enumerates.
        foreach (var item in GameManager.Instance.game.Apartment.GetAllClerks())
        {
            if (item.Value._work == ApartmentData.WorkType.Activity)
            {
                data = item.Value;
                break;
            }
        }
        if (data == null)
        {
            UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox,
            UIManager.CanvasType.CanvasMessage, "需要先安排一个负责活动的店员!", UIMessageBoxBtnStat.ok, null);
            return;
        }
        // Only one activity at a time: if one is already active, a message box is shown and
        // nothing changes.
        if (GameManager.Instance.game.Apartment.GetActivedActivity() > 0)
        {
            UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox,
            UIManager.CanvasType.CanvasMessage, "当前有活动正在进行!", UIMessageBoxBtnStat.ok, null);
            return;
        }

        int value = string.IsNullOrEmpty(_activity.text) ? 0 : int.Parse(_activity.text);
        var cfg = LuaManager.Instance.GetCfgActivity(value);
        if (cfg != null)
        {
            // Starting an activity only means writing the config ID and a timer of continuousTime
            // × 3600 onto the clerk; a continuousTime of 2 gives 7200. An unknown ID leaves the
            // clerk unchanged and shows nothing.
            data._workParam = value;
            data._workTimer = cfg.continuousTime * 60 * 60;
        }
    }
    public void OnStoryEventClick()
    {
        // An empty field means event 1. Unknown IDs report back through a message box instead of
        // failing silently.
        int value = string.IsNullOrEmpty(_story.text) ? 1 : int.Parse(_story.text);
        var cfg = LuaManager.Instance.GetCfgStoryEvent(value);
        if (cfg != null)
        {
            GameRenderManager.Instance.ShowStoryEvent(value);
        }
        else
            UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox,
            UIManager.CanvasType.CanvasMessage, "找不到指定的故事事件:" + value, UIMessageBoxBtnStat.ok, null);
    }
    public void OnWorldEventClick()
    {
        // Only one world event may be active at a time; while one is, the click is ignored.
        if (GameManager.Instance.game.Apartment._activedWorldEvent > 0)
        {
            return;
        }

        int value = string.IsNullOrEmpty(_world.text) ? 1 : int.Parse(_world.text);
        var cfg = LuaManager.Instance.GetCfgWorldEvent(value);
        if (cfg != null)
        {
            // The event is marked active before its NPC is spawned and initialised from the
            // config's npc and ID.
            GameManager.Instance.game.Apartment._activedWorldEvent = value;

            var agent = GameManager.Instance.game.Apartment.AddNPCAgent(cfg.npc, cfg.ID);
            agent.InitWorldEventNPC();
        }
        else
            UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox,
            UIManager.CanvasType.CanvasMessage, "找不到指定的世界事件:" + value, UIMessageBoxBtnStat.ok, null);
    }
    public void OnTimeAddClick()
    {
        // The creation timestamp is moved back by the same hour that QuickPlay simulates, so the
        // two stay consistent with each other.
        GameManager.Instance.game.CreateTimeStamp -= Utility.SecondsToStamp(3600);

        GameManager.Instance.QuickPlay(3600);
    }
    public void OnTimeChangeClick()
    {
        int hour = string.IsNullOrEmpty(_hour.text) ? 0 : int.Parse(_hour.text);
        int minute = string.IsNullOrEmpty(_minute.text) ? 0 : int.Parse(_minute.text);

        // Converts the typed hour and minute into seconds within the day and fast-forwards by the
        // gap to that time.
        TimeData time = new TimeData(0, 0, 0, hour, minute, 0);
        int current = GameManager.Instance.game._time.TodaySeconds;
        int target = time.TodaySeconds;
        int step = 0;
        // A later target gives step = target − current. An earlier target adds 18000 first: with
        // current 36000 and target 28800, step = 28800+18000−36000 = 10800. If current exceeds
        // target by 18000 or more, step is not positive and nothing happens.
        if (target > current)
            step = target - current;
        else if (target < current)
            step = (target + 18000) - current;

        if (step > 0)
        {
            GameManager.Instance.game.CreateTimeStamp -= Utility.SecondsToStamp(step);

            GameManager.Instance.QuickPlay(step);
        }
    }
    public void OnAddAllLodgerClick()
    {
        // Routes each configured lodger through AddTargetLodger via the shared lodger field, so
        // every check there applies, and a message box can appear for each lodger that fails the
        // room check.
        foreach (var item in LuaManager.Instance.GetAllCfgLodgers())
        {
            lodger = item.ID;
            AddTargetLodger();
        }
    }
    public void OnRemoveAllLodgersClick()
    {
        // The lodgers are copied out first, so the removal loop does not enumerate the collection
        // that LodgerOut may change.
        List<AgentLodgerData> l = new List<AgentLodgerData>();
        foreach (var item in GameManager.Instance.game.Apartment.GetAllLodgers())
        {
            l.Add(item.Value);
        }

        for (int i = 0; i < l.Count; i++)
        {
            GameManager.Instance.game.Apartment.LodgerOut(l[i].templateID);
        }

        // Agents are refreshed once, after all lodgers have moved out.
        GameRenderManager.Instance.RefreshAgent();
    }
    public void OnLodgerAddClick()
    {
        // Adds at most one lodger: the first config entry not already present whose room
        // requirement can be met. The scan stops completely as soon as no empty room is left.
        foreach (var item in LuaManager.Instance.GetAllCfgLodgers())
        {
            if (!GameManager.Instance.game.Apartment.HaveEmptyRoom())
            {
                break;
            }
            if (GameManager.Instance.game.Apartment.LodgerExits(item.ID))
            {
                continue;
            }
            if (item.room_require > 0)
            {
                if (!GameManager.Instance.game.Apartment.HaveSpecificEmptyRoom(item.room_require))
                {
                    continue;
                }
            }
            GameManager.Instance.game.Apartment.LodgerIn(item.ID);
            // New lodgers from this path start with a random satisfaction between 10 and 99.
            GameManager.Instance.game.Apartment.LodgerGet(item.ID).SetSatisfaction((Utility.Random(GameManager.Instance.random, 10f, 99f)));

            break;
        }
    }

    /// <summary>
    /// Lodger config ID shared by OnLodgerSpecificClick, OnAddAllLodgerClick and AddTargetLodger.
    /// Set it before calling AddTargetLodger.
    /// </summary>
    public int lodger = 1;
    public void OnLodgerSpecificClick()
    {
        lodger = string.IsNullOrEmpty(_lodger.text) ? 1 : int.Parse(_lodger.text);
        AddTargetLodger();
    }
    /// <summary>
    /// The ContextMenu attribute also lets this run from the component's Inspector menu, using
    /// whatever value the lodger field holds.
    /// </summary>
    [ContextMenu("Add Target Lodger")]
    public void AddTargetLodger()
    {
        // Unknown or already-present lodgers are skipped silently. Room problems are reported in a
        // message box: a specific-level room when room_require is above 0, or any empty room when
        // it is 0.
        var cfg = LuaManager.Instance.GetCfgLodger(lodger);
        if (cfg == null)
        {
            return;
        }
        if (GameManager.Instance.game.Apartment.LodgerExits(lodger))
        {
            return;
        }

        if (cfg.room_require > 0 && !GameManager.Instance.game.Apartment.HaveSpecificEmptyRoom(cfg.room_require))
        {
            UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox,
               UIManager.CanvasType.CanvasMessage, "需要" + cfg.room_require + "级房间！", UIMessageBoxBtnStat.ok, null);
            return;
        }
        if (cfg.room_require == 0 && !GameManager.Instance.game.Apartment.HaveEmptyRoom())
        {
            UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox,
              UIManager.CanvasType.CanvasMessage, "需要空房间！", UIMessageBoxBtnStat.ok, null);
            return;
        }

        GameManager.Instance.game.Apartment.LodgerIn(cfg.ID);
        // Lodgers added here start with a random satisfaction between 50 and 99.
        GameManager.Instance.game.Apartment.LodgerGet(cfg.ID).SetSatisfaction((Utility.Random(GameManager.Instance.random, 50f, 99f)));
    }
    public void OnLodgerStatisficationChangeClick()
    {
        // An empty ID field means lodger 1 and an empty value means 0. Lodgers that are not in the
        // apartment are ignored.
        int id = string.IsNullOrEmpty(_lodgerID.text) ? 1 : int.Parse(_lodgerID.text);
        int value = string.IsNullOrEmpty(_lodgerSatisfication.text) ? 0 : int.Parse(_lodgerSatisfication.text);

        var data = GameManager.Instance.game.Apartment.LodgerGet(id);
        if (data != null)
            data.SetSatisfaction(value);
    }
    public void OnLodgerRoomCheck()
    {
        int room = string.IsNullOrEmpty(_room.text) ? 1 : int.Parse(_room.text);
        int lodger = string.IsNullOrEmpty(_roomLodger.text) ? 1 : int.Parse(_roomLodger.text);

        // The room value is clamped to 1–3, so typing 7 plays room 3. The lodger ID is passed on
        // unchecked.
        room = Mathf.Clamp(room, 1, 3);
        PlayCheckGame(room, lodger);
    }
    public void OnChangeRelationClick()
    {
        int index1 = string.IsNullOrEmpty(_relationLodger1.text) ? 1 : int.Parse(_relationLodger1.text);
        int index2 = string.IsNullOrEmpty(_relationLodger2.text) ? 1 : int.Parse(_relationLodger2.text);

        var data1 = GameManager.Instance.game.Apartment.LodgerGet(index1);
        var data2 = GameManager.Instance.game.Apartment.LodgerGet(index2);

        // The ladder is driven by lodger 1's current relation to lodger 2, or 0 if lodger 1 is
        // absent. Each click raises it to the next cumulative threshold: FRIEND, then
        // FRIEND+CLOSE, then FRIEND+CLOSE+PROPOSE, and finally 100.
        int old = data1 != null ? data1.GetRelation(index2) : 0;
        int to = 0;
        if (old < StaticData.FRIEND_RELATION)
            to = StaticData.FRIEND_RELATION;
        else if (old < StaticData.FRIEND_RELATION + StaticData.CLOSE_RELATION)
            to = StaticData.FRIEND_RELATION + StaticData.CLOSE_RELATION;
        else if (old < StaticData.FRIEND_RELATION + StaticData.CLOSE_RELATION + StaticData.PROPOSE_RELATION)
            to = StaticData.FRIEND_RELATION + StaticData.CLOSE_RELATION + StaticData.PROPOSE_RELATION;
        else
        {
            to = 100;
        }

        if (data1 != null && data2 != null)
        {
            // Each side adds the gap between the target and its own current value, so both
            // directions end at the same target even if they differed before. Nothing changes
            // unless both lodgers exist.
            data1.ChangeRelation(index2, to - data1.GetRelation(index2), false);
            data2.ChangeRelation(index1, to - data2.GetRelation(index1), false);
        }
    }
    public void OnChangeGiftClick()
    {
        int id = string.IsNullOrEmpty(_giftID.text) ? 1 : int.Parse(_giftID.text);
        // An empty amount means 1. The amount is passed to ChangeBagItem as the change for that
        // gift ID.
        int value = string.IsNullOrEmpty(_giftAmount.text) ? 1 : int.Parse(_giftAmount.text);

        GameManager.Instance.game._bag.ChangeBagItem(BagItemData.Type.Gift, id, value);
    }
    public void OnAddAllGifts()
    {
        // Adds one of each configured gift; the equip and dress loops below do the same for their
        // own bag item types.
        foreach (var item in LuaManager.Instance.GetAllCfgGift())
        {
            GameManager.Instance.game._bag.ChangeBagItem(BagItemData.Type.Gift, item.ID, 1);
        }
    }
    public void OnAddAllEquips()
    {
        foreach (var item in LuaManager.Instance.GetAllCfgEquips())
        {
            GameManager.Instance.game._bag.ChangeBagItem(BagItemData.Type.Equip, item.ID, 1);
        }
    }
    public void OnAddAllDresses()
    {
        foreach (var item in LuaManager.Instance.GetAllCfgDress())
        {
            GameManager.Instance.game._bag.ChangeBagItem(BagItemData.Type.Dress, item.ID, 1);
        }
    }
    public void PlaySoulGame()
    {
        GameManager.Instance.PlaySmallGameBanana();
    }
    void PlayCheckGame(int room, int lodger)
    {
        (GameRenderManager.Instance.ShowArea(EnumArea.Living) as ApartmentAreaLiving).ShowRoom(new ApartmentRoomData(1, room));
        GameManager.Instance.PlaySmallGameCheck(room, lodger);
    }
    public void PlayFiredEggGame()
    {
        GameManager.Instance.PlaySmallGameFriedEgg();
    }
    public void PlayIcecreamGame()
    {
        GameManager.Instance.PlaySmallGameIcecream();
    }
    public void PlayFootballGame()
    {
        GameManager.Instance.PlaySmallGameFootball();
    }
    public void ShowCheatPanel(string type)
    {
        // The panel whose name equals type flips its active state, and every other panel is
        // hidden, so at most one differently named panel is open. Clicking the same type twice
        // closes it.
        foreach (var item in _cheatPanels)
        {
            if (item.name.Equals(type))
            {
                item.SetActive(!item.activeSelf);
            }
            else
            {
                Utility.SetActive(item, false);
            }
        }
    }
    #endregion
}
