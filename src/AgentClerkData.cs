/*
 * Runs a serializable clerk agent and adds work scheduling, dress equipment and player hints to
 * the shared agent state and path handling. Time comes in three ways: Proceed counts whole days
 * down for KeepOut, ProceedState picks the state to show from the work type, weddings and day or
 * night, and ProceedWork spends day seconds against _workTimer, calling DoWork each time the timer
 * runs out. InitWork resets the timer and parameters for the current work type and sets the state
 * to Free. Equipped dresses from GetDresses feed the ability and bonus properties that InitWork
 * and DoWork read. DoHint opens selection UI, and its callbacks write the player's choice back
 * into _workParam and _reformModule.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

[Serializable]
public class AgentClerkData : AgentData
{
    /// <summary>
    /// Both _replacedName and Name read this field, so a replaced name becomes the name shown for
    /// the clerk.
    /// </summary>
    public string _clerkName;
    public byte _nameNumber;
    /// <summary>
    /// Zero means unset; clerkID then falls back to templateID.
    /// </summary>
    protected int _clerkID;
    /// <summary>
    /// Each equipment slot holds a dress id, or 0 when the slot is empty; DressUp picks the slot
    /// from id / 1000.
    /// </summary>
    public int _equipGlasses;
    public int _equipHat;
    public int _equipNeckTie;
    public bool _hideDress;
    public ApartmentData.WorkType _work;
    /// <summary>
    /// Work seconds left before the next DoWork. Zero while an Activity or Reform waits for a
    /// player choice, which makes ProceedWork stop early.
    /// </summary>
    public int _workTimer;
    /// <summary>
    /// Meaning depends on the work type. For Activity it is 0 when nothing is offered, then two
    /// offered ids packed as first + second * 1000, then the single id the player chose. For Reform
    /// it is the item id.
    /// </summary>
    public int _workParam;
    /// <summary>
    /// Module that the pending reform will change; 0 until the player picks one in DoHint.
    /// ForceResetAction applies the change.
    /// </summary>
    public int _reformModule;
    public int _salaryDateCounter;

    public override string _replacedName
    {
        get
        {
            return _clerkName;
        }

        set
        {
            _clerkName = value;
        }
    }

    public override string Name
    {
        get
        {
            return _clerkName;
        }
    }

    /// <summary>
    /// The first read after construction with id 0 copies templateID into _clerkID, and that value
    /// is kept from then on.
    /// </summary>
    public int clerkID
    {
        get
        {
            if (_clerkID == 0)
                _clerkID = templateID;
            return _clerkID;
        }
    }

    public override int agentID()
    {
        return clerkID;
    }

    /// <summary>
    /// Adds the first parameter of every ChangeMaintainAbility effect on the equipped dresses to
    /// StaticData.CLERK_CLEAN_ABILITY. Empty slots and ids with no config are skipped. Example: a
    /// hat giving 0.5 and a neck tie giving 0.2 return the base plus 0.7.
    /// </summary>
    public float CleanAbility
    {
        get
        {
            float value = 0;

            List<int> dresses = GetDresses();
            foreach (int dress in dresses)
            {
                if (dress > 0)
                {
                    LuaManager.CfgExploreDress cfgDress = LuaManager.Instance.GetCfgExploreDress(dress);
                    if (cfgDress != null)
                    {
                        foreach (LuaManager.CfgExploreDress.EffectData dressEffect in cfgDress.effectData)
                        {
                            if (dressEffect.type == EnumDressEffect.ChangeMaintainAbility)
                            {
                                value += dressEffect.param[0];
                            }
                        }
                    }
                }
            }

            return StaticData.CLERK_CLEAN_ABILITY + value;
        }
    }

    /// <summary>
    /// Multiplier that starts at 1 and adds each ChangeSolicitTimePercent parameter. InitWork
    /// multiplies the solicit cost time by it, so a total of -0.2 gives 0.8 and a shorter wait.
    /// </summary>
    public float SolicitAbility
    {
        get
        {
            float value = 0;

            List<int> dresses = GetDresses();
            foreach (int dress in dresses)
            {
                if (dress > 0)
                {
                    LuaManager.CfgExploreDress cfgDress = LuaManager.Instance.GetCfgExploreDress(dress);
                    if (cfgDress != null)
                    {
                        foreach (LuaManager.CfgExploreDress.EffectData dressEffect in cfgDress.effectData)
                        {
                            if (dressEffect.type == EnumDressEffect.ChangeSolicitTimePercent)
                            {
                                value += dressEffect.param[0];
                            }
                        }
                    }
                }
            }

            return 1 + value;
        }
    }

    /// <summary>
    /// Per-outcome weight additions in the order fail, normal, great, as DoWork reads them. Each
    /// ChangeActivityResult effect adds its parameters element by element.
    /// </summary>
    public float[] ActivityResultBonus
    {
        get
        {
            float[] bonus = new float[3];

            List<int> dresses = GetDresses();
            foreach (int dress in dresses)
            {
                if (dress > 0)
                {
                    LuaManager.CfgExploreDress cfgDress = LuaManager.Instance.GetCfgExploreDress(dress);
                    if (cfgDress != null)
                    {
                        foreach (LuaManager.CfgExploreDress.EffectData dressEffect in cfgDress.effectData)
                        {
                            if (dressEffect.type == EnumDressEffect.ChangeActivityResult)
                            {
                                for (int i = 0; i < dressEffect.param.Length; i++)
                                    bonus[i] += dressEffect.param[i];
                            }
                        }
                    }
                }
            }

            return bonus;
        }
    }

    /// <summary>
    /// Same accumulation as ActivityResultBonus, but for ChangePatrolResult effects.
    /// </summary>
    public float[] PatrolResultBonus
    {
        get
        {
            float[] bonus = new float[3];

            List<int> dresses = GetDresses();
            foreach (int dress in dresses)
            {
                if (dress > 0)
                {
                    LuaManager.CfgExploreDress cfgDress = LuaManager.Instance.GetCfgExploreDress(dress);
                    if (cfgDress != null)
                    {
                        foreach (LuaManager.CfgExploreDress.EffectData dressEffect in cfgDress.effectData)
                        {
                            if (dressEffect.type == EnumDressEffect.ChangePatrolResult)
                            {
                                for (int i = 0; i < dressEffect.param.Length; i++)
                                    bonus[i] += dressEffect.param[i];
                            }
                        }
                    }
                }
            }

            return bonus;
        }
    }

    public LuaManager.CfgClerk ClerkConfig
    {
        get
        {
            return (LuaManager.Instance.GetCfgClerk(templateID));
        }
    }

    /// <summary>
    /// True once an activity has been chosen and its timer is still running; ProceedState shows
    /// Rest during that time.
    /// </summary>
    public bool IsActivityDoing
    {
        get
        {
            return (_workParam > 0 && _workTimer > 0);
        }
    }

    /// <summary>
    /// InitTemp runs first so that _stateMachine exists. The state is assigned straight to _state,
    /// which skips the spawn logic in the state setter.
    /// </summary>
    public AgentClerkData(int template, int id)
    {
        InitTemp(); 
        agentType = AgentType.Clerk;
        templateID = template;
        _clerkID = id;
        LuaManager.Instance.SetClerkName(this);

        _state = State.NewCome;
        _action = Action.Idle;
        _areaCurrent = EnumArea.Outside;
        _path = new List<MapManager.PathPosition>();
    }

    public override void InitTemp()
    {
        base.InitTemp();
    }

    public override void ForceReset()
    {
        base.ForceReset();
        ResetWork();
    }

    /// <summary>
    /// If a reform has both an item and a module, the apartment change is applied at once. InitWork
    /// then restarts the reform cycle, and the clerk is snapped into Work with finalState true.
    /// </summary>
    public override void ForceResetAction()
    {
        base.ForceResetAction();
        if(_work == ApartmentData.WorkType.Reform && _reformModule > 0)
        {
            GameManager.Instance.game.ApartmentChangeItem(_reformModule, _workParam);
            InitWork();
            SetState(State.Work, true);
        }
    }

    /// <summary>
    /// Only whole days matter here, and clerks with no work skip the day countdown. Example: a Day
    /// value of 3 runs ProceedDaySchedule three times.
    /// </summary>
    public override void Proceed(TimeData timeChanged)
    {
        base.Proceed(timeChanged);

        if (_work == ApartmentData.WorkType.None)
            return;

        if (timeChanged.Day > 0)
        {
            for (int i = 0; i < timeChanged.Day; i++)
                ProceedDaySchedule();
        }
    }

    protected void ProceedDaySchedule()
    {
        // _stateParam holds the days set by KeepOut. Each day removes one, and at 0 or below the
        // clerk returns to Normal.
        if (_state == State.KeepOut)
        {
            _stateParam--;
            if (_stateParam <= 0)
            {
                SetState(State.Normal, false);
            }
            return;
        }
    }

    /// <summary>
    /// Checks run in priority order: Explore work, then a wedding, then no work (Rest), then
    /// apartment stopped or KeepOut still active (state unchanged), then NewCome, then lazy, then
    /// the per-work table. SetState is only called on a real change, because each call restarts the
    /// state machine and the path.
    /// </summary>
    public override void ProceedState(TimeData timeChanged, bool finalState = false)
    {
        if(_work == ApartmentData.WorkType.Explore)
        {
            if(_state != State.Explore)
            {
                SetState(State.Explore, finalState);
            }
            return;
        }

        if(GameManager.Instance.game.Apartment.IsWeddingTime())
        {
            if (_state != State.WeddingJoin)
            {
                SetState(State.WeddingJoin, finalState);
            }
            return;
        }

        if (_work == ApartmentData.WorkType.None)
        {
            if (_state != State.Rest)
            {
                SetState(State.Rest, finalState);
            }
            return;
        }

        if (GameManager.Instance.game.Apartment.IsStop)
            return;
        if (_state == State.KeepOut && _stateParam > 0)
            return;

        base.ProceedState(timeChanged, finalState);
        // The work table is not applied while the clerk is NewCome.
        if (_state == State.NewCome)
            return;

        if(IsLazy)
        {
            if(GameManager.Instance.game._time.IsNight)
            {
                if(_state != State.Rest)
                    SetState(State.Rest, finalState);
            }
            else
            {
                if(_state != State.Lazy)
                    SetState(State.Lazy, finalState);
            }
            return;
        }

        // Work is the default. Activity rests at night, roams while nothing is offered, and rests
        // while a chosen activity runs; otherwise it waits in Work for the player. Patrol works at
        // night and rests by day.
        State newState = State.Work;
        switch (_work)
        {
            case ApartmentData.WorkType.Activity:
                {
                    if (GameManager.Instance.game._time.IsNight)
                        newState = State.Rest;
                    else if (_workParam == 0)
                        newState = State.WorkAround;
                    else if (IsActivityDoing)
                        newState = State.Rest;
                    break;
                }

            case ApartmentData.WorkType.None:
            case ApartmentData.WorkType.Solicit:
            case ApartmentData.WorkType.Maintain:
                if (GameManager.Instance.game._time.IsNight)
                    newState = State.Rest;
                break;

            case ApartmentData.WorkType.Patrol:
                if (!GameManager.Instance.game._time.IsNight)
                    newState = State.Rest;
                break;

            case ApartmentData.WorkType.Reform:
                {
                    if (GameManager.Instance.game._time.IsNight)
                        newState = State.Rest;
                    else if (_workParam == 0)
                        newState = State.WorkAround;
                    break;
                }
        }

        if(newState != state)
        {
            SetState(newState, finalState);
        }
    }

    public bool IsLazy
    {
        get
        {
            return false;
        }
    }

    public int WorkTimer
    {
        get
        {
            return _workTimer;
        }
    }

    public int WorkParam
    {
        get
        {
            return _workParam;
        }
    }

    /// <summary>
    /// Choosing the same work again returns early, so the running timer is not restarted.
    /// </summary>
    public void SetWork(ApartmentData.WorkType work)
    {
        if (_work == work)
            return;
        _work = work;
        InitWork();
    }

    protected void ResetWork()
    {
    }

    /// <summary>
    /// Work types with no case here keep their timer and parameters; every type ends with the state
    /// set to Free.
    /// </summary>
    public void InitWork()
    {
        switch(_work)
        {
            case ApartmentData.WorkType.None:  
                break;
            case ApartmentData.WorkType.Activity:
                _workParam = 0;
                // Activity waits out the preparation time. DoWork then finds _workParam at 0 and
                // offers candidates.
                _workTimer = StaticData.ACTIVITY_PREPARE_TIME;
                break;
            case ApartmentData.WorkType.Reform:
                _workParam = 0;
                _reformModule = 0;
                if(GameManager.Instance.game.Apartment.InEarlyPhase)
                {
                    _workTimer = 60; 
                }
                else
                {
                    // MoudleItemLevel must be a valid index into REFORM_PREPARE_TIME.
                    _workTimer = StaticData.REFORM_PREPARE_TIME[GameManager.Instance.game.Apartment.MoudleItemLevel()];
                }
                break;
            case ApartmentData.WorkType.Solicit:
                if(GameManager.Instance.game.Apartment.HaveEmptyRoom())
                    _workTimer = (int)(StaticData.GetSolicitCostTime() * SolicitAbility);
                else
                    _workTimer = 60;
                break;
        }

        state = State.Free;
    }

    /// <summary>
    /// ProceedWork calls this whenever _workTimer reaches 0. num goes up once per handled event: an
    /// activity offer or retry, a reform pick or retry, or a lodger who moved in.
    /// </summary>
    protected void DoWork(TimeData time, ref int num)
    {
        switch (_work)
        {
            case ApartmentData.WorkType.Activity:
                {
                    if (_workParam > 0)
                    {
                        ApartmentNoticeData.NoticeType noticeType = ApartmentNoticeData.NoticeType.Activity;
                        // Each outcome weight is the config weight plus the dress bonus; a missing
                        // entry adds nothing. The roll lies between 0 and the total.
                        float[] resultWeight = new float[3];
                        float[] serverResultWeight = LuaManager.Instance._cfgCommonMisc.ACTIVITY_RESULT_WEIGHT;
                        float[] clerkResultBonus = ActivityResultBonus;
                        for(int i = 0; i < 3; i++)
                        {
                            if(i < serverResultWeight.Length)
                                resultWeight[i] += serverResultWeight[i];
                            if (i < clerkResultBonus.Length)
                                resultWeight[i] += clerkResultBonus[i];
                        }
                        float resultRandom = GameManager.Instance.random.Random(0, Utility.FloatArraySum(resultWeight));
                        // Takes the first outcome whose cumulative weight reaches the roll.
                        // Example: weights [2,5,3] with a roll of 6.5 give running totals 2 and 7,
                        // so the normal Activity result is chosen.
                        for(int i = 0; i < 3; i++)
                        {
                            if(Utility.FloatArraySum(resultWeight, i+1) >= resultRandom)
                            {
                                switch(i)
                                {
                                    case 0:
                                        noticeType = ApartmentNoticeData.NoticeType.ActivityFail;
                                        break;
                                    case 1:
                                        noticeType = ApartmentNoticeData.NoticeType.Activity;
                                        break;
                                    case 2:
                                        noticeType = ApartmentNoticeData.NoticeType.ActivityGreat;
                                        break;
                                }
                                break;
                            }
                        }
                        LuaManager.CfgActivity cfgActivity = LuaManager.Instance.GetCfgActivity(_workParam);
                        if (cfgActivity != null)
                        {
                            List<AgentLodgerData> allLodger = new List<AgentLodgerData>(GameManager.Instance.game.Apartment.GetAllLodgers().Values);
                            // Each unordered pair is visited once (j > i). A pair only changes
                            // when lodger i continues friendships and its relation to j is below
                            // FRIEND_RELATION, and the same delta is applied in both directions.
                            for (int i = 0; i < allLodger.Count; i++)
                            {
                                for (int j = i + 1; j < allLodger.Count; j++)
                                {
                                    if (allLodger[i].IsFriendContinue() && allLodger[i].GetRelation(allLodger[j].templateID) < StaticData.FRIEND_RELATION)
                                    {
                                        int deltaV = LuaManager.Instance.GetLodgerActivityRelation(cfgActivity, allLodger[i].templateID, allLodger[j].templateID);
                                        if (noticeType == ApartmentNoticeData.NoticeType.ActivityGreat)
                                        {
                                            deltaV++;
                                        }
                                        else if (noticeType == ApartmentNoticeData.NoticeType.ActivityFail)
                                        {
                                            if (deltaV > 0)
                                                deltaV = -1;
                                            else
                                                deltaV--;
                                        }
                                        allLodger[i].ChangeRelation(allLodger[j].templateID, deltaV);
                                        allLodger[j].ChangeRelation(allLodger[i].templateID, deltaV);
                                    }
                                }
                            }
                        }
                        GameManager.Instance.game.Apartment.AddNotice(noticeType, _workParam);
                        // Restarts preparation and clears the choice for the next activity.
                        InitWork();
                    }
                    else
                    {
                        List<LuaManager.CfgActivity> avaliableActivity = LuaManager.Instance.GetAvaliableActivityByCleck(templateID);
                        // Loops backwards so that RemoveAt does not skip the next candidate. An
                        // activity is dropped when any required item is missing from the
                        // apartment.
                        for (int i = avaliableActivity.Count - 1; i >= 0; i--)
                        {
                            if (avaliableActivity[i].require != null)
                            {
                                foreach (int require in avaliableActivity[i].require)
                                {
                                    if (!GameManager.Instance.game.Apartment.HaveItem(require))
                                    {
                                        avaliableActivity.RemoveAt(i);
                                        break;
                                    }
                                }
                            }
                        }
                        if (avaliableActivity.Count > 0)
                        {
                            // Draws one activity, removes it, and draws a second if any remain.
                            // Example: ids 12 and 7 pack to 7012. _workTimer stays 0, so the
                            // WorkActivity hint appears until the player chooses.
                            int randomValue = GameManager.Instance.random.Random(0, avaliableActivity.Count);
                            _workParam = avaliableActivity[randomValue].ID;
                            avaliableActivity.RemoveAt(randomValue);
                            if(avaliableActivity.Count > 0)
                            {
                                _workParam += avaliableActivity[GameManager.Instance.random.Random(0, avaliableActivity.Count)].ID * 1000;
                            }
                            state = State.Free;
                        }
                        else
                        {
                            // No activity is available, so the clerk tries again after 600
                            // seconds.
                            _workTimer = 10 * 60;
                        }

                        num++;
                    }
                    break;
                }

            case ApartmentData.WorkType.Reform:
                {
                    // _workTimer stays 0 after an item is picked. ProceedWork then skips Reform
                    // until ForceResetAction or InitWork restarts it, and the WorkReform hint asks
                    // for a module.
                    List<int> items = LuaManager.Instance.GetClerkAvaliableItem(templateID);
                    if (items.Count > 0)
                    {
                        int randomValue = GameManager.Instance.random.Random(0, items.Count);
                        _workParam = items[randomValue];
                    }
                    else
                    {
                        _workTimer = 5 * 60;
                    }

                    num++;
                    break;
                }

            case ApartmentData.WorkType.Solicit:
                {
                    // Zero means no lodger fits.
                    int nextLodgerID = GetNextLodger();
                    if(nextLodgerID > 0)
                    {
                        LuaManager.CfgLodger cfgLodger = LuaManager.Instance.GetCfgLodger(nextLodgerID);

                        float init_satisficacation = 0;
                        if (GameManager.Instance.game.Apartment.LodgerRecordExits(nextLodgerID))
                        {
                            init_satisficacation = GameManager.Instance.game.Apartment.LodgerRecordGet(nextLodgerID).
                                                               _satisfaction;
                        }
                        else
                        {
                            init_satisficacation = GameManager.Instance.random.Random(
                                                    StaticData.LODGER_INIT_SATISFICATION[0],
                                                    StaticData.LODGER_INIT_SATISFICATION[1]);
                        }
                        // Recorded satisfaction below the configured minimum is also raised to
                        // that minimum.
                        if(init_satisficacation < StaticData.LODGER_INIT_SATISFICATION[0])
                        {
                            init_satisficacation = StaticData.LODGER_INIT_SATISFICATION[0];
                        }

                        GameManager.Instance.game.Apartment.LodgerIn(nextLodgerID);
                        GameManager.Instance.game.Apartment.LodgerGet(nextLodgerID).SetSatisfaction(init_satisficacation);
                        num++;
                    }

                    // Solicit always restarts its timer, whether or not a lodger moved in.
                    InitWork();
                    break;
                }
        }
    }

    /// <summary>
    /// Only Activity, Reform and Solicit advance here, using the seconds in workDayTime. Each
    /// expiry is dated back by the seconds still left. Example: 100 seconds with a timer of 40 runs
    /// DoWork at now minus 60, then spends the 60 against the new timer.
    /// </summary>
    public void ProceedWork(TimeData timeChanged, TimeData workDayTime, TimeData workNightTime)
    {
        if (GameManager.Instance.game.Apartment.IsStop)
            return;
        if (_state == State.KeepOut && _stateParam > 0)
            return;
        if (_work == ApartmentData.WorkType.None || 
            _work == ApartmentData.WorkType.Explore ||
            _work == ApartmentData.WorkType.Patrol ||
            _work == ApartmentData.WorkType.Maintain)
            return;
        if (IsLazy)
            return;

        if (_work == ApartmentData.WorkType.Reform && _workTimer == 0)
            return;

        int seconds = workDayTime.Second;

        int num = 0;

        while (seconds > 0)
        {
            if (_work == ApartmentData.WorkType.Activity)
            {
                // An Activity waiting for the player returns; a Reform waiting for a module breaks
                // out of the loop.
                if (_workTimer == 0)
                    return;
            }
            else if(_work == ApartmentData.WorkType.Reform)
            {
                if(_workTimer == 0)
                    break;
            }

            if (seconds >= _workTimer)
            {
                seconds -= _workTimer;
                _workTimer = 0;
                TimeData eventTime = new TimeData(GameManager.Instance.game._time);
                eventTime.AddSecond(-seconds);
                DoWork(eventTime, ref num);
            }
            else
            {
                _workTimer -= seconds;
                return;
            }
        }
    }

    public void SetDecorationWork(int module)
    {

    }

    public void AddSalaryCounterDay(int days)
    {
        _salaryDateCounter += days;
    }

    public void PaySalary()
    {
    }

    /// <summary>
    /// Read from ClerkConfig on every access.
    /// </summary>
    public int Salary
    {
        get
        {
            return ClerkConfig.Salary;
        }
    }

    /// <summary>
    /// During a wedding or while resting no hint is shown. Otherwise a hint appears only when a
    /// choice is pending: activity ids offered with the timer at 0, or a reform item without a
    /// module.
    /// </summary>
    public override HintType IsHint()
    {
        if(GameManager.Instance.game.Apartment.IsWeddingTime() || _state == State.Rest)
        {
            return HintType.None;
        }

        if(IsLazy)
        {
            return HintType.Salary;
        }

        if (_work == ApartmentData.WorkType.Activity && _workParam > 0 && _workTimer == 0)
        {
            return HintType.WorkActivity;
        }
        if (_work == ApartmentData.WorkType.Reform && _workParam > 0 && _reformModule == 0)
        {
            return HintType.WorkReform;
        }

        return HintType.None;
    }

    /// <summary>
    /// Returns false only when the salary cannot be paid. The Activity and Reform dialogs open
    /// based on the work type, not on the hint.
    /// </summary>
    public override bool DoHint()
    {
        base.DoHint();

        HintType hint = IsHint();
        
        if (hint == HintType.Salary)
        {
            if(GameManager.Instance.game.Money >= Salary)
            {
                PaySalary();
                _state = State.Free;
            }
            else
            {
                return false;
            }
        }
        else if (_work == ApartmentData.WorkType.Activity)
        {
            // Timer 1 makes the next ProceedWork resolve the chosen activity after one second. The
            // effect panel then gets this clerk and every lodger key.
            UnityAction<int> selectAction = delegate (int id)
            {
                _workParam = id;
                _workTimer = 1;
                _state = State.Free;

                List<int> lodgers = new List<int>();
                foreach(var item in GameManager.Instance.game.Apartment.GetAllLodgers())
                {
                    lodgers.Add(item.Key);
                }
                UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.ActivityEffect, UIManager.CanvasType.CanvasMessage, new List<int> { _clerkID }, lodgers);
            };
            // Cancelling clears the offer and restarts preparation through InitWork.
            UnityAction cancelAction = delegate ()
            {
                InitWork();
                _state = State.Free;
            };
            UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Select, UIManager.CanvasType.CanvasTop, "Activity", _workParam, selectAction, cancelAction);
        }
        else if (_work == ApartmentData.WorkType.Reform)
        {
            // Decodes the packed selection. Example: 3045 gives item 45 and module 3.
            UnityAction<int> selectAction = delegate (int ids)
            {
                _workParam = ids % 1000;
                _reformModule = ids / 1000;
                _state = State.Free;
            };
            UnityAction cancelAction = delegate ()
            {
                InitWork();
                _state = State.Free;
            };
            UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Select, UIManager.CanvasType.CanvasTop, "Item", _workParam, selectAction, cancelAction);
        }
        return true;
    }

    /// <summary>
    /// Also matches an empty slot when id is 0.
    /// </summary>
    public bool IsDress(int id)
    {
        return (_equipGlasses == id || _equipHat == id || _equipNeckTie == id);
    }

    /// <summary>
    /// Returns hat, neck tie, glasses in that order, empty slots (0) included; the ability
    /// properties skip the zeros.
    /// </summary>
    public List<int> GetDresses()
    {
        return new List<int> { _equipHat, _equipNeckTie, _equipGlasses };
    }

    /// <summary>
    /// The thousands digit picks the slot: 1 for glasses, 2 for hat, 3 for neck tie; other ids do
    /// nothing. Any item already in the slot goes back to the bag before the new one is taken out.
    /// Example: 2005 goes on the hat slot.
    /// </summary>
    public void DressUp(int id)
    {
        if (id / 1000 == 1)
        {
            if (_equipGlasses != 0)
                DressDown(_equipGlasses);
            _equipGlasses = id;
            GameManager.Instance.game._bag.ChangeBagItem(BagItemData.Type.Dress, id, -1);
        }
        else if (id / 1000 == 2)
        {
            if (_equipHat != 0)
                DressDown(_equipHat);
            _equipHat = id;
            GameManager.Instance.game._bag.ChangeBagItem(BagItemData.Type.Dress, id, -1);
        }
        else if (id / 1000 == 3)
        {
            if (_equipNeckTie != 0)
                DressDown(_equipNeckTie);
            _equipNeckTie = id;
            GameManager.Instance.game._bag.ChangeBagItem(BagItemData.Type.Dress, id, -1);
        }
    }

    /// <summary>
    /// Clears the first slot holding this id and returns one of it to the bag; 0 is ignored.
    /// </summary>
    public void DressDown(int id)
    {
        if (id == 0)
            return;
        if (_equipGlasses == id)
        {
            _equipGlasses = 0;
            GameManager.Instance.game._bag.ChangeBagItem(BagItemData.Type.Dress, id, 1);
        }
        else if (_equipHat == id)
        {
            _equipHat = 0;
            GameManager.Instance.game._bag.ChangeBagItem(BagItemData.Type.Dress, id, 1);
        }
        else if (_equipNeckTie == id)
        {
            _equipNeckTie = 0;
            GameManager.Instance.game._bag.ChangeBagItem(BagItemData.Type.Dress, id, 1);
        }
    }

    /// <summary>
    /// Tries in order: no empty room gives 0; no records gives the first configured id; the first
    /// three configured ids without a record are returned without a room check. The rest are
    /// shuffled and the first unrecorded one whose room need fits is returned. Otherwise any
    /// configured lodger not living here whose room fits is picked at random; if none, 0.
    /// LIVEIN_LODGER needs at least three entries.
    /// </summary>
    protected int GetNextLodger()
    {
        if (!GameManager.Instance.game.Apartment.HaveEmptyRoom())
            return 0;

        Dictionary<int, AgentLodgerRecordData> recordLodgers = GameManager.Instance.game.Apartment._lodgerRecords;

        int[] requires = LuaManager.Instance._cfgCommonMisc.LIVEIN_LODGER;
        if (recordLodgers == null)
            return requires[0];
            
        for (int i=0;i<3;i++)
        {
            if (!recordLodgers.ContainsKey(requires[i]))
                return requires[i];
        }

        List <int> randomLodgers = new List<int>();
        for (int i = 3; i < requires.Length; i++)
            randomLodgers.Add(requires[i]);
        randomLodgers = Utility.GetRandomList(randomLodgers);
        for(int i = 0; i < randomLodgers.Count; i++)
        { 
            if (!recordLodgers.ContainsKey(randomLodgers[i]))
            {
                LuaManager.CfgLodger lodger = LuaManager.Instance.GetCfgLodger(randomLodgers[i]);
                if (lodger.room_require <= 0 || GameManager.Instance.game.Apartment.HaveSpecificEmptyRoom(lodger.room_require))
                {
                    return randomLodgers[i];
                }
            }
        }

        List<int> allUnexitLodger = new List<int>();
        foreach(LuaManager.CfgLodger lodger in LuaManager.Instance.GetAllCfgLodgers())
        {
            if(!GameManager.Instance.game.Apartment.LodgerExits(lodger.ID))
            {
                if(lodger.room_require <= 0 || GameManager.Instance.game.Apartment.HaveSpecificEmptyRoom(lodger.room_require))
                {
                    allUnexitLodger.Add(lodger.ID);
                }
            }
        }
        if (allUnexitLodger.Count > 0)
        {
            return allUnexitLodger[GameManager.Instance.random.Random(0, allUnexitLodger.Count)];
        }

        return 0;
    }
}
