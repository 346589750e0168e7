/*
 * Holds the savable state of one game together with the static tuning values and lookup helpers it
 * relies on. A new game runs Create and a restored one runs Load; both pass onTimeChangedEvent to
 * the clock. Continue advances the clock, splits the elapsed span into day and night work time
 * through GetWorkTime, and hands it to the apartment, cat boat and explore data. A long span also
 * trims the money gained by the room-count offline coefficient and shows a report. Income and
 * Expend adjust money and switch the hall's art style when the balance crosses zero, while
 * StaticData mostly forwards config values read from LuaManager on every access.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

[Serializable]
public class GameData
{
    public TimeData _time;
    protected int _money;
    public BagData _bag;
    public ExploreData _explore;
    public CatBoatData _catBoat;
    /// <summary>
    /// Each entry has the form Type_Id_Flag. RefreshShopData writes it with flag 0, and
    /// OnShopDataChange turns the flag to 1.
    /// </summary>
    public List<string> _shopData;
    //公寓数据
    public List<ApartmentData> _apartments;
    /// <summary>
    /// The value int.MaxValue marks the tutorial as finished. CheckTutorial sets it, and it is the
    /// only value that makes CheckTutorial do nothing.
    /// </summary>
    public int _tutorialStep;
    public SmallGameData _sggameData;
    /// <summary>
    /// This field is not saved, so it must be assigned again before Create or Load hands it to the
    /// clock.
    /// </summary>
    [NonSerialized]
    public UnityEvent onTimeChangedEvent;
    /// <summary>
    /// Kept in the same units as DateTime ticks, since Create derives it by subtracting
    /// SecondsToStamp output from DateTime.Now.Ticks.
    /// </summary>
    public long CreateTimeStamp { get; set; }
    public long GameTimeStamp
    {
        get
        {
            // Game time is creation time plus the clock's total seconds converted to the same
            // units. GAMETIME_PER_TICK is 1, so the division leaves the seconds unchanged.
            return CreateTimeStamp + Utility.SecondsToStamp(_time.TotalSeconds / StaticData.GAMETIME_PER_TICK);
        }
    }
    public int Money
    {
        get
        {
            return _money;
        }
        set
        {
            _money = value;
        }
    }
    /// <summary>
    /// Only the first apartment is ever read here. Create adds exactly one, and the getter throws
    /// if the list is empty.
    /// </summary>
    public ApartmentData Apartment
    {
        get
        {
            return _apartments[0];
        }
    }

    
    public List<ApartmentData.WorkType> _avaliableWorks;
    public bool _worldMap;

    public void Create()
    {
        _time = new TimeData(0, 0, 0, 2, 0, 0);
        _time.RegisterEvent(onTimeChangedEvent);

        // Back-dating by 7200 seconds matches the starting two hours (2 × 60 × 60). As a result,
        // GameTimeStamp starts at about the real moment of creation.
        CreateTimeStamp = DateTime.Now.Ticks - Utility.SecondsToStamp(7200);
        _money = StaticData.INIT_MONEY;

        _explore = new ExploreData();
        _bag = new BagData();
        _catBoat = new CatBoatData();
        _sggameData = new SmallGameData();
        _apartments = new List<ApartmentData>();
        _apartments.Add(new ApartmentData(new List<int>() { 1 }));

        _avaliableWorks = new List<ApartmentData.WorkType>();
        _avaliableWorks.Add(ApartmentData.WorkType.Solicit);
        _avaliableWorks.Add(ApartmentData.WorkType.Reform);

        // A new apartment starts with two clerks. They are added through Apartment, so _apartments
        // must be filled first.
        Apartment.ClerkAdd(1);
        Apartment.ClerkAdd(2);

        RefreshShopData();
    }
    public void Load()
    {
        // Load does the per-session setup that deserialization skips: it re-registers the
        // non-saved time event and fills in collections the save may lack.
        _time.RegisterEvent(onTimeChangedEvent);

        int lodgerNums = SingletonMonoBehaviour<LuaManager>.Instance.GetAllCfgLodgers().Count;
        foreach (ApartmentData apartment in _apartments)
        {
            apartment.Load();
            // Any finished-event list still null after deserialization is replaced with an empty
            // one, so later code can add to it without a null check.
            if (apartment._finishedStoryEventList == null) 
                apartment._finishedStoryEventList = new List<int>();
            if (apartment._finishedWorldEventList == null)
                apartment._finishedWorldEventList = new List<int>();
            if (apartment._finishedWishEventList == null)
                apartment._finishedWishEventList = new List<int>();
            if (apartment._finishedLetterEventList == null)
                apartment._finishedLetterEventList = new List<int>();
            // The active world event queue is always rebuilt empty, so active world events are not
            // carried across a load.
            apartment._activedWorldEventQueue = new Queue<int>();
            foreach (var record in apartment._lodgerRecords)
            {
                // A lodger record's relation array is grown to the configured lodger count, and
                // each new slot is zero. For example, a length of 5 with 8 lodgers gains three
                // zero entries. A longer array is never shrunk.
                if (record.Value._relation.Length < lodgerNums)
                {
                    Array.Resize(ref record.Value._relation, lodgerNums);
                }
            }
        }
        if (_shopData == null)
            RefreshShopData();
        // This has to come before CheckTutorial, which calls into _explore.
        if (_explore == null)
            _explore = new ExploreData();
        CheckTutorial();
    }
    public void LoadData()
    {
        foreach (ApartmentData apartment in _apartments)
        {
            apartment.LoadData();
        }
    }
    #region UIListener
    /// <summary>
    /// The float is truncated toward zero by the int cast (2.9 adds 2). The style reverts only when
    /// the balance moves from below zero to zero or above.
    /// </summary>
    public void Income(float money)
    {
        float oldTotal = _money;
        _money += (int)money;
        SingletonMonoBehaviour<UIManager>.Instance.GetUI(UIManager.UIType.Money, UIManager.CanvasType.CanvasTop).Refresh();
        if (oldTotal < 0 && _money >= 0)
        {
            (SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.GetArea(EnumArea.Hall) as ApartmentAreaHall).OnChangeToSoul(false);
            SingletonMonoBehaviour<GameRenderManager>.Instance.ResetApartment();
        }
    }
    public void Expend(float money)
    {
        float oldTotal = _money;
        // A fractional amount is truncated before it is subtracted, so Expend(0.9f) changes
        // nothing.
        _money -= (int)money;
        SingletonMonoBehaviour<UIManager>.Instance.GetUI(UIManager.UIType.Money, UIManager.CanvasType.CanvasTop).Refresh();
        // This triggers only on the call that takes the balance from zero or above to below zero.
        // Later spending while already negative repeats none of these UI steps.
        if (oldTotal >= 0 && _money < 0)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ShowBlackEffect();
            SingletonMonoBehaviour<UIManager>.Instance.ShowHint("咦？没钱了就画风突变？？？");
            SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.LivingRoom, UIManager.CanvasType.CanvasTop);
            SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.LivingRoomBack, UIManager.CanvasType.CanvasNormal);
            SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.World, UIManager.CanvasType.CanvasTop);
            SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Coffee, UIManager.CanvasType.CanvasNormal);
            //游戏逻辑改画风
            (SingletonMonoBehaviour<GameRenderManager>.Instance.ShowArea(EnumArea.Hall, true) as ApartmentAreaHall).OnChangeToSoul(true);
            SingletonMonoBehaviour<GameRenderManager>.Instance.ResetApartment();
        }
    }
    /// <summary>
    /// This routes by sign so that each crossing check runs in the right direction. Zero does
    /// nothing, not even a UI refresh.
    /// </summary>
    public void ChangeMoney(float change)
    {
        if (change > 0)
        {
            Income(change);
        }
        else if (change < 0)
        {
            Expend(-change);
        }
    }


    #endregion
    #region DataChanger
    [NonSerialized]
    public UnityAction OnDataChangeEvent;
    #region World
    public void Continue(int gameTime = 1, bool finalState = false)
    {
        // Any span is clamped to the configured OFFLINE_FREEZE_TIME, so a very long absence counts
        // only up to that limit.
        if(gameTime > SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMisc.OFFLINE_FREEZE_TIME)
        {
            gameTime = SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMisc.OFFLINE_FREEZE_TIME;
        }
        // The span is measured before the clock moves. Its Second value is treated as the span's
        // length in seconds both here and in GetWorkTime.
        TimeData passTime = _time.TimeChanged(gameTime);
        int gameTimePass = passTime.Second / StaticData.GAMETIME_PER_TICK;
        TimeData workDayTime;
        TimeData workNightTime;
        // GetWorkTime mutates the time it is given, so it gets a copy. It also runs before
        // _time.AddSecond so that it sees the starting time.
        GetWorkTime(new TimeData(_time), passTime, out workDayTime, out workNightTime);
        _time.AddSecond(gameTime);
        // The baseline is taken before the subsystems run, so the difference below is what they
        // earned or spent during the span.
        float oldTotal = Money;
        Apartment.Continue(passTime, workDayTime, workNightTime, gameTimePass, finalState);
        _catBoat.Continue(passTime);
        _explore.Continue(passTime);
        if (passTime.Minute > 1)
        {
            if (Money - oldTotal > 0)
            {
                // Only a share equal to the offlineCOEF of the config row indexed by room count is
                // kept. For example, with a gain of 200 and a coefficient of 0.6, Expend(80) runs
                // and the net gain is 120.
                Expend((float)Math.Round((Money - oldTotal) * (1-SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonRoom[SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._rooms.Count].offlineCOEF)));
            }
            // The report shows the net change after that cut and appears only when its magnitude
            // exceeds 1.
            if ((Money - oldTotal > 1 || Money - oldTotal < -1))
            {
                SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.OfflineReport, UIManager.CanvasType.CanvasMessage, Money - oldTotal, GetOfflineRecord(ApartmentData.WorkType.Solicit));
            }
        }
        OnDayChanged(passTime.Day);
    }
    public void QuickContinue(int gameTime, bool forceFinal = false)
    {
        // Spans longer than 30 are always run with finalState set.
        Continue(gameTime, forceFinal || (gameTime > 30));
        //强制修正不规范的ACTION状态
        foreach (var pair in Apartment._clerks)
        {
            pair.Value.ForceResetAction();
        }
        foreach (var pair in Apartment._lodgers)
        {
            pair.Value.ForceResetAction();
        }
        SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.ReloadAgent();
        SingletonMonoBehaviour<GameRenderManager>.Instance.ResetApartment();
        SingletonMonoBehaviour<GameRenderManager>.Instance.RefreshArea();
    }   
    protected void OnDayChanged(int days)
    {
        // A span covering several days still causes only one shop refresh and one change
        // notification.
        if (days > 0)
        {
            RefreshShopData();
            if (OnDataChangeEvent != null)
            {
                OnDataChangeEvent.Invoke();
            }
        }
    }
    //公寓相关
    public void ApartmentUnlockArea(int area)
    {
        Apartment.UnlockArea(area);
    }
    public void ApartmentChangeItem(int module, int item)
    {
        Apartment.ChangeModuleItem(module, item);
    }
    //离线结果记录
    [NonSerialized]
    protected Dictionary<ApartmentData.WorkType, int> _offlineRecord;

    /// <summary>
    /// Each call overwrites the earlier value for that type rather than adding to it. The
    /// dictionary is not saved and is created on first use.
    /// </summary>
    public void RecordOfflineData(ApartmentData.WorkType type, int num)
    {
        if (_offlineRecord == null)
            _offlineRecord = new Dictionary<ApartmentData.WorkType, int>();
        _offlineRecord[type] = num;
    }
    public int GetOfflineRecord(ApartmentData.WorkType type)
    {
        if (_offlineRecord != null && _offlineRecord.ContainsKey(type))
            return _offlineRecord[type];
        // This returns 0 for a type that was never recorded, or when nothing has been recorded
        // yet.
        return 0;
    }
    #endregion
    #region Agent&Area
    protected void RefreshShopData()
    {
        // The old list is replaced rather than cleared. Four draws are made, but a drawn value
        // matching none of the three cases adds nothing, so the list can end up shorter.
        _shopData = new List<string>();
        for (int i = 0; i < 4; i++)
        {
            BagItemData.Type type = (BagItemData.Type)Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 1, 4);
            switch (type)
            {
                case BagItemData.Type.Gift:
                    _shopData.Add(type.ToString() + "_" + SingletonMonoBehaviour<LuaManager>.Instance.GetRandomGift() + "_0");
                    break;
                case BagItemData.Type.Dress:
                    _shopData.Add(type.ToString() + "_" + SingletonMonoBehaviour<LuaManager>.Instance.GetRandomDress() + "_0");
                    break;
                case BagItemData.Type.Equip:
                    _shopData.Add(type.ToString() + "_" + SingletonMonoBehaviour<LuaManager>.Instance.GetRandomEquip() + "_0");
                    break;
            }
        }
    }
    public void OnShopDataChange(int index)
    {
        // Only the last character is replaced with "1", so an entry like "Gift_12_0" becomes
        // "Gift_12_1". Calling this again leaves it unchanged, and an index outside the list
        // throws.
        _shopData[index] = _shopData[index].Substring(0, _shopData[index].Length - 1) + "1";
    }
    #endregion
    #endregion
    #region Offline
    
    /// <summary>
    /// A game day is 18000 seconds. Day work runs from second 3600 to 14400 (10800 seconds), and
    /// night covers the remaining 7200 seconds on both sides of that.
    /// </summary>
    protected void GetWorkTime(TimeData oldTime, TimeData passTime, out TimeData workDayTime, out TimeData workNightTime)
    {
        #region ApartmentWorld
        if (passTime.Day > 0)
        {
            workDayTime = new TimeData(0, 0, 0, 0, 0, 0);
            workNightTime = new TimeData(0, 0, 0, 0, 0, 0);
            //补足余下时间
            TimeData headDay, headNight, tail, tailDay, tailNight;
            // The head piece runs from the start time to the end of its day and is classified by
            // the same-day branch. For example, from second 15000 it is 3000 seconds, all of them
            // night.
            GetWorkTime(oldTime, new TimeData(0, 0, 0, 0, 0, 18000 - oldTime.TodaySeconds), out headDay, out headNight);
            oldTime.AddSecond(passTime.Second);
            // The tail piece runs from the start of the final day to the end time. Ending at
            // second 5000 gives 3600 seconds of night and 1400 of day.
            tail = new TimeData(oldTime.Year, oldTime.Month, oldTime.Day, 0, 0, 0);
            GetWorkTime(tail, new TimeData(0, 0, 0, 0, 0, oldTime.TodaySeconds - tail.TodaySeconds), out tailDay, out tailNight);
            int dayBonus = 0, nightBonus = 0;
            // Each full day between the head and the tail adds 10800 day and 7200 night seconds.
            // For two days, the trace above gives a total of 1400 + 10800 day and 3000 + 3600 +
            // 7200 night.
            for (int i = 0; i < passTime.Day - 1; i++)
            {
                dayBonus += 10800;
                nightBonus += 7200;
            }
            workDayTime = new TimeData(0, 0, 0, 0, 0, headDay.Second + dayBonus + tailDay.Second);
            workNightTime = new TimeData(0, 0, 0, 0, 0, headNight.Second + nightBonus + tailNight.Second);
        }
        else
        {
            // The variable holds the negation of IsNight, so it is true when the clock is not in
            // night. The four cases below read it that way.
            bool oldNight = !oldTime.IsNight;
            TimeData newTime = new TimeData(oldTime);
            newTime.AddSecond(passTime.Second);
            bool newNight = !newTime.IsNight;

            if (!oldNight && !newNight)
            {
                workDayTime = new TimeData(0, 0, 0, 0, 0, 0);
                workNightTime = new TimeData(0, 0, 0, 0, 0, passTime.Second);
            }
            else if (oldNight && newNight)
            {
                workNightTime = new TimeData(0, 0, 0, 0, 0, 0);
                workDayTime = new TimeData(0, 0, 0, 0, 0, passTime.Second);
            }
            else if (oldNight && !newNight)
            {
                // The span starts outside night and ends in night, so its day part runs up to
                // second 14400 and the rest counts as night.
                int daySecond = 14400 - oldTime.TodaySeconds;
                workDayTime = new TimeData(0, 0, 0, 0, 0, daySecond);
                workNightTime = new TimeData(0, 0, 0, 0, 0, passTime.Second - daySecond);
            }
            else
            {
                // The span starts in night and ends outside it, so its night part runs up to
                // second 3600 and the rest counts as day.
                int nightSecond = 3600 - oldTime.TodaySeconds;
                workNightTime = new TimeData(0, 0, 0, 0, 0, nightSecond);
                workDayTime = new TimeData(0, 0, 0, 0, 0, passTime.Second - nightSecond);
            }
        }

        #endregion
    }
    #endregion
    #region Tutorial
    protected void CheckTutorial()
    {
        if (_tutorialStep < int.MaxValue)
        {
            // A save made partway through a tutorial segment resumes at that segment's first step:
            // 8–11 go back to 7, 14–17 to 13, 25–32 to 24, and 35–37 to 34. Any step above 40
            // finishes the tutorial.
            if (_tutorialStep > 7 && _tutorialStep < 12)
                _tutorialStep = 7;
            else if (_tutorialStep > 13 && _tutorialStep < 18)
                _tutorialStep = 13;
            else if (_tutorialStep > 24 && _tutorialStep < 33)
                _tutorialStep = 24;
            else if (_tutorialStep > 34 && _tutorialStep < 38)
                _tutorialStep = 34;
            else if (_tutorialStep > 40)
            {
                _tutorialStep = int.MaxValue;
                _explore.CarLeave();
                _explore._tutorialFinished = true;
            }
            // The tutorial UI is shown whenever the step was below int.MaxValue on entry,
            // including the call that has just marked it finished.
            SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Tutorial, UIManager.CanvasType.CanvasMessage);
        }
    }
    #endregion
}

public class StaticData
{
    /// <summary>
    /// These are negative constants, so they cannot clash with non-negative module numbers.
    /// </summary>
    public enum SpecialModule
    {
        LogerCheckPosition = -1,
        SolicitPosition = -2,
        ActivityPosition = -3,
        ReformPosition = -4
    }
    public const int REALTIME_PER_TICK = 1;//游戏自动存档/计算的实际秒数
    public const int GAMETIME_PER_TICK = 1;//游戏时钟一格实际经过的时间
    public const int ROOM_EARLY_PHASE = 5;//房间早出阶段时长（有人员离去）
    public const int LIVINGROOM_DAYS_LIMIT = 10;//生活痕迹保留上限
    public const int ACTIVITY_RETRY_TIME = 10 * 60;//公共活动重复几次最佳
    public const int FIX_RETRY_TIME = 60 * 1;//维修几次后完成修缮
    public const int REFORM_RETRY_TIME = 5 * 60;//修缮重复次数（变相改变修缮出现的时间、概率）
    public const int SOLICIT_RETRY_TIME = 60 * 1;//招租重复次数（变相改变出现的时间、概率）
    public const int SECOND_PER_MINUTE = 60;
    public const int MINUTE_PER_HOUR = 60;
    /// <summary>
    /// With 60 seconds and 60 minutes, a day is 5 × 3600 = 18000 seconds, the figure GetWorkTime
    /// hardcodes.
    /// </summary>
    public const int HOUR_PER_DAY = 5;
    public const int DAY_PER_MONTH = 30;
    public const int MONTH_PER_YEAR = 12;

    //游戏数值
    //游戏常量
    public static bool CHEAT_MODE
    {
        // These properties read the LuaManager config on every access and cache nothing. Cheat
        // mode is on only when the config value equals exactly 1.
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMisc.CHEAT_MODE == 1; }
    }
    public static int INIT_MONEY
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMoney.INIT_MONEY; }
    }
    public static int[] COMPOSE_COST
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMisc.COMPOSE_COST; }
    }
    public static int[] FRAGMENT_MONEY
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMisc.FRAGMENT_MONEY; }
    }
    public static int EVENT_INTERVAL_TIME
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMisc.EVENT_INTERVAL_TIME; }
    }
    public static int[] DRAG_CHANGE_AREA
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMisc.DRAG_CHANGE_AREA; }
    }

    //公寓常量
    public static int ROOM_LIMIT
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMisc.ROOM_LIMIT; }
    }
    public static float ROOM_REBUILD_BASE_COST
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMoney.ROOM_REBUILD_BASE_COST; }
    }
    public static float ROOM_RENOVATE_COST_COEF
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMoney.ROOM_RENOVATE_COST_COEF; }
    }

    //住户常量
    public static float[] LODGER_INIT_SATISFICATION
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonSatisfic.LODGER_INIT_SATISFICATION; }
    }
    public static float LODGER_MAX_SATISFICATION
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonSatisfic.LODGER_MAX_SATISFICATION; }
    }


    //职业员工常量
    public static int ACTIVITY_PREPARE_TIME
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMisc.ACTIVITY_PREPARE_TIME; }
    }
    public static int ACTIVITY_PLAY_TIME
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMisc.ACTIVITY_PLAY_TIME; }
    }
    public static int[] REFORM_PREPARE_TIME
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMisc.REFORM_PREPARE_TIME; }
    }
    public static float CLERK_CLEAN_ABILITY
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMisc.CLERK_CLEAN_ABILITY; }
    }
    public static int LODGER_WISH_FINISH_OUT_DAYS
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMisc.LODGER_WISH_FINISH_OUT_DAYS; }
    }
    //玩法常量
    public static float LODGER_SATISFY_REDUCE_BY_GARBAGE
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonSatisfic.LODGER_SATISFY_REDUCE_BY_GARBAGE; }
    }
    public static float LODGER_SATISFY_REDUCE_BY_ROOM
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonSatisfic.LODGER_SATISFY_REDUCE_BY_ROOM; }
    }
    public static float LODGER_SATISFY_REDUCE_BY_THIEF
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonSatisfic.LODGER_SATISFY_REDUCE_BY_THIEF; }
    }
    public static float RELATION_REQUIRE_SATISFICATION
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonSatisfic.RELATION_REQUIRE_SATISFICATION; }
    }
    public static float SPECIALITEM_REQUIRE_SATISFICATION
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonSatisfic.SPECIALITEM_REQUIRE_SATISFICATION; }
    }
    public static float PROPOSE_REQUIRE_SATISFICATION
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonSatisfic.PROPOSE_REQUIRE_SATISFICATION; }
    }
    public static float MARRY_REQUIRE_SATISFICATION
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonSatisfic.MARRY_REQUIRE_SATISFICATION; }
    }
    public static float LODGER_OUT_SATISFICATION
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonSatisfic.LODGER_OUT_SATISFICATION; }
    }
    public static int CHECKOUT_CORRECT_VALUE
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMoney.CHECKOUT_CORRECT_VALUE; }
    }
    public static int CHECKOUT_INCORRECT_VALUE
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMoney.CHECKOUT_INCORRECT_VALUE; }
    }
    public static int CHECKOUT_REDUCE_LIMIT
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMoney.CHECKOUT_REDUCE_LIMIT; }
    }
    public static int CHECKOUT_BONUS
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMoney.CHECKOUT_BONUS; }
    }
    public static int BANANA_MONEY_PER_SCORE
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMoney.BANANA_MONEY_PER_SCORE; }
    }
    ////////////////////////////////////////////////////////动画时长
    public static Dictionary<AgentData.Action, int> AnimationClips = new Dictionary<AgentData.Action, int>
    {
        {AgentData.Action.Idle, 2},
        {AgentData.Action.Move, 2},
        {AgentData.Action.clean, 2},
        {AgentData.Action.renovate, 2},
        {AgentData.Action.welcome, 2},
        {AgentData.Action.patrol, 2},
        {AgentData.Action.lazy, 2},
        {AgentData.Action.party, 2},
        {AgentData.Action.renovating, 2},
        {AgentData.Action.waiting, 2}
    };

    public static float GetRoomRent(int level)
    {
        return 5;
    }
    public static int GetRoomUnlockCost()
    {
        int roomCount = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._rooms.Count;
        List<LuaManager.CfgComm_Room> _roomConfigs = SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonRoom;
        if (roomCount < _roomConfigs.Count)
        {
            // The cost comes from the config row at the current room count. Once the count passes
            // the end of the table, the last row is reused; for example, 5 rooms with 3 rows read
            // row 2.
            return _roomConfigs[roomCount].cost;
        }
        else
        {
            return _roomConfigs[_roomConfigs.Count - 1].cost;
        }
    }
    /// <summary>
    /// This uses the same row selection as GetRoomUnlockCost but returns the maintain value.
    /// </summary>
    public static int GetRoomMaintainCost()
    {
        int roomCount = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._rooms.Count;
        List<LuaManager.CfgComm_Room> _roomConfigs = SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonRoom;
        if (roomCount < _roomConfigs.Count)
        {
            return _roomConfigs[roomCount].maintain;
        }
        else
        {
            return _roomConfigs[_roomConfigs.Count - 1].maintain;
        }
    }
    public static float GetRoomBuildCost(int level)
    {
        switch (level)
        {
            case 1: return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMoney.BUILDCOST_ROOM1;
            case 2: return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMoney.BUILDCOST_ROOM2;
            case 3: return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMoney.BUILDCOST_ROOM3;
            // Levels outside 1 to 3 get a fixed cost of 1000, not a config value.
            default: return 1000;
        }
    }
    public static float GetRoomCleanCost(int level)
    {
        // The clean cost is a config fraction of the build cost. With a build cost of 400 and a
        // coefficient of 0.25, it comes to 100.
        return GetRoomBuildCost(level) * ROOM_RENOVATE_COST_COEF;
    }
    public static int GetRoomBuildRequire(int level)
    {
        // Levels other than 2 and 3 need 0.
        switch (level)
        {
            case 1: return 0;
            case 2: return 5;
            case 3: return 15;
            default: return 0;
        }
    }
    public static int GetSolicitCostTime()
    {
        // The wait grows with the number of lodgers already present. For example, 4 lodgers gives
        // 8 × 60 = 480 seconds. From 9 lodgers upward it stays at 103 minutes, or 6180 seconds.
        int lodgerNum = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers().Count;
        switch (lodgerNum)
        {
            case 0: return 1 * SECOND_PER_MINUTE;
            case 1: return 2 * SECOND_PER_MINUTE;
            case 2: return 3 * SECOND_PER_MINUTE;
            case 3: return 5 * SECOND_PER_MINUTE;
            case 4: return 8 * SECOND_PER_MINUTE;
            case 5: return 13 * SECOND_PER_MINUTE;
            case 6: return 21 * SECOND_PER_MINUTE;
            case 7: return 36 * SECOND_PER_MINUTE;
            case 8: return 61 * SECOND_PER_MINUTE;
            case 9: return 103 * SECOND_PER_MINUTE;
            default: return 103 * SECOND_PER_MINUTE;
        }
    }
    public static string GetWorkNameStr(ApartmentData.WorkType work)
    {
        switch (work)
        {
            case ApartmentData.WorkType.Solicit: return "招租揽客";
            case ApartmentData.WorkType.Reform: return "公共设施";
            case ApartmentData.WorkType.Patrol: return "夜间巡逻";
            case ApartmentData.WorkType.Maintain: return "清洁卫生";
            case ApartmentData.WorkType.Activity: return "公寓活动";
            // A work type with no case yields an empty string.
            default: return "";
        }
    }
    public static string GetAreaNameStr(EnumArea area)
    {
        switch (area)
        {
            case EnumArea.Coffee: return "咖啡屋";
            case EnumArea.Food: return "餐饮区";
            case EnumArea.Gym: return "健身房";
            case EnumArea.Hall: return "大厅";
            case EnumArea.Joy: return "娱乐室";
            case EnumArea.Outside: return "户外";
            case EnumArea.Parking: return "停车场";
            case EnumArea.Roof: return "天台";
            case EnumArea.Stage: return "舞台区";
            case EnumArea.Station: return "探险车站";
            case EnumArea.WorldMap: return "世界地图";
            // The living area and all three room areas share one label.
            case EnumArea.Living:
            case EnumArea.Room1:
            case EnumArea.Room2:
            case EnumArea.Room3:
                return "房间";
            default: return "";
        }
    }
    public static string GetRoomLevelString(int level)
    {
        switch (level)
        {
            case 1: return "普通房";
            case 2: return "高级房";
            case 3: return "豪华房";
            // An unknown level gets the same label as level 1.
            default: return "普通房";
        }
    }

    public static byte FRIEND_RELATION
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMisc.FRIEND_RELATION; }
    }
    public static byte CLOSE_RELATION
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMisc.CLOSE_RELATION; }
    }
    public static byte PROPOSE_RELATION
    {
        get { return SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMisc.PROPOSE_RELATION; }
    }
    /// <summary>
    /// These two are mutable static fields, not config reads, so they keep their values unless code
    /// assigns them.
    /// </summary>
    public static int VISIT_NUMBER_PER_DAY = 10;
    public static byte VISIT_RELATION_ADD = 2;
    public static EnumArea GetRandomArea()
    {
        List<EnumArea> areas = new List<EnumArea>
        {
            EnumArea.Hall,
            EnumArea.Food,
            EnumArea.Gym,
            EnumArea.Joy,
            EnumArea.Parking,
            EnumArea.Stage,
            EnumArea.Living
        };
        // The roof joins the seven base areas only once it is unlocked. The pick uses the shared
        // GameManager random source.
        if (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.RoofUnlocked) areas.Add(EnumArea.Roof);
        return areas[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, areas.Count)];
    }

    public static UnityEngine.Color GetSatisficationColor(float satisfication)
    {
        // There are three bands. A value of exactly 30 falls in the low band and exactly 70 in the
        // high band. Each colour channel is a byte divided by 255 to fit Unity's 0–1 range.
        if (satisfication <= 30)
        {
            return new UnityEngine.Color(0xDF / 255.0f, 0x37 / 255.0f, 0x2C / 255.0f);
        }
        else if (satisfication >= 70)
        {
            return new UnityEngine.Color(0xA7 / 255.0f, 0xC3 / 255.0f, 0x48 / 255.0f);
        }
        else
        {
            return new UnityEngine.Color(0xFF / 255.0f, 0xD6 / 255.0f, 0x00 / 255.0f);
        }
    }
    public static int GetLodgerSatificationLevel(float satisfication)
    {
        // The thresholds are 40, 50, 70 and 80, giving levels 0 to 4. For example, 65 gives 2 and
        // 80 gives 4.
        if (satisfication < 40)
        {
            return 0;//极端不满意
        }
        else if (satisfication < 50)
        {
            return 1;//不满意
        }
        else if (satisfication < 70)
        {
            return 2;
        }
        else if (satisfication < 80)
        {
            return 3;
        }
        else 
        {
            return 4;//满意
        }
    }
    public static int GetLodgerRelationLevel(int relation)
    {
        // The thresholds add up: if the three config values were 10, 20 and 30, then relation 25
        // gives 1 and 60 gives 3. Adding bytes yields an int, so the sums cannot wrap at 255.
        if(relation < FRIEND_RELATION)
        {
            return 0;//陌生
        }
        else if (relation < (FRIEND_RELATION + CLOSE_RELATION))
        {
            return 1;//朋友
        }
        else if (relation < (FRIEND_RELATION + CLOSE_RELATION + PROPOSE_RELATION))
        {
            return 2;//死党
        }
        else
        {
            return 3;//情侣
        }
    }
    public static string GetLodgerRelationLevelStr(int level)
    {
        // Any level without a case, including 0, gets the label for strangers.
        switch (level)
        {
            case 1: return "朋友";
            case 2: return "死党";
            case 3: return "恋人";
            case 4: return "伴侣";
            default: return "陌生";
        }
    }

    public static bool PushEnable
    {
        get
        {
            // The first read writes the default 1, so an absent key counts as enabled. The stored
            // int is 1 or 0.
            if (!PlayerPrefs.HasKey("PushEnable"))
            {
                PlayerPrefs.SetInt("PushEnable", 1);
            }
            return PlayerPrefs.GetInt("PushEnable") == 1;
        }
        set
        {
            PlayerPrefs.SetInt("PushEnable", value ? 1 : 0);
        }
    }
}
