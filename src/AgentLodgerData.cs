/*
 * Holds a tenant agent's per-session state on top of AgentData and forwards its lasting data (name
 * override, wish, relations, satisfaction copy, marriage) to an AgentLodgerRecordData fetched from
 * the apartment by templateID. Time arrives through Proceed, which accrues rent and runs one daily
 * schedule per elapsed day, and through ProceedState. ProceedState picks, in this order, check-in,
 * check-out, a wedding role or the current scheduled behavior. Player taps go through IsHint and
 * DoHint, which start the check-out mini game, the check-in dialog or a story conversation.
 * Relations are one byte per lodger indexed by templateID minus one, and the record class derives
 * friend, best-friend and lover lists from the same thresholds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AgentLodgerData : AgentData
{
    /// <summary>
    /// Lodger-level flag kept apart from the agent State: CheckIn lasts until the player taps the
    /// hint, and Story lasts while _lodgerStory holds a pending conversation.
    /// </summary>
    public enum LodgerState
    {
        Normal,
        CheckIn,
        Story
    }

    public enum LodgerWish
    {
        InActive,
        Active,
        Finish
    }

    /// <summary>
    /// _visitStep as StateLodgerVisit advances it: 1 is waiting at the visited room.
    /// </summary>
    public enum VisitStep
    {
        Arrive = 1,
    }

    /// <summary>
    /// Transient link to the lasting record; every forwarding property below reads and writes
    /// through it, so InitTemp must set it before any of them is used.
    /// </summary>
    [NonSerialized] public AgentLodgerRecordData _record;

    /// <summary>
    /// The only lodger-specific field here that is not marked NonSerialized; InitTemp overwrites it
    /// with Normal unless IsStateLocked holds.
    /// </summary>
    public LodgerState _lodgerState;
    /// <summary>
    /// Story id of the pending conversation; a negative value is the negated templateID of another
    /// lodger, which DoHint resolves as a relation gain instead of a configured story.
    /// </summary>
    [NonSerialized] public int _lodgerStory;

    /// <summary>
    /// ProceedState resets this to -1 at its start, then sets it from Apartment.GetWeddingState: 0
    /// selects WeddingJoin, and any value other than -1 and 0 selects WeddingMain.
    /// </summary>
    [NonSerialized] public int _weddingParam;
    /// <summary>
    /// While non-zero, ProceedState forces behavior 20001 and keeps the current state instead of
    /// switching to Normal.
    /// </summary>
    [NonSerialized] public int _visitParam;
    [NonSerialized] public int _visitStep;

    [NonSerialized] public int _activity;
    /// <summary>
    /// Current behavior id from the Lua schedule; the story, wish and check-out paths set it to 0,
    /// so the next ProceedState sees any non-zero scheduled behavior as a change.
    /// </summary>
    [NonSerialized] public int _behavior;
    /// <summary>
    /// IsHint returns this value as the hint only when nothing ranked above it applies.
    /// </summary>
    [NonSerialized] public HintType _purchasing;

    public override string _replacedName
    {
        get => _record._replaceName;
        set => _record._replaceName = value;
    }

    public override string Name => _record.Name;

    public float Satisfaction { get; private set; }

    public LodgerWish _wish
    {
        get => _record._wish;
        set => _record._wish = value;
    }

    public int _wishDays
    {
        get => _record._wishDays;
        set => _record._wishDays = value;
    }

    public int RentDays { get; private set; }
    public byte[] _relation
    {
        get => _record._relation;
        set => _record._relation = value;
    }

    public List<int> BestFriend => _record.BestFriend;

    public int Lover => _record.Lover;

    public int _wishLevel
    {
        get => _record._wishLevel;
        set => _record._wishLevel = value;
    }

    public LuaManager.CfgLodger LodgerConfig => LuaManager.Instance.GetCfgLodger(templateID);

    /// <summary>
    /// Squared hygiene gap: a config hygiene of 3 gives (5 - 3)^2 = 4, and a hygiene of 5 gives 0.
    /// </summary>
    public float GarbageOutPut => Mathf.Pow(5 - (int)LodgerConfig.hygiene, 2);

    /// <summary>
    /// A new arrival starts outside in NewCome with CheckIn pending and an empty path; InitTemp
    /// then attaches the record.
    /// </summary>
    public AgentLodgerData(int id)
    {
        agentType = AgentType.Lodger;
        templateID = id;
        _state = State.NewCome;
        _action = Action.Idle;
        _areaCurrent = EnumArea.Outside;
        _lodgerState = LodgerState.CheckIn;
        _path = new List<MapManager.PathPosition>();
        InitTemp();
    }

    public override void InitTemp()
    {
        base.InitTemp();
        _record = GameManager.Instance.game.Apartment.LodgerRecordGet(templateID, forceCreate: true);
        // A wish that still has days left on the record is resumed by re-entering the Wish state.
        if (_wishDays > 0) GoToWish(_wishDays);

        // Runs after the constructor has set CheckIn, so a fresh lodger keeps CheckIn only when
        // IsStateLocked holds.
        if (!IsStateLocked) _lodgerState = LodgerState.Normal;
    }

    public override void ForceResetAction()
    {
        base.ForceResetAction();

        if (!IsStateLocked) _state = State.None;
    }
    
    public override bool IsSleep => _behavior == 10012;
    
    // 是否有事件通知
    public override HintType IsHint()
    {
        // Hints are ranked: wedding time or sleep hides everything, then check-out (only when the
        // current area value is above 100), check-in, a non-zero story, and finally a pending
        // purchase.
        if (GameManager.Instance.game.Apartment.IsWeddingTime() || IsSleep)
            return HintType.None;
        if (_state == State.CheckOut && (int)_areaCurrent > 100) // 退房
            return HintType.CheckOut;
        if (_lodgerState == LodgerState.CheckIn) // 入住
            return HintType.CheckIn;
        if (_lodgerState == LodgerState.Story && _lodgerStory != 0) // 剧情
            return HintType.Story;
        if (_purchasing != HintType.None) // 购买
            return _purchasing;
        return HintType.None;
    }

    // 通用事件处理 被点击时
    public override bool DoHint()
    {
        base.DoHint();
        // Check-out reads the room before calling LodgerOut, so the room's index and level feed
        // both the mini game and the room view.
        if (_state == State.CheckOut)
        {
            // 退房

            // 播放小游戏
            ApartmentRoomData roomData = GameManager.Instance.game.Apartment.GetLodgerRoom(templateID);
            GameManager.Instance.PlaySmallGameCheck(roomData.Level, templateID);
            ((ApartmentAreaLiving)GameRenderManager.Instance.ShowArea(EnumArea.Living, false)).ShowRoom(new ApartmentRoomData(roomData.Index, roomData.Level), true);
            GameManager.Instance.game.Apartment.LodgerOut(templateID);
        }
        else if (_lodgerState == LodgerState.CheckIn)
        {
            _lodgerState = LodgerState.Normal;
            SetState(State.CheckIn);
            // The new-lodger dialog opens only when the record's _leaveDay is 0.
            if (GameManager.Instance.game.Apartment.LodgerRecordGet(templateID)._leaveDay == 0)
            {
                UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.NewLodger, UIManager.CanvasType.CanvasMessage,
                    templateID);
            }
        }
        else if (_lodgerState == LodgerState.Story)
        {
            // The callback runs when the conversation closes; it releases this lodger first and
            // then the other participant.
            UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Conversation, UIManager.CanvasType.CanvasTop, _lodgerStory,
                (UnityEngine.Events.UnityAction)(
                    () =>
                    {
                        ReleaseStory();
                        // A positive id is a configured story: if this lodger is not its actor,
                        // the actor is released; otherwise a non-zero joiner other than this
                        // lodger is released.
                        if (_lodgerStory > 0)
                        {
                            LuaManager.CfgStoryEvent story = LuaManager.Instance.GetCfgStoryEvent(_lodgerStory);
                            if (story != null)
                                if (story.actor != templateID)
                                {
                                    AgentLodgerData actor = GameManager.Instance.game.Apartment.LodgerGet(story.actor);
                                    if (actor != null)
                                    {
                                        actor.ReleaseStory();
                                    }
                                }
                                else if (story.joiner != 0 && story.joiner != templateID)
                                {
                                    AgentLodgerData joiner = GameManager.Instance.game.Apartment.LodgerGet(story.joiner);
                                    if (joiner != null)
                                    {
                                        joiner.ReleaseStory();
                                    }
                                }
                        }
                        else
                        {
                            // A negative id names the partner directly, so -4 means lodger 4; both
                            // sides gain one relation point and the partner is released too.
                            AgentLodgerData joiner = GameManager.Instance.game.Apartment.LodgerGet(-_lodgerStory);
                            if (joiner != null)
                            {
                                ChangeRelation(joiner.templateID, 1);
                                joiner.ChangeRelation(templateID, 1);
                                joiner.ReleaseStory();
                            }
                        }
                    }));
        }

        return true;
    }

    /// <summary>
    /// Coffee only switches the state. Otherwise the lodger is frozen in place (area and position
    /// targets set to current, path cleared) before entering Story. Both branches clear _behavior
    /// and store target as the story id.
    /// </summary>
    public void SetEmotion(int target, bool isCoffee, bool finalState)
    {
        if (isCoffee)
            SetState(State.Coffee, finalState);
        else
        {
            _areaNext = _areaTo = _areaCurrent;
            _positionNext = _positionTo = _positionCurrent;
            _path = new List<MapManager.PathPosition>();
            SetState(State.Story, finalState);
            _lodgerState = LodgerState.Story;
        }

        _behavior = 0;
        _lodgerStory = target;
    }

    /// <summary>
    /// Works like SetEmotion but follows the story type: type 1 goes to Coffee without recording
    /// the id, types 2 and 3 freeze the lodger and enter Story, and any other type only clears
    /// _behavior.
    /// </summary>
    public void SetStory(LuaManager.CfgStoryEvent story, int id)
    {
        _behavior = 0;
        switch (story.type)
        {
            case 1:
                SetState(State.Coffee);
                break;
            case 2:
            case 3:
                _areaNext = _areaTo = _areaCurrent;
                _positionNext = _positionTo = _positionCurrent;
                _path = new List<MapManager.PathPosition>();
                SetState(State.Story);
                _lodgerState = LodgerState.Story;
                _lodgerStory = id;
                break;
        }
    }

    /// <summary>
    /// Offline variant: it uses the same type mapping with finalState true and leaves the movement
    /// targets untouched.
    /// </summary>
    public void SetStoryFromOffline(LuaManager.CfgStoryEvent story, int id)
    {
        _behavior = 0;
        switch (story.type)
        {
            case 1:
                SetState(State.Coffee, true);
                break;
            case 2:
            case 3:
                SetState(State.Story, true);
                _lodgerState = LodgerState.Story;
                _lodgerStory = id;
                break;
        }
    }

    /// <summary>
    /// Clears the story flag but leaves _lodgerStory as it is; the conversation callback in DoHint
    /// reads that id after calling this.
    /// </summary>
    public void ReleaseStory()
    {
        _lodgerState = LodgerState.Normal;
        SetState(State.Normal);
    }

    public void SetVisit(int id)
    {
        _visitParam = id;
        SetState(State.Visit);
    }

    /// <summary>
    /// Assigns _state directly instead of calling SetState, and zeroes the visit fields so
    /// ProceedState stops forcing behavior 20001.
    /// </summary>
    public void ReleaseVisit()
    {
        _state = State.Normal;
        _visitParam = 0;
        _visitStep = 0;
    }

    /// <summary>
    /// Stores the day count on the record, where InitTemp checks it to resume the wish.
    /// </summary>
    public void GoToWish(int days)
    {
        SetState(State.Wish);
        _behavior = 0;
        _wishDays = days;
    }

    public void BackFromWish()
    {
        SetState(State.Normal);
    }

    public override void Proceed(TimeData timeChanged)
    {
        base.Proceed(timeChanged);

        // Rent accrues by timeChanged.Minute while the lodger is neither checking in nor checking
        // out and the apartment is not stopped; PayRent turns the total into money and clears it.
        if (_lodgerState != LodgerState.CheckIn && _state != State.CheckOut && !GameManager.Instance.game.Apartment.IsStop)
            RentDays += timeChanged.Minute;

        // One daily schedule runs per elapsed day, so a Day of 3 applies the KeepOut countdown and
        // the garbage check three times.
        if (timeChanged.Day > 0)
        {
            for (int i = 0; i < timeChanged.Day; ++i)
            {
                ProceedDaySchedule();
            }
        }
    }

    protected void ProceedDaySchedule()
    {
        if (_state == State.CheckOut)
            return;

        // KeepOut counts down by one per day; when _stateParam reaches 0 the lodger returns to
        // Normal and the garbage check still runs on that same day.
        if (_state == State.KeepOut)
        {
            _stateParam--;
            if (_stateParam <= 0) SetState(State.Normal);
            else return;
        }

        LuaManager.CfgLodger cfg = LodgerConfig;
        // The threshold follows hygiene: with a hygiene of 3, satisfaction drops once GarbageLevel
        // exceeds 2.
        if (GameManager.Instance.game.Apartment.GarbageLevel > (5 - (int)cfg.hygiene))
            SetSatisfaction(Satisfaction -
                            StaticData.LODGER_SATISFY_REDUCE_BY_GARBAGE);
    }

    public override void ProceedState(TimeData timeChanged, bool finalState = false)
    {
        // Reset first so that a wedding result from an earlier call never remains when this call
        // returns early.
        _weddingParam = -1;
        // A KeepOut with days left skips even the base state processing.
        if (_state == State.KeepOut && _stateParam > 0)
            return;
        base.ProceedState(timeChanged, finalState);

        if (_lodgerState == LodgerState.CheckIn)
        {
            // check in
            SetState(State.NewCome, finalState);
            return;
        }

        // Low satisfaction forces check-out unless the state is locked; the return just below then
        // blocks weddings and behavior changes.
        if (Satisfaction < StaticData.LODGER_OUT_SATISFICATION && !IsStateLocked)
        {
            // check out
            _behavior = 0;
            SetState(State.CheckOut, finalState);
        }

        if (_state == State.CheckOut)
            return;

        // A lodger in Wish skips the wedding check; in any other state a wedding role overrides
        // the schedule and returns.
        if (_state != State.Wish)
        {
            _weddingParam = GameManager.Instance.game.Apartment.GetWeddingState(templateID);
            switch (_weddingParam)
            {
                case -1:
                    break;
                case 0:
                    if (_state != State.WeddingJoin)
                        SetState(State.WeddingJoin, finalState);
                    return;
                default:
                    if (_state != State.WeddingMain)
                        SetState(State.WeddingMain, finalState);
                    return;
            }
        }

        // Only these states pick a new behavior: Wish asks for 0, an active visit asks for 20001,
        // and otherwise the Lua schedule for the current game time also returns a fallback through
        // outBehavior.
        if (_state == State.None || _state == State.Normal || _state == State.Visit || _state == State.Wish)
        {
            LuaManager.CfgLodgerBehavior outBehavior = null;
            int nowBehavior;
            if (_state == State.Wish)
                nowBehavior = 0;
            else if (_visitParam > 0)
                nowBehavior = 20001;
            else
                nowBehavior = LuaManager.Instance.GetLodgerNowBehavior(templateID, GameManager.Instance.game._time, ref outBehavior);
            if (nowBehavior != _behavior)
            {
                if (ActionManager.ConditionsCheck(LuaManager.Instance.GetCfgBehaviorEvent(nowBehavior).conditions))
                {
                    // Props hidden by the previous behavior are shown again: the close tool after
                    // 10002 and the bed after 10018 or 10012, but only when the player is viewing
                    // this lodger's room (area value above 100); for other behaviors with hideItem
                    // 1, the module is shown again in every area.
                    if (_behavior == 10002) // 刷牙
                    {
                        if ((int)GameRenderManager.Instance._apartment.CurrentAreaType > 100)
                        {
                            ApartmentAreaLiving area =
                                GameRenderManager.Instance._apartment.CurrentArea as ApartmentAreaLiving;
                            if (area.RoomData.Lodger == templateID)
                            {
                                area._currentRoom._closeTool.SetActive(true);
                            }
                        }
                    }
                    else if (_behavior == 10018 || _behavior == 10012)
                    {
                        if ((int)GameRenderManager.Instance._apartment.CurrentAreaType > 100)
                        {
                            ApartmentAreaLiving area =
                                GameRenderManager.Instance._apartment.CurrentArea as ApartmentAreaLiving;
                            if (area.RoomData.Lodger == templateID)
                            {
                                area._currentRoom._bed.SetActive(true);
                            }
                        }
                    }
                    else
                    {
                        LuaManager.CfgBehaviorEvent preBehavior = LuaManager.Instance.GetCfgBehaviorEvent(_behavior);
                        if (preBehavior != null && preBehavior.hideItem == 1)
                        {
                            foreach (var area in GameRenderManager.Instance._apartment._areas)
                            {
                                area.Value.ShowModule(preBehavior.module, true);
                            }
                        }
                    }

                    _behavior = nowBehavior;
                    if (_visitParam == 0) // 如果是拜访 不改变当前状态 只在执行行为结束后释放 改变状态
                        SetState(State.Normal, finalState);
                }
                else
                {
                    // When the scheduled behavior's conditions fail, the schedule's fallback is
                    // used if it differs; in the Wish and visit branches outBehavior stays null,
                    // so nothing changes.
                    if (outBehavior != null && outBehavior._behavior != _behavior)
                    {
                        _behavior = outBehavior._behavior;
                        SetState(State.Normal, finalState);
                    }
                }
            }
        }
    }

    public override void ProceedFinal()
    {
        base.ProceedFinal();
        // A visit that is still active when processing finishes is released here.
        if (_state == State.Visit)
        {
            ReleaseVisit();
        }
    }

    // 获取和指定用户的关系
    public byte GetRelation(int lodger)
    {
        // The index is the templateID minus one, so lodger 3 reads _relation[2] and valid ids run
        // from 1 to the configured lodger count.
        return _relation[lodger - 1];
    }

    /// <summary>
    /// These four checks compare Satisfaction with their threshold using &gt;=, so reaching the
    /// value exactly passes.
    /// </summary>
    public bool IsFriendContinue()
    {
        return Satisfaction >= StaticData.RELATION_REQUIRE_SATISFICATION;
    }

    public bool IsSpecialItem()
    {
        return Satisfaction >= StaticData.SPECIALITEM_REQUIRE_SATISFICATION;
    }

    public bool IsProposeContinue()
    {
        return Satisfaction >= StaticData.PROPOSE_REQUIRE_SATISFICATION;
    }

    public bool IsMarryContinue()
    {
        return Satisfaction >= StaticData.MARRY_REQUIRE_SATISFICATION;
    }

    // 检查和指定用户的关系进展
    public bool IsFriendChecking(int lodger)
    {
        // Exact match: this fires only at FRIEND_RELATION, and IsCloseChecking fires only at
        // FRIEND_RELATION + CLOSE_RELATION.
        return GetRelation(lodger) == StaticData.FRIEND_RELATION;
    }

    public bool IsCloseChecking(int lodger)
    {
        return GetRelation(lodger) == StaticData.CLOSE_RELATION + StaticData.FRIEND_RELATION;
    }

    public bool IsMarryChecking(AgentLodgerData lodger)
    {
        // Both lodgers must be unmarried and above the propose satisfaction threshold, the
        // relation must be at least the sum of the three thresholds, and their sexes must differ;
        // only this lodger's side of the relation is read.
        if (_record._married > 0 || lodger._record._married > 0)
            return false;
        if (!IsProposeContinue() || !lodger.IsProposeContinue())
            return false;
        return GetRelation(lodger.templateID) >= StaticData.FRIEND_RELATION + StaticData.CLOSE_RELATION + StaticData.PROPOSE_RELATION
               && LodgerConfig.sex != lodger.LodgerConfig.sex;
    }

    /// <summary>
    /// Returns the first other lodger id whose relation is strictly above the sum of the three
    /// thresholds and whose sex differs, or 0 when this lodger is married or no one qualifies.
    /// </summary>
    public int CanMarry
    {
        get
        {
            if (_record._married > 0)
                return 0;
            int checkValue = StaticData.FRIEND_RELATION + StaticData.CLOSE_RELATION + StaticData.PROPOSE_RELATION;
            for (int i = 1; i <= _relation.Length; ++i)
            {
                if (i != templateID && GetRelation(i) > checkValue
                                    && LuaManager.Instance.GetCfgLodger(i).sex != LodgerConfig.sex)
                    return i;
            }

            return 0;
        }
    }

    // 改变与某个用户的关系
    public void ChangeRelation(int lodger, int change, bool fromActivity = false)
    {
        // Changes to self are ignored, the result is floored at 0, and changes from activities are
        // capped at FRIEND_RELATION; for example, a relation of 2 with a change of -5 stores 0.
        if (lodger == templateID)
            return;
        int current = GetRelation(lodger) + change;
        if (current < 0)
            current = 0;
        if (fromActivity && current > StaticData.FRIEND_RELATION)
            current = StaticData.FRIEND_RELATION;
        _relation[(lodger - 1)] = (byte)current;
    }

    public void SetSatisfaction(float value)
    {
        // During the BuildCoffee32 tutorial, lodger 1 is pinned at 30, which skips the clamp and
        // the wish-level update.
        if (templateID == 1 && GameManager.Instance.IsTutorial(TutorialCondition.BuildCoffee32))
        {
            Satisfaction = 30;
            _record._satisfaction = 30;
            return;
        }

        if (value < 0)
            value = 0;
        if (value > StaticData.LODGER_MAX_SATISFICATION)
            value = StaticData.LODGER_MAX_SATISFICATION;
        int checkLevel = StaticData.GetLodgerSatificationLevel(value);
        // The wish level only rises; falling satisfaction never lowers it.
        if (checkLevel > _wishLevel)
        {
            _wishLevel = checkLevel;
        }

        // Both the agent value and the record copy are written so that they stay equal.
        Satisfaction = value;
        _record._satisfaction = value;
    }

    // 送礼
    public int SendGift(int gift)
    {
        int attitude = LodgerConfig.GetGiftAttitude(gift);
        // A positive or negative attitude shifts satisfaction by that amount and counts a liked or
        // hated gift; zero only counts a normal gift. The caller receives the attitude.
        if (attitude != 0)
        {
            SetSatisfaction(Satisfaction + attitude);
            if (attitude > 0)
                ++_record._likeGifts;
            else
                ++_record._hateGifts;
        }
        else
            ++_record._normalGifts;

        return attitude;
    }

    public float PayRent()
    {
        float rent = 0;

        // Rent is the room rent for the room's level times the accrued RentDays, which is then
        // reset; without a room it returns 0 and leaves the count as it is.
        ApartmentRoomData roomData = GameManager.Instance.game.Apartment.GetLodgerRoom(templateID);
        if (roomData != null)
        {
            rent = StaticData.GetRoomRent(roomData.Level) * RentDays;
            RentDays = 0;
        }

        return rent;
    }

    public void ForceSetRentDays(int days)
    {
        RentDays = days;
    }
}

/// <summary>
/// Lasting per-lodger record returned by the apartment: name override, leave day, satisfaction
/// copy, gift counts, wish, relation bytes, marriage and unlocked stories.
/// </summary>
[Serializable]
public class AgentLodgerRecordData
{
    public int _lodgerID;
    public string _replaceName;
    public int _leaveDay;
    public float _satisfaction;
    public int _likeGifts;
    public int _hateGifts;
    public int _normalGifts;
    public AgentLodgerData.LodgerWish _wish;
    public int _wishDays;
    public byte[] _relation;
    public int _married;
    public List<int> _unlockedStories;
    public int _wishLevel;
    public LuaManager.CfgLodger CfgLodger => LuaManager.Instance.GetCfgLodger(_lodgerID);

    /// <summary>
    /// Falls back to the configured name when the override is null or empty.
    /// </summary>
    public string Name =>
        string.IsNullOrEmpty(_replaceName) ? LuaManager.Instance.GetCfgLodger(_lodgerID).name : _replaceName;

    public int TotalGifts => _likeGifts + _hateGifts + _normalGifts;

    /// <summary>
    /// Both constructors start with an empty story list and all-zero relations; the agent-based one
    /// also copies the current satisfaction.
    /// </summary>
    public AgentLodgerRecordData(int id)
    {
        _lodgerID = id;
        _unlockedStories = new List<int>();
        ResetRelation();
    }

    public AgentLodgerRecordData(AgentLodgerData lodger)
    {
        _lodgerID = lodger.templateID;
        _unlockedStories = new List<int>();
        _satisfaction = lodger.Satisfaction;
        ResetRelation();
    }

    public void ResetRelation()
    {
        // One byte per configured lodger, so the array length sets the range of ids that
        // GetRelation accepts.
        _relation = new byte[LuaManager.Instance.GetAllCfgLodgers().Count];
    }

    /// <summary>
    /// Friends are lodgers whose relation is strictly above FRIEND_RELATION, of either sex, with
    /// this lodger excluded.
    /// </summary>
    public List<int> Friends
    {
        get
        {
            List<int> friends = new List<int>();
            int checkValue = StaticData.FRIEND_RELATION;

            EnumLodger_Sex sex = LuaManager.Instance.GetCfgLodger(_lodgerID).sex;
            for (int i = 1; i <= _relation.Length; ++i)
            {
                if (i != _lodgerID
                    && _relation[i - 1] > checkValue)
                    friends.Add(i);
            }

            return friends;
        }
    }

    /// <summary>
    /// Best friends must be strictly above FRIEND_RELATION + CLOSE_RELATION and share this lodger's
    /// sex.
    /// </summary>
    public List<int> BestFriend
    {
        get
        {
            List<int> bestFriend = new List<int>();
            int checkValue = StaticData.FRIEND_RELATION + StaticData.CLOSE_RELATION;
            EnumLodger_Sex sex = LuaManager.Instance.GetCfgLodger(_lodgerID).sex;
            for (int i = 1; i <= _relation.Length; ++i)
            {
                if (i != _lodgerID
                    && _relation[i - 1] > checkValue
                    && LuaManager.Instance.GetCfgLodger(i).sex == sex)
                    bestFriend.Add(i);
            }

            return bestFriend;
        }
    }

    /// <summary>
    /// The lover is the first id above that same sum with the other sex; this lodger's own slot
    /// never matches because its sex equals its own.
    /// </summary>
    public int Lover
    {
        get
        {
            int checkValue = StaticData.FRIEND_RELATION + StaticData.CLOSE_RELATION;
            EnumLodger_Sex sex = LuaManager.Instance.GetCfgLodger(_lodgerID).sex;
            for (int i = 1; i <= _relation.Length; ++i)
            {
                if (_relation[i - 1] > checkValue
                    && LuaManager.Instance.GetCfgLodger(i).sex != sex)
                    return i;
            }

            return 0;
        }
    }
}
