/*
 * Holds the saved state of the apartment and advances it through time. Continue is the single
 * entry point for elapsed time. It runs one day step per elapsed day, one hour step per elapsed
 * hour, then one minute step. After that it updates clerks, lodgers, NPCs and the story, emotion,
 * wish and letter checks, and finally tallies the warning counters and the daily visits.
 * Serialized fields carry rooms, agents, records and finished-event lists. Fields marked
 * NonSerialized, such as the NPC list, are rebuilt by the constructor or by Load, so Load must run
 * after deserialization and before Continue. World events, warning events and letters all share
 * the single _activedWorldEvent slot.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ApartmentData
{
    public enum WorkType
    {
        None,
        Solicit,
        Activity,
        Reform,
        Patrol,
        Maintain,
        /// <summary>
        /// Explore stands apart from the sequential values at 100, so code that compares or stores
        /// work types must not assume the enum is contiguous.
        /// </summary>
        Explore = 100
    }

    // Basic Info
    public float _garbage;
    public List<ApartmentNoticeData> _notices;
    public List<ApartmentRoomData> _rooms;
    public List<int> _unlockedArea;
    public List<ApartmentModuleData> _unlockedModules;

    /// <summary>
    /// Remaining friend visits for the current day; ProceedWarningCondition spends it per elapsed
    /// day and refills it to VISIT_NUMBER_PER_DAY, and Load sets it to 10.
    /// </summary>
    public int _visitNumbers;
    /// <summary>
    /// Any value above 0 makes IsStop true, which suspends the hourly garbage cleaning.
    /// </summary>
    public int _stopWorkDays;
    public int _supplierID;

    /// <summary>
    /// Keyed by clerkID, which ClerkAdd assigns as one more than the largest existing clerkID.
    /// </summary>
    public Dictionary<int, AgentClerkData> _clerks;
    public Dictionary<int, AgentLodgerData> _lodgers;
    /// <summary>
    /// Records survive a lodger leaving, so relations, leave days and wish countdowns persist for
    /// lodgers no longer in _lodgers.
    /// </summary>
    public Dictionary<int, AgentLodgerRecordData> _lodgerRecords;
    public List<EventRecordData> _storyRecords;
    public List<EventRecordData> _worldRecords;

    /// <summary>
    /// Read through Record, which creates it on demand, so code outside the constructor should not
    /// touch this field directly.
    /// </summary>
    protected ApartmentRecordData _record;

    // Temp
    [NonSerialized] protected List<AgentNPCData> _npcs;
    [NonSerialized] protected bool _eventProceeding = false;
    [NonSerialized] protected int _thiefNum = 0;

    /// <summary>
    /// Used as a FIFO of activity ids: AddHoldedActivity appends and RemoveHoldedActivity drops the
    /// oldest entry.
    /// </summary>
    [NonSerialized] public List<int> _holdedActivity;

    public List<int> _finishedWorldEventList;
    /// <summary>
    /// Id of the event currently occupying the single world-event slot, or 0 when free; world
    /// events, warning events and letter events all set it, and each blocks the others until
    /// FinishWorldEvent or FinishLetterEvent clears it.
    /// </summary>
    public int _activedWorldEvent;
    /// <summary>
    /// Ids already activated by WorldEventProceed or WarningEventProceed; an id in this queue is
    /// skipped by both, even for repeatable events.
    /// </summary>
    [NonSerialized] public Queue<int> _activedWorldEventQueue;

    /// <summary>
    /// Positive values are a coffee story event id set by the story checks; negative values are
    /// minus a lodger templateID set by the emotion checks; 0 means none, and any nonzero value
    /// blocks new coffee and emotion events.
    /// </summary>
    public int _activedCoffeeStory;
    public List<int> _finishedStoryEventList;
    public List<int> _finishedWishEventList;
    public List<int> _finishedLetterEventList;

    /// <summary>
    /// Each entry packs two lodger ids as first * 10000 + second; GetWeddingState decodes them with
    /// / 10000 and % 10000.
    /// </summary>
    protected List<int> _weddingNumbers;

    /// <summary>
    /// Maps _garbage onto five bands with upper bounds 80, 200, 350 and 500; for example 150 gives
    /// level 1 and exactly 500 gives level 4.
    /// </summary>
    public int GarbageLevel
    {
        get
        {
            if (_garbage < 80f) return 0;
            if (_garbage < 200f) return 1;
            if (_garbage < 350f) return 2;
            if (_garbage < 500f) return 3;
            return 4;
        }
    }

    public bool IsStop
    {
        get { return _stopWorkDays > 0; }
    }

    public bool RoofUnlocked
    {
        // True once the room count reaches StaticData.ROOM_LIMIT; ProceedWarningCondition stops
        // counting full-house days from then on.
        get { return _rooms.Count >= StaticData.ROOM_LIMIT; }
    }

    public ApartmentRecordData Record
    {
        get
        {
            if (_record == null) _record = new ApartmentRecordData();
            return _record;
        }
    }

    public bool InEarlyPhase
    {
        // Fewer than five rooms counts as early phase, during which ThiefProceed does nothing.
        get { return _rooms.Count < 5; }
    }

    /// <summary>
    /// presetAreas is stored as given, not copied. _rooms must exist before BuildRoom runs because
    /// BuildRoom scans it for a duplicate index. The first room is level 1 at index 0, built free
    /// so no money is spent.
    /// </summary>
    public ApartmentData(List<int> presetAreas)
    {
        _record = new ApartmentRecordData();

        _rooms = new List<ApartmentRoomData>();
        BuildRoom(1, 0, true);

        _unlockedArea = presetAreas;
        _unlockedModules = new List<ApartmentModuleData>();
        _clerks = new Dictionary<int, AgentClerkData>();
        _lodgers = new Dictionary<int, AgentLodgerData>();
        _lodgerRecords = new Dictionary<int, AgentLodgerRecordData>();
        _storyRecords = new List<EventRecordData>();
        _worldRecords = new List<EventRecordData>();
        _notices = new List<ApartmentNoticeData>();

        _finishedWorldEventList = new List<int>();
        _finishedStoryEventList = new List<int>();
        _finishedWishEventList = new List<int>();
        _finishedLetterEventList = new List<int>();
        _activedWorldEventQueue = new Queue<int>();

        _weddingNumbers = new List<int>();
        _npcs = new List<AgentNPCData>();
    }

    /// <summary>
    /// Rebuilds transient state after a save is deserialized. Every clerk and lodger gets InitTemp
    /// and ForceReset. A lodger record is added for any lodger that lacks one. The NPC list is
    /// recreated, and the coffee story state is re-applied to the lodgers involved.
    /// </summary>
    public void Load()
    {
        // Resets the visit allowance on every load rather than keeping the saved count.
        _visitNumbers = 10;
        foreach (var data in _clerks)
        {
            data.Value.InitTemp();
            data.Value.ForceReset();
        }

        foreach (var lodger in _lodgers)
        {
            lodger.Value.InitTemp();
            lodger.Value.ForceReset();

            if (!LodgerRecordExits(lodger.Key))
            {
                _lodgerRecords[lodger.Key] = new AgentLodgerRecordData(lodger.Value);
            }
        }

        _npcs = new List<AgentNPCData>();
        // _npcs is not serialized, so the NPC of a world event that was active when saving is
        // created again from the event config and put straight into the WorldEvent state.
        if (_activedWorldEvent > 0)
        {
            AgentNPCData n = new AgentNPCData(
                SingletonMonoBehaviour<LuaManager>.Instance.GetCfgWorldEvent(_activedWorldEvent).npc,
                _activedWorldEvent);
            _npcs.Add(n);
            n.SetState(AgentData.State.WorldEvent, true);
        }

        // Serialized lists may come back null after deserialization, so these are recreated to
        // keep later Count and Add calls valid.
        if (_notices == null) _notices = new List<ApartmentNoticeData>();
        if (_weddingNumbers == null) _weddingNumbers = new List<int>();

        // A positive id re-applies the Coffee state to the story's actor and, when set, its
        // joiner. A negative id comes from an emotion event, and is cleared here instead of
        // restored.
        if (_activedCoffeeStory > 0)
        {
            LuaManager.CfgStoryEvent e = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgStoryEvent(_activedCoffeeStory);
            LodgerGet(e.actor).SetState(AgentData.State.Coffee, true);
            if (e.joiner > 0) LodgerGet(e.joiner).SetState(AgentData.State.Coffee, true);
        }
        else if (_activedCoffeeStory < 0)
        {
            _activedCoffeeStory = 0;
        }
    }

    public void LoadData()
    {
    }

    /// <summary>
    /// timeChanged is the elapsed span, split into days, hours and minutes that are each stepped in
    /// that order. ticks drives agent actions. When finalState is true, the once-only settlement
    /// work runs: module payouts, reform completion, ProceedFinal, rent, and the offline story and
    /// emotion checks. When it is false, random lodger visits and the live checks run.
    /// </summary>
    public void Continue(TimeData timeChanged, TimeData workDayTime, TimeData workNightTime, int ticks,bool finalState)
    {
        if (timeChanged.Day > 0)
        {
            // Runs the daily schedule once per elapsed day, so a catch-up of 3 days applies three
            // rounds of room wear, wish countdowns and salary days.
            for (int i = 0; i < timeChanged.Day; ++i) ProceedDaySchedule();

            int today = SingletonMonoBehaviour<GameManager>.Instance.game._time.Day;

            // Trims clean and thief event days older than 7 days relative to today, iterating
            // backwards so RemoveAt does not skip entries; a day recorded on day 10 is dropped
            // once today is 18.
            for (int  i = Record._periodCleanEvent.Count-1; i >=0  ; --i)
            {
                if (today - Record._periodCleanEvent[i] > 7) Record._periodCleanEvent.RemoveAt(i);
            }
            for (int i = Record._periodThiefEvent.Count - 1; i >= 0; --i)
            {
                if (today - Record._periodThiefEvent[i] > 7) Record._periodThiefEvent.RemoveAt(i);
            }
        }
        if (timeChanged.Hour > 0)
        {
            for (int i = 0; i < timeChanged.Hour; ++i) ProceedHourSchedule();
        }
        if (timeChanged.Minute > 0)
        {
            // All elapsed minutes are passed in one call rather than looped, so the minute step
            // must scale by its argument.
            ProceedMinuteSchedule(timeChanged.Minute);
            if (!finalState) ProceedLodgerVisit();
        }

        // On a final step that crossed at least one day, each PurchaseAdd module with a positive
        // param pays cfgItem.param * module.param as income, then its param is zeroed so the same
        // amount is never paid twice.
        if (finalState && timeChanged.Day > 0)
        {
            foreach (var module in _unlockedModules)
            {
                if (module.param > 0)
                {
                    LuaManager.CfgModuleItem cfgItem = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgModuleItem(module.itemID);
                    if (cfgItem != null && cfgItem.effect == EnumItemEffect.PurchaseAdd)
                    {
                        SingletonMonoBehaviour<GameManager>.Instance.game.Income(cfgItem.param * module.param);
                        module.param = 0;
                    }
                }
            }
        }

        bool finishWedding = false;
        if (_weddingNumbers.Count > 0)
        {
            int todaySeconds = SingletonMonoBehaviour<GameManager>.Instance.game._time.TodaySeconds;

            // Fires only on the step whose span crosses 7500 today-seconds: with a change of 200
            // seconds, a time of 7600 passes both tests because 7600 - 200 = 7400, while the next
            // step from 7600 fails the second test, so the wedding ends once.
            if (todaySeconds > 7500 && todaySeconds - timeChanged.Second <= 7500)
            {
                _weddingNumbers.Clear();

                SingletonMonoBehaviour<UIManager>.Instance.ShowBlackEffect();
                SingletonMonoBehaviour<UIManager>.Instance.ShowHint("婚礼圆满完成!");
                // Clearing the coffee slot and setting finishWedding lets every lodger be reset
                // below in the same Continue call.
                _activedCoffeeStory = 0;

                finishWedding = true;

                if (SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.CurrentAreaType == EnumArea.Wedding)
                {
                    SingletonMonoBehaviour<GameRenderManager>.Instance.ShowArea(EnumArea.Hall);
                }
            }
        }

        // Update Agents
        if (SingletonMonoBehaviour<GameManager>.Instance._clerkProceed)
        {
            foreach (var clerk in _clerks)
            {
                // A Reform job that has a module set is applied on the final step: the item change
                // goes through the game, and the clerk's work is reinitialised before its normal
                // per-step processing continues.
                if (finalState && clerk.Value._work == WorkType.Reform && clerk.Value._reformModule > 0)
                {
                    SingletonMonoBehaviour<GameManager>.Instance.game.ApartmentChangeItem(clerk.Value._reformModule, clerk.Value._workParam);
                    clerk.Value.InitWork();
                    clerk.Value.SetState(AgentData.State.Work, true);

                    // this moudule effect active immediately since it' s already complete
                }
                // Each clerk is advanced in the same order every step: general time, work, state,
                // then actions driven by ticks.
                clerk.Value.Proceed(timeChanged);
                clerk.Value.ProceedWork(timeChanged, workDayTime, workNightTime);
                clerk.Value.ProceedState(timeChanged, finalState);
                clerk.Value.ProceedAction(ticks);
            }
        }

        if (SingletonMonoBehaviour<GameManager>.Instance._lodgerProceed)
        {
            foreach (var lodger in _lodgers)
            {
                if (finalState) lodger.Value.ProceedFinal();

                // After a wedding ends, every lodger is forced out of its state and story so none
                // stays stuck in wedding behaviour.
                if (finishWedding)
                {
                    lodger.Value.ForceSetState(AgentData.State.None);
                    lodger.Value._lodgerState = AgentLodgerData.LodgerState.Normal;
                    lodger.Value._lodgerStory = 0;
                }

                lodger.Value.Proceed(timeChanged);
                lodger.Value.ProceedState(timeChanged, finalState);
                lodger.Value.ProceedAction(ticks);

                if (finalState)
                {
                    GetLodgerRent(lodger.Value);
                }
            }
        }

        // Iterates backwards so an action that removes an NPC from the list does not skip the next
        // one; final steps pass 0 instead of 1.
        for (int i = _npcs.Count - 1; i >= 0; --i)
        {
            _npcs[i].ProceedAction(finalState ? 0 : 1);
        }

        if (SingletonMonoBehaviour<GameManager>.Instance._storyEventProceed)
        {
            // Final steps use the offline variants, which use offline_conditions and place lodgers
            // directly instead of letting them walk there.
            if (!finalState) StoryEventProceed();
            else StoryEventProceedOffline();

            if (!finalState) EmotionEventProceed();
            else EmotionEventProceedOffline();

            WishEventProceed();
            LetterProceed();
        }

        if (timeChanged.Day > 0)
        {
            // Runs last so the full-room counters and the daily visits see rooms and relations
            // after this step's agent updates.
            ProceedWarningCondition(timeChanged.Day);
        }
    }

    /// <summary>
    /// Daily bookkeeping: occupied rooms are worn and their MainTainDays grows. Absent lodgers'
    /// records count leave days, and wish countdowns tick. Clerks accrue a salary day. Lodgers in
    /// rooms left unmaintained for more than 2 days lose 2 satisfaction. Pairs inside the relation
    /// band grow closer.
    /// </summary>
    protected void ProceedDaySchedule()
    {
        DebugManager.Log("Proceed Day Schedule...");

        int maxRoomCost = StaticData.GetRoomMaintainCost();

        foreach (var room in _rooms)
        {
            if (!room.IsEmpty)
            {
                room.UseOneDay();
                room.MainTainDays++;
            }
        }

        // Goes through all records, including those of lodgers who have left, so leave days and
        // wish countdowns keep running while the lodger is away.
        foreach (var record in GetAllLodgerRecord())
        {
            if (!LodgerExits(record.Value._lodgerID))
            {
                record.Value._leaveDay++;
            }

            if (record.Value._wishDays > 0)
            {
                record.Value._wishDays--;
                // When the countdown reaches exactly 0 the lodger, if still present, returns
                // through BackFromWish; a record starting at 1 returns on the next day.
                if (record.Value._wishDays == 0)
                {
                    if (LodgerExits(record.Key))
                    {
                        LodgerGet(record.Key).BackFromWish();
                    }
                }
            }
        }

        foreach (var clerk in _clerks)
        {
            clerk.Value.AddSalaryCounterDay(1);
        }

        foreach (var lodger in _lodgers)
        {
            int dirtyDays = GetLodgerRoom(lodger.Key).MainTainDays;
            if (dirtyDays > 2)
            {
                lodger.Value.SetSatisfaction(lodger.Value.Satisfaction - 2);
            }
        }

        // Copies the values so each unordered pair is visited once with j > i. A pair whose
        // relation lies strictly between FRIEND+CLOSE and FRIEND+CLOSE+PROPOSE gains 1 in both
        // directions each day.
        List<AgentLodgerData> lodgers = new List<AgentLodgerData>(_lodgers.Values);
        for (int i = 0; i < lodgers.Count; ++i)
        {
            for (int j = i + 1; j < lodgers.Count; ++j)
            {
                byte r = lodgers[i].GetRelation(lodgers[j].templateID);
                if (r > StaticData.FRIEND_RELATION + StaticData.CLOSE_RELATION
                    && r < StaticData.FRIEND_RELATION + StaticData.CLOSE_RELATION + StaticData.PROPOSE_RELATION)
                {
                    lodgers[i].ChangeRelation(lodgers[j].templateID, 1);
                    lodgers[j].ChangeRelation(lodgers[i].templateID, 1);
                }

            }
        }

    }

    /// <summary>
    /// Called with the number of elapsed days. While the roof is locked it counts consecutive days
    /// with every room occupied, and resets on any empty room. It also counts days when one room
    /// level has exactly the listed number of occupied rooms out of more rooms. It then settles
    /// friend visits day by day.
    /// </summary>
    protected void ProceedWarningCondition(int days)
    {
        if (!RoofUnlocked)
        {
            bool allRoomFull = true;
            foreach (var room in _rooms)
            {
                if (room.IsEmpty)
                {
                    allRoomFull = false;
                    break;
                }
            }

            if (allRoomFull) Record._emptyRoomRequiredDays += days;
            else Record._emptyRoomRequiredDays = 0;
        }
        else
        {
            Record._emptyRoomRequiredDays = 0;
        }

        int[] nums = new int[3];
        int[] fulls = new int[3];
        foreach (var room in _rooms)
        {
            // Room levels are expected to be 1 to 3, since each level indexes these three-slot
            // arrays at Level - 1.
            nums[room.Level - 1]++;
            if (!room.IsEmpty) fulls[room.Level - 1]++;
        }

        // For example 12 level-1 rooms with 11 occupied adds the days. The levels are tested in
        // order, and the counter resets only when none of the three cases holds.
        if (nums[0] > 11 && fulls[0] == 11)
        {
            Record._specificRoomRequiredDays += days;
        }
        else if (nums[1] > 7 && fulls[1] == 7)
        {
            Record._specificRoomRequiredDays += days;
        }
        else if (nums[2] > 2 && fulls[2] == 2)
        {
            Record._specificRoomRequiredDays += days;
        }
        else
        {
            Record._specificRoomRequiredDays = 0;
        }

        // Each elapsed day settles visits from the leftover allowance and then refills it, so
        // several days in one step each get a fresh allowance after the first.
        for (int j = 0; j < days; ++j)
        {
            if (_visitNumbers > 0)
            {
                List<int> lodgers = new List<int>();
                foreach (var lodger1 in _lodgers)
                {
                    if (lodger1.Value.IsStateLocked) continue;
                    foreach (var lodger2 in _lodgers)
                    {
                        if (lodger2.Key == lodger1.Key) continue;
                        if (lodger2.Value.IsStateLocked) continue;
                        if (lodger1.Value.GetRelation(lodger2.Key) >= StaticData.FRIEND_RELATION)
                        {
                            // Encodes an ordered pair as first * 1000 + second, e.g. lodgers 3 and
                            // 12 give 3012; both directions of a friendship are added, and
                            // decoding relies on ids below 1000.
                            lodgers.Add(lodger1.Key * 1000 + lodger2.Key);
                        }
                    }
                }

                while (_visitNumbers > 0 && lodgers.Count > 0)
                {
                    int i = Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, lodgers.Count);
                    // _visitParam carries the partner id into SettleVisit and is reset to 0 right
                    // after. The pair is removed so it cannot be drawn twice, and the loop stops
                    // when the allowance or the pairs run out.
                    AgentLodgerData lodger = LodgerGet(lodgers[i] / 1000);
                    lodger._visitParam = lodgers[i] % 1000;
                    SettleVisit(lodger);
                    lodger._visitParam = 0;

                    lodgers.RemoveAt(i);

                    _visitNumbers--;
                }
            }

            _visitNumbers = StaticData.VISIT_NUMBER_PER_DAY;
        }
    }

    /// <summary>
    /// Hourly events: thief checks only at night, ad checks only when the hour is 1, and a clean
    /// check every hour. Garbage is produced and, unless work is stopped, cleaned. World events are
    /// checked if enabled, and the apartment view is refreshed.
    /// </summary>
    protected void ProceedHourSchedule()
    {
        if (SingletonMonoBehaviour<GameManager>.Instance.game._time.IsNight) ThiefProceed();
        if (SingletonMonoBehaviour<GameManager>.Instance.game._time.Hour == 1) AdsProceed();
        CleanProceed();

        // Output comes before cleaning, so the Maintain clerk removes this hour's garbage as well.
        GarbageOutPut();
        if (!IsStop) GarbageClean();

        if (SingletonMonoBehaviour<GameManager>.Instance._worldEventProceed)
        {
            WorldEventProceed();
        }

        SingletonMonoBehaviour<GameRenderManager>.Instance.ResetApartment();
    }

    /// <summary>
    /// MoneyAdd modules have their param counted down by the elapsed minutes; the count may go
    /// below zero. Warning events are then checked once per minute step.
    /// </summary>
    protected void ProceedMinuteSchedule(int minute)
    {
        foreach (var module in _unlockedModules)
        {
            if (module.itemID > 0)
            {
                LuaManager.CfgModuleItem cfgItem = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgModuleItem(module.itemID);
                if (cfgItem == null) continue;

                if (cfgItem.effect == EnumItemEffect.MoneyAdd)
                {
                    module.param -= minute;
                }
            }
        }

        WarningEventProceed();
    }

    /// <summary>
    /// While visits remain, each live minute step has a 10% chance to start one visit between a
    /// random ordered pair of unlocked friends. Both lodgers get SetVisit with the target's
    /// templateID. The allowance itself is spent only later, in SettleVisit.
    /// </summary>
    protected void ProceedLodgerVisit()
    {
        if (_visitNumbers > 0)
        {
            if (Utility.RandomValid(SingletonMonoBehaviour<GameManager>.Instance.random,
                0f, 1f, 0.1f))
            {
                List<int> lodgers = new List<int>();
                foreach (var lodger1 in _lodgers)
                {
                    if (lodger1.Value.IsStateLocked) continue;
                    foreach (var lodger2 in _lodgers)
                    {
                        if (lodger2.Key == lodger1.Key) continue;
                        if (lodger2.Value.IsStateLocked) continue;
                        if (lodger1.Value.GetRelation(lodger2.Key) >= StaticData.FRIEND_RELATION)
                        {
                            lodgers.Add(lodger1.Key * 1000 + lodger2.Key);
                        }
                    }
                }

                if (lodgers.Count > 0)
                {
                    int i = lodgers[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, lodgers.Count)];
                    // Decodes the pair built as first * 1000 + second: the remainder is the
                    // visited lodger and the quotient the visitor, e.g. 3012 gives target 12 and
                    // source 3.
                    AgentLodgerData target = LodgerGet(i % 1000);
                    AgentLodgerData source = LodgerGet(i / 1000);
                    target.SetVisit(target.templateID);
                    source.SetVisit(target.templateID);
                }
            }
        }
    }

    /// <summary>
    /// id is the clerk template; the new clerkID is one more than the largest existing one, so the
    /// first clerk gets 1 and ids are never 0. That lets GetCurrentWorker use 0 to mean no clerk.
    /// </summary>
    public AgentClerkData ClerkAdd(int id)
    {
        int clerkID = 0;
        foreach (var clerk in _clerks)
        {
            if (clerk.Value.clerkID > clerkID) clerkID = clerk.Value.clerkID;
        }

        AgentClerkData data = new AgentClerkData(id, clerkID + 1);
        _clerks[data.clerkID] = data;
        data.SetState(AgentData.State.NewCome, false);
        return data;
    }

    public void ClerkRemove(int id)
    {
        _clerks.Remove(id);
    }

    /// <summary>
    /// Scans values for clerkID rather than looking up the key; null when absent.
    /// </summary>
    public AgentClerkData ClerkGet(int id)
    {
        foreach (var clerk in _clerks)
        {
            if (clerk.Value.clerkID == id) return clerk.Value;
        }

        return null;
    }

    public Dictionary<int, AgentClerkData> GetAllClerks()
    {
        return _clerks;
    }

    /// <summary>
    /// Keeps at most one clerk per work type. Any clerk already on the requested work is moved to
    /// None before the given clerk takes it. Returns false when the clerk is missing or already has
    /// that work.
    /// </summary>
    public bool SetClerkWork(int clerk, WorkType work)
    {
        AgentClerkData data = ClerkGet(clerk);
        if (data != null)
        {
            if (data._work == work) return false;

            foreach (var c in _clerks)
            {
                if (c.Value._work == work) c.Value.SetWork(WorkType.None);
            }

            data.SetWork(work);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Replaces any existing lodger with the same id but keeps its record, creating a record only
    /// for a first-time lodger.
    /// </summary>
    public AgentLodgerData LodgerAdd(int id)
    {
        AgentLodgerData data = new AgentLodgerData(id);
        _lodgers[id] = data;

        if (!LodgerRecordExits(id))
        {
            _lodgerRecords[id] = new AgentLodgerRecordData(data);
        }

        return data;
    }

    public void LodgerRemove(int id)
    {
        _lodgers[id] = null;
        _lodgers.Remove(id);
    }

    public AgentLodgerData LodgerGet(int id)
    {
        AgentLodgerData data = null;
        _lodgers.TryGetValue(id, out data);

        return data;
    }

    /// <summary>
    /// Returns 0 when no lodger config exists. Otherwise returns 0.5 plus the clerk's ab_solicit
    /// divided by 10.
    /// </summary>
    public float LodgerInChance(int lodger, AgentClerkData clerk)
    {
        if (SingletonMonoBehaviour<LuaManager>.Instance.GetCfgLodger(lodger) == null) return 0f;
        return 0.5f + clerk.ClerkConfig.ab_solicit / 10;
    }

    public Dictionary<int, AgentLodgerData> GetAllLodgers()
    {
        return _lodgers;
    }

    public bool LodgerRecordExits(int id)
    {
        if (_lodgerRecords == null) _lodgerRecords = new Dictionary<int, AgentLodgerRecordData>();
        return _lodgerRecords.ContainsKey(id);
    }

    /// <summary>
    /// Returns null for an unknown id unless forceCreate is set and id is positive, in which case a
    /// fresh record is stored and returned.
    /// </summary>
    public AgentLodgerRecordData LodgerRecordGet(int id, bool forceCreate = false)
    {
        if (_lodgerRecords == null) _lodgerRecords = new Dictionary<int, AgentLodgerRecordData>();

        AgentLodgerRecordData data = null;
        _lodgerRecords.TryGetValue(id, out data);

        if(forceCreate && data == null && id > 0)
        {
            data = new AgentLodgerRecordData(id);
            _lodgerRecords[id] = data;
        }

        return data;
    }

    public Dictionary<int, AgentLodgerRecordData> GetAllLodgerRecord()
    {
        if (_lodgerRecords == null) _lodgerRecords = new Dictionary<int, AgentLodgerRecordData>();
        return _lodgerRecords;
    }

    public AgentNPCData NPCGet(int id)
    {
        foreach (var npc in _npcs)
        {
            if (npc.templateID == id) return npc;
        }

        return null;
    }

    public List<AgentNPCData> GetAllNPC()
    {
        return _npcs;
    }

    /// <summary>
    /// isLetter is passed through to the NPC; LetterProceed uses it for letter NPCs, while world
    /// and warning events use the default.
    /// </summary>
    public AgentNPCData AddNPCAgent(int id, int worldEvent , bool isLetter = false)
    {
        AgentNPCData npc = new AgentNPCData(id, worldEvent, isLetter);
        _npcs.Add(npc);
        return npc;
    }

    /// <summary>
    /// Clears the whole NPC list whatever id is passed.
    /// </summary>
    public void RemoveNPCAgent(int id)
    {
        _npcs.Clear();
    }

    public void UnlockArea(int areaID)
    {
        if (!_unlockedArea.Contains(areaID))
        {
            _unlockedArea.Add(areaID);
        }
    }

    /// <summary>
    /// Finds the module by id or creates and stores a new one, then sets the item and resets param
    /// to 10 regardless of the item's effect. Only positive item ids are recorded as placed.
    /// </summary>
    public void ChangeModuleItem(int moduleID, int itemID)
    {
        ApartmentModuleData module = _unlockedModules.Find(n => { return n.moduleID == moduleID; });
        if (module == null)
        {
            module = new ApartmentModuleData() { moduleID = moduleID };
            _unlockedModules.Add(module);
        }

        if (module != null)
        {
            module.itemID = itemID;
            module.param = 10;
        }

        if (itemID > 0) Record.RecordPlaceItem(itemID);
    }

    public ApartmentModuleData GetModuleData(int moduleID)
    {
        return _unlockedModules.Find(n => { return n.moduleID == moduleID; });
    }

    public bool HaveItem(int item)
    {
        foreach (var module in _unlockedModules)
        {
            if (module.itemID == item)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the room count of the apartment held by GameManager's game, not this instance's list:
    /// more than 9 rooms gives 2, 7 to 9 gives 1, otherwise 0.
    /// </summary>
    public int MoudleItemLevel()
    {
        int num = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._rooms.Count;
        if (num > 9) return 2;
        if (num > 6) return 1;
        return 0;
    }

    /// <summary>
    /// Returns the first module with a pending positive param that is not already purchasing and
    /// whose item config has the PurchaseAdd effect, or null.
    /// </summary>
    public ApartmentModuleData GetAvaliablePurchaseItem()
    {
        foreach (var module in _unlockedModules)
        {
            if (module.param > 0 && !module.purchasing
                && SingletonMonoBehaviour<LuaManager>.Instance.GetCfgModuleItem(module.itemID).effect == EnumItemEffect.PurchaseAdd)
            {
                return module;
            }
        }

        return null;
    }


    /// <summary>
    /// Returns the clerkID of the first clerk on that work, or 0 when none, which the hourly checks
    /// read as no worker assigned.
    /// </summary>
    public int GetCurrentWorker(WorkType workType)
    {
        foreach (var clerk in _clerks)
        {
            if (clerk.Value._work == workType) return clerk.Value.clerkID;
        }

        return 0;
    }

    public WorkType GetClerkWork(int id)
    {
        AgentClerkData clerk = ClerkGet(id);
        if (clerk != null) return clerk._work;
        return WorkType.None;
    }

    /// <summary>
    /// Does nothing when a room already has this index, and then no money is spent. Otherwise the
    /// build cost for the level is charged unless free is set, and the room is appended.
    /// </summary>
    public void BuildRoom(int level, int index, bool free = false)
    {
        foreach (var room in _rooms)
        {
            if (room.Index == index) return;
        }

        ApartmentRoomData newRoom = new ApartmentRoomData(index, level);
        if (!free) SingletonMonoBehaviour<GameManager>.Instance.game.Expend(StaticData.GetRoomBuildCost(level));

        _rooms.Add(newRoom);
    }

    public ApartmentRoomData GetRoomData(int index)
    {
        foreach (var room in _rooms)
        {
            if (room.Index == index) return room;
        }

        return null;
    }

    /// <summary>
    /// Returns the first room whose Lodger matches, or null when the lodger has no room.
    /// </summary>
    public ApartmentRoomData GetLodgerRoom(int lodger)
    {
        foreach (var room in _rooms)
        {
            if (room.Lodger == lodger) return room;
        }
        return null;
    }

    public bool HaveEmptyRoom()
    {
        foreach (var room in _rooms)
        {
            if (room.IsEmpty) return true;
        }
        return false;
    }

    public bool HaveSpecificEmptyRoom(int level)
    {
        foreach (var room in _rooms)
        {
            if (room.Level == level && room.IsEmpty) return true;
        }
        return false;
    }

    /// <summary>
    /// Thief check for a night hour, skipped in the early phase. A patrol clerk lowers the trigger
    /// chance from 4% to 1.5%. It also allows a weighted outcome: 0 robs, 1 misses, 2 catches the
    /// thief for a reward. Without a patrol the result stays 0, so every triggered thief succeeds.
    /// </summary>
    protected void ThiefProceed()
    {
        if (InEarlyPhase) return;

        int patrol = GetCurrentWorker(WorkType.Patrol);
        float chance = 0f;
        if (patrol > 0)
        {
            chance = 0.015f;
        }
        else
        {
            chance = 0.04f;
        }

        if (chance < 0f) return;

        if (Utility.RandomValid(SingletonMonoBehaviour<GameManager>.Instance.random, 0f, 1f, chance))
        {
            int result = 0;
            if (patrol > 0)
            {
                // Sums the configured result weights and the patrol clerk's bonus slot by slot,
                // taking only the first three of each. The draw rd is then compared against the
                // sum FloatArraySum returns for the first i + 1 slots, and the first slot that
                // reaches rd wins.
                float[] resultWeight = new float[3];
                float[] cfgWeight = SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMisc.THIEF_RESULT_WEIGHT;
                float[] patrolBonus = ClerkGet(patrol).PatrolResultBonus;

                for (int i = 0; i < 3; ++i)
                {
                    if (i < cfgWeight.Length) resultWeight[i] = resultWeight[i] + cfgWeight[i];
                    if (i < patrolBonus.Length) resultWeight[i] = resultWeight[i] + patrolBonus[i];
                }

                float rd = Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0f, Utility.FloatArraySum(resultWeight));
                for (int i = 0; i < resultWeight.Length; ++i)
                {
                    if (Utility.FloatArraySum(resultWeight, i + 1) >= rd)
                    {
                        result = i;
                        break;
                    }
                }
            }

            if (result == 0)
            {
                // do thief
                LuaManager.CfgCommon_Thief cfgThief = SingletonMonoBehaviour<LuaManager>.Instance.GetRandomThief();
                // thiefType picks what is stolen from cfgThief.weight by the same comparison
                // further down: slot 0 money, 1 an item, 2 a clerk.
                float thiefType = Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0f, Utility.FloatArraySum(cfgThief.weight));
                Action thiefMoney = () =>
                {
                    // Takes a random fraction of current money between ability[0] and ability[1],
                    // but never less than 100; with no money the 10 default is raised to 100 and
                    // still spent.
                    float amount = 10f;
                    if (SingletonMonoBehaviour<GameManager>.Instance.game.Money > 0)
                    {
                        amount = SingletonMonoBehaviour<GameManager>.Instance.game.Money
                        * Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, cfgThief.ability[0], cfgThief.ability[1]);
                    }

                    if (amount < 100) amount = 100;
                    SingletonMonoBehaviour<GameManager>.Instance.game.Expend(amount);
                    AddNotice(ApartmentNoticeData.NoticeType.Thief, (int)amount, cfgThief.level);
                };

                // Tries a gift first, then equipment, and falls back to stealing money when the
                // bag yields neither.
                Action thiefItem = () =>
                {
                    int thed = SingletonMonoBehaviour<GameManager>.Instance.game._bag.ThiefGift();
                    if (thed > 0)
                    {
                        AddNotice(ApartmentNoticeData.NoticeType.ThiefGift, thed, cfgThief.level);
                        return;
                    }

                    // No gift member add money
                    if (SingletonMonoBehaviour<GameManager>.Instance.game._bag.ThiefEquip() > 0)
                    {
                        AddNotice(ApartmentNoticeData.NoticeType.ThiefEquip, thed, cfgThief.level);
                        return;
                    }

                    thiefMoney.Invoke();
                };

                // Removes a random clerk and notifies with its clerkID; with no clerks it falls
                // back to the item theft, and through that possibly to money.
                Action thiefClerk = () =>
                {
                    if (_clerks.Count > 0)
                    {
                        List<AgentClerkData> clerks = new List<AgentClerkData>(_clerks.Values);
                        int clerk = clerks[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, clerks.Count)].clerkID;
                        ClerkRemove(clerk);
                        AddNotice(ApartmentNoticeData.NoticeType.ThiefCat, clerk, cfgThief.level);
                        return;
                    }

                    thiefItem.Invoke();
                };

                for (int i = 0; i < cfgThief.weight.Length; ++i)
                {
                    if (Utility.FloatArraySum(cfgThief.weight, i + 1) >= thiefType)
                    {
                        switch (i)
                        {
                            case 0: thiefMoney.Invoke(); break;
                            case 1: thiefItem.Invoke(); break;
                            case 2: thiefClerk.Invoke(); break;
                        }

                        break;
                    }
                }

                // Only a successful theft records the day and raises the total; misses and catches
                // leave both counters unchanged.
                Record._periodThiefEvent.Add(SingletonMonoBehaviour<GameManager>.Instance.game._time.Day);
                ++Record._totalThiefEvents;
            }
            else if (result == 1)
            {
                LuaManager.CfgCommon_Thief cfgThief = SingletonMonoBehaviour<LuaManager>.Instance.GetRandomThief();
                // do miss
                AddNotice(ApartmentNoticeData.NoticeType.ThiefMiss, 0, cfgThief.level);
            }
            else
            {
                LuaManager.CfgCommon_Thief cfgThief = SingletonMonoBehaviour<LuaManager>.Instance.GetRandomThief();
                // do catch
                SingletonMonoBehaviour<GameManager>.Instance.game.Income(cfgThief.reward);
                AddNotice(ApartmentNoticeData.NoticeType.ThiefCatch, cfgThief.reward, cfgThief.level);
            }
        }
    }

    /// <summary>
    /// Runs once a day, at hour 1: a Solicit clerk raises the ad notice chance from 0.01% to 1%.
    /// </summary>
    protected void AdsProceed()
    {
        int solicit = GetCurrentWorker(WorkType.Solicit);
        float chance = 0f;
        if (solicit > 0)
        {
            chance = 0.01f;
        }
        else
        {
            chance = 0.0001f;
        }

        if (Utility.RandomValid(SingletonMonoBehaviour<GameManager>.Instance.random, 0f, 1f, chance))
        {
            AddNotice(ApartmentNoticeData.NoticeType.Ads, 0f);
        }
    }

    /// <summary>
    /// Each hour a clean complaint may fire, at 1% with a Maintain clerk or 5% without. Every
    /// lodger then loses 5 satisfaction, a notice is added and the day is recorded for the 7-day
    /// window trimmed in Continue.
    /// </summary>
    protected void CleanProceed()
    {
        int maintainer = GetCurrentWorker(WorkType.Maintain);
        float chance = 0f;
        if (maintainer > 0)
        {
            chance = 0.01f;
        }
        else
        {
            chance = 0.05f;
        }

        if (chance >= 0f && Utility.RandomValid(SingletonMonoBehaviour<GameManager>.Instance.random, 0f, 1f, chance))
        {
            int furious = 5;
            foreach (var lodger in _lodgers)
            {
                lodger.Value.SetSatisfaction(lodger.Value.Satisfaction - furious);
            }

            AddNotice(ApartmentNoticeData.NoticeType.Clean, furious);
            Record._periodCleanEvent.Add(SingletonMonoBehaviour<GameManager>.Instance.game._time.Day);
        }
    }

    protected void GarbageOutPut()
    {
        foreach (var lodger in _lodgers)
        {
            _garbage += lodger.Value.GarbageOutPut;
        }
    }

    /// <summary>
    /// Without a Maintain clerk garbage only grows; with one, its CleanAbility is subtracted each
    /// hour and the result is clamped at 0.
    /// </summary>
    protected void GarbageClean()
    {
        int Maintainer = GetCurrentWorker(WorkType.Maintain);
        if (Maintainer == 0) return;

        _garbage -= ClerkGet(Maintainer).CleanAbility;
        if (_garbage < 0) _garbage = 0;
    }

    /// <summary>
    /// Collects whatever PayRent returns, but only while the lodger has rent days left; Continue
    /// calls this on final steps.
    /// </summary>
    public void GetLodgerRent(AgentLodgerData lodger)
    {
        if (lodger.RentDays > 0)
        {
            SingletonMonoBehaviour<GameManager>.Instance.game.Income(lodger.PayRent());
        }
    }

    /// <summary>
    /// Adds the lodger and puts it into the first empty room that matches its room_require level,
    /// where 0 accepts any level. If no room fits, the lodger is still added but has no room.
    /// </summary>
    public void LodgerIn(int id)
    {
        DebugManager.Log("Lodger " + id + " In.");

        LodgerAdd(id);

        int require = LodgerGet(id).LodgerConfig.room_require;
        for (int i = 0; i < _rooms.Count; ++i)
        {
            if (_rooms[i].IsEmpty)
            {
                if (require == 0 || _rooms[i].Level == require)
                {
                    _rooms[i].ChangeLodger(id);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing for an unknown lodger. Otherwise its record is marked with leave day 1 and its
    /// relations are reset. Every other record's relation to it is zeroed at slot id - 1, so lodger
    /// ids act as 1-based indexes into _relation. The lodger is then removed and every room it held
    /// is emptied.
    /// </summary>
    public void LodgerOut(int id)
    {
        if (LodgerGet(id) == null) return;

        // reset lodger record
        AgentLodgerRecordData record = LodgerRecordGet(id);
        record._leaveDay = 1;
        record.ResetRelation();

        foreach (var r in _lodgerRecords)
        {
            if (r.Key != id)
            {
                r.Value._relation[id - 1] = 0;
            }
        }

        LodgerRemove(id);

        for (int i = 0; i < _rooms.Count; ++i)
        {
            if (_rooms[i].Lodger == id)
            {
                _rooms[i].ChangeLodger(0);
            }
        }
    }

    public bool LodgerExits(int id)
    {
        foreach (var item in _lodgers)
        {
            if (item.Key == id) return true;
        }

        return false;
    }

    public void AddHoldedActivity(int act)
    {
        if (_holdedActivity == null) _holdedActivity = new List<int>();
        _holdedActivity.Add(act);
    }

    /// <summary>
    /// Removes the oldest held activity, and does nothing when the list is empty or was never
    /// created.
    /// </summary>
    public void RemoveHoldedActivity()
    {
        if (_holdedActivity != null && _holdedActivity.Count > 0) _holdedActivity.RemoveAt(0);
    }

    public bool IsActivityHolded(int act)
    {
        return (_holdedActivity != null && _holdedActivity.Contains(act));
    }

    /// <summary>
    /// Only the first clerk found on Activity work is checked. Its WorkParam is returned while the
    /// activity is running, and 0 otherwise.
    /// </summary>
    public int GetActivedActivity()
    {
        foreach (var clerk in _clerks)
        {
            if (clerk.Value._work == WorkType.Activity)
            {
                if (clerk.Value.WorkParam > 0 && clerk.Value.IsActivityDoing) return clerk.Value.WorkParam;
                break;
            }
        }

        return 0;
    }

    /// <summary>
    /// Falls back to Outside when no activity is running or its config is missing.
    /// </summary>
    public EnumArea GetActivityArea()
    {
        int act = GetActivedActivity();
        LuaManager.CfgActivity cfg = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgActivity(act);

        if (cfg != null) return cfg.area;
        return EnumArea.Outside;
    }

    public List<EventRecordData> GetAllStoryRecord()
    {
        if (_storyRecords == null) _storyRecords = new List<EventRecordData>();
        return _storyRecords;
    }

    public List<EventRecordData> GetAllWorldRecord()
    {
        if (_worldRecords == null) _worldRecords = new List<EventRecordData>();
        return _worldRecords;
    }

    /// <summary>
    /// Stamps the record with the current TotalDays and uses choice as the initial summary choice.
    /// </summary>
    public EventRecordData AddStoryRecord(int id, int choice)
    {
        if (_storyRecords == null) _storyRecords = new List<EventRecordData>();
        EventRecordData re = new EventRecordData() { eventID = id, day = SingletonMonoBehaviour<GameManager>.Instance.game._time.TotalDays, choice = choice };
        _storyRecords.Add(re);
        return re;
    }

    /// <summary>
    /// step is 1-based and must be at least 1. A missing record is created, step 1 also overwrites
    /// the summary choice, and the choices array grows to fit: step 3 on a length-1 array resizes
    /// it to 3 and writes index 2. Returns without recording anything when the list itself is null.
    /// </summary>
    public void SetStoryRecordChoice(int id, int step, int choice)
    {
        if (_storyRecords == null)
        {
            return;
        }

        EventRecordData target = _storyRecords.Find(n => { return n.eventID == id; });
        if (target == null)
        {
            target = AddStoryRecord(id, choice);
        }

        if (step == 1)
        {
            target.choice = choice;
        }

        if (target.choices == null)
        {
            target.choices = new int[step];
        }

        if (step > target.choices.Length)
        {
            Array.Resize(ref target.choices, step);
        }

        target.choices[step - 1] = choice;
    }

    public EventRecordData AddWorldRecord(int id, int choice)
    {
        if (_worldRecords == null) _worldRecords = new List<EventRecordData>();
        EventRecordData re = new EventRecordData() { eventID = id, day = SingletonMonoBehaviour<GameManager>.Instance.game._time.TotalDays, choice = choice };
        _worldRecords.Add(re);
        return re;
    }

    public void SetWorldRecordChoice(int id, int step, int choice)
    {
        if (_worldRecords == null)
        {
            return;
        }

        EventRecordData target = _worldRecords.Find(n => { return n.eventID == id; });
        if (target == null)
        {
            target = AddWorldRecord(id, choice);
        }

        if (step == 1)
        {
            target.choice = choice;
        }

        if (target.choices == null)
        {
            target.choices = new int[step];
        }

        if (step > target.choices.Length)
        {
            Array.Resize(ref target.choices, step);
        }

        target.choices[step - 1] = choice;
    }

    /// <summary>
    /// Runs hourly. Only when no event holds the slot and no NPC is present, the first type-0
    /// config that is repeatable or unfinished, not yet queued, and whose conditions pass is
    /// activated and its NPC spawned. Later matches wait for a later hour.
    /// </summary>
    protected void WorldEventProceed()
    {
        if (_activedWorldEvent > 0) return;
        if (_npcs.Count > 0) return;

        if (_finishedWorldEventList == null) _finishedWorldEventList = new List<int>();

        foreach (LuaManager.CfgWorldEvent cfg in SingletonMonoBehaviour<LuaManager>.Instance.GetAllCfgWorldEvent())
        {
            if (cfg.type == 0)
            {
                if (cfg.repeatable != 0 || !_finishedWorldEventList.Contains(cfg.ID))
                {
                    if (!_activedWorldEventQueue.Contains(cfg.ID) && ActionManager.ConditionsCheck(cfg.conditions))
                    {
                        _activedWorldEvent = cfg.ID;
                        _activedWorldEventQueue.Enqueue(cfg.ID);
                        AddNPCAgent(cfg.npc, cfg.ID).InitWorldEventNPC();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same selection as WorldEventProceed but for configs with a nonzero type, and run every
    /// minute step, so warnings are picked up between hourly checks.
    /// </summary>
    protected void WarningEventProceed()
    {
        if (_activedWorldEvent > 0) return;
        if (_npcs.Count > 0) return;

        if (_finishedWorldEventList == null) _finishedWorldEventList = new List<int>();

        foreach (LuaManager.CfgWorldEvent cfg in SingletonMonoBehaviour<LuaManager>.Instance.GetAllCfgWorldEvent())
        {
            if (cfg.type != 0)
            {
                if (cfg.repeatable != 0 || !_finishedWorldEventList.Contains(cfg.ID))
                {
                    if (!_activedWorldEventQueue.Contains(cfg.ID) && ActionManager.ConditionsCheck(cfg.conditions))
                    {
                        _activedWorldEvent = cfg.ID;
                        _activedWorldEventQueue.Enqueue(cfg.ID);
                        AddNPCAgent(cfg.npc, cfg.ID).InitWorldEventNPC();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Frees the world-event slot on every call. Only the first finish adds the id to the finished
    /// list and, when no record exists, creates one with choice 1.
    /// </summary>
    public void FinishWorldEvent(int id)
    {
        _activedWorldEvent = 0;
        if (_finishedWorldEventList == null) _finishedWorldEventList = new List<int>();

        if (!_finishedWorldEventList.Contains(id))
        {
            _finishedWorldEventList.Add(id);

            if (GetAllWorldRecord().Find(n => { return n.eventID == id; }) == null)
            {
                AddWorldRecord(id, 1);
            }
        }
    }

    /// <summary>
    /// Live story check over every unfinished config. A coffee story (type 1) is skipped while
    /// another coffee event is active. The actor, and the joiner when one is configured, must be
    /// present and not state-locked. Passing conditions starts the story on both, and a coffee
    /// story claims the slot.
    /// </summary>
    public void StoryEventProceed()
    {
        foreach (LuaManager.CfgStoryEvent cfg in SingletonMonoBehaviour<LuaManager>.Instance.GetAllCfgStoryEvent())
        {
            if (_finishedStoryEventList.Contains(cfg.ID)) continue;
            if (cfg.type == 1 && _activedCoffeeStory != 0) continue;

            AgentLodgerData actor = LodgerGet(cfg.actor);
            if (actor == null || actor.IsStateLocked) continue;

            AgentLodgerData joiner = LodgerGet(cfg.joiner);
            if (cfg.joiner > 0 && (joiner == null || joiner.IsStateLocked)) continue;

            if (ActionManager.ConditionsCheck(cfg.conditions))
            {
                actor.SetStory(cfg, cfg.ID);
                if (joiner != null) joiner.SetStory(cfg, cfg.ID);
                if (cfg.type == 1) _activedCoffeeStory = cfg.ID;
            }
        }
    }

    /// <summary>
    /// Offline counterpart using offline_conditions. Instead of letting agents walk, it sets the
    /// actor's behaviour or position directly, then starts the story; for non-coffee stories the
    /// joiner is placed near the actor.
    /// </summary>
    public void StoryEventProceedOffline()
    {
        foreach (LuaManager.CfgStoryEvent cfg in SingletonMonoBehaviour<LuaManager>.Instance.GetAllCfgStoryEvent())
        {
            if (_finishedStoryEventList.Contains(cfg.ID)) continue;
            if (cfg.type == 1 && _activedCoffeeStory != 0) continue;

            AgentLodgerData actor = LodgerGet(cfg.actor);
            if (actor == null || actor.IsStateLocked) continue;

            AgentLodgerData joiner = LodgerGet(cfg.joiner);
            if (cfg.joiner > 0 && (joiner == null || joiner.IsStateLocked)) continue;

            if (ActionManager.ConditionsCheck(cfg.offline_conditions))
            {
                if (cfg.type == 1) _activedCoffeeStory = cfg.ID;
                else if (cfg.recurrentOld != null)
                {
                    // A TimeData is built from recurrentOld's two entries to ask LuaManager for
                    // the actor's behavior at that time; the debugConfig it fills in is not used
                    // further here.
                    LuaManager.CfgLodgerBehavior debugConfig = null;
                    int behavior = SingletonMonoBehaviour<LuaManager>.Instance.GetLodgerNowBehavior(
                        actor.templateID,
                        new TimeData(0, 0, 0, cfg.recurrentOld[0], cfg.recurrentOld[1], 0), ref debugConfig);
                    actor._behavior = behavior;
                    actor.SetState(AgentData.State.Normal, true);
                }
                else if (cfg.Area > 0)
                {
                    actor._areaCurrent = actor._areaNext = actor._areaTo = (EnumArea)cfg.Area;
                    UnityEngine.Vector2 position = SingletonMonoBehaviour<LuaManager>.Instance.GetAreaMapData((EnumArea)cfg.Area).GetPassablePosition();
                    actor._positionCurrent = actor._positionNext = actor._positionTo = position;
                    actor._path = new List<MapManager.PathPosition>();
                    actor._behavior = 0;
                }
                else
                {
                    // A random area is used when the config gives none, with Hall mapped to Food
                    // and Living mapped to Gym before a passable position is picked there.
                    EnumArea r = StaticData.GetRandomArea();
                    if (r == EnumArea.Hall) r = EnumArea.Food;
                    else if (r == EnumArea.Living) r = EnumArea.Gym;

                    actor._areaCurrent = actor._areaNext = actor._areaTo = r;
                    UnityEngine.Vector2 position = SingletonMonoBehaviour<LuaManager>.Instance.GetAreaMapData(r).GetPassablePosition();
                    actor._positionCurrent = actor._positionNext = actor._positionTo = position;
                    actor._path = new List<MapManager.PathPosition>();
                    actor._behavior = 0;
                }

                actor.SetStoryFromOffline(cfg, cfg.ID);

                if (joiner != null)
                {
                    if (cfg.type != 1)
                    {
                        // The joiner is moved into the actor's target area, at a position found by
                        // GetNearMapPosition near the actor with a range argument of 3, and any
                        // path is cleared so it starts there.
                        joiner._areaCurrent = joiner._areaNext = joiner._areaTo = actor._areaTo;

                        UnityEngine.Vector2 position = SingletonMonoBehaviour<GameManager>.Instance.map.
                                    GetNearMapPosition(actor._areaTo, actor._positionTo, 3, true, true);

                        joiner._positionCurrent = joiner._positionNext = joiner._positionTo = position;

                        joiner._path = new List<MapManager.PathPosition>();
                        joiner._behavior = 0;
                    }

                    joiner.SetStoryFromOffline(cfg, cfg.ID);
                }
            }
        }
    }

    /// <summary>
    /// Only the first finish counts: the story is marked finished, unlocked in its actor's record
    /// when the actor id is positive, and recorded with choice 1 if no record exists.
    /// </summary>
    public void FinishStoryEvent(int story)
    {
        if (_finishedStoryEventList == null) _finishedStoryEventList = new List<int>();

        if (!_finishedStoryEventList.Contains(story))
        {
            _finishedStoryEventList.Add(story);

            LuaManager.CfgStoryEvent cfg = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgStoryEvent(story);
            if (cfg.actor > 0)
            {
                LodgerRecordGet(cfg.actor)._unlockedStories.Add(story);
            }

            if (GetAllStoryRecord().Find(n => { return n.eventID == story; }) == null)
            {
                AddStoryRecord(story, 1);
            }
        }
    }

    /// <summary>
    /// Adds up the star value of every finished story, skipping ids without a config.
    /// </summary>
    public int StoryEventStars
    {
        get
        {
            int s = 0;
            foreach (int eventID in _finishedStoryEventList)
            {
                LuaManager.CfgStoryEvent cfg = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgStoryEvent(eventID);
                if (cfg != null) s += cfg.star;
            }

            return s;
        }
    }

    /// <summary>
    /// The finished list here holds lodger ids, not event ids, so each lodger completes its wish at
    /// most once. When the conditions pass, the record is marked Finish, the effect is shown and
    /// the lodger is sent away for LODGER_WISH_FINISH_OUT_DAYS. ProceedDaySchedule counts the
    /// record's _wishDays down and calls BackFromWish at zero.
    /// </summary>
    protected void WishEventProceed()
    {
        foreach (LuaManager.CfgWishEvent cfg in SingletonMonoBehaviour<LuaManager>.Instance._cfgWishEvents)
        {
            if (_finishedWishEventList.Contains(cfg.lodger)) continue;

            if (!LodgerExits(cfg.lodger)) continue;

            if (ActionManager.ConditionsCheck(cfg.conditions))
            {
                AgentLodgerRecordData lodger = LodgerRecordGet(cfg.lodger);
                if (lodger != null)
                {
                    lodger._wish = AgentLodgerData.LodgerWish.Finish;
                    SingletonMonoBehaviour<UIManager>.Instance.ShowDreamEffect(lodger);

                    _finishedWishEventList.Add(cfg.lodger);
                    LodgerGet(cfg.lodger).GoToWish(StaticData.LODGER_WISH_FINISH_OUT_DAYS);
                }
            }
        }
    }

    /// <summary>
    /// Only type-4 letters are considered, and only while the world-event slot is free. The first
    /// one whose conditions pass claims the slot and spawns a letter NPC with a fixed template, and
    /// FinishLetterEvent frees the slot again.
    /// </summary>
    protected void LetterProceed()
    {
        foreach (LuaManager.CfgLetterEvent cfg in SingletonMonoBehaviour<LuaManager>.Instance._cfgLetterEvents)
        {
            if (_finishedLetterEventList.Contains(cfg.ID)) continue;
            if (cfg.type != 4) continue;

            if (_activedWorldEvent > 0) continue;

            if (ActionManager.ConditionsCheck(cfg.conditions))
            {
                _activedWorldEvent = cfg.ID;
                AddNPCAgent(3, cfg.ID, true).InitWorldEventNPC();
                break;
            }
        }
    }

    public void FinishLetterEvent(int id)
    {
        _activedWorldEvent = 0;
        if (!_finishedLetterEventList.Contains(id)) _finishedLetterEventList.Add(id);
    }

    /// <summary>
    /// Checks each unordered pair of unlocked lodgers while no coffee event is active. A close pair
    /// of the same sex, or one where neither has a lover, starts a coffee emotion on the first
    /// lodger. Otherwise a pair that passes the marriage check gets an emotion on both. Either case
    /// stores minus the first lodger's templateID in the coffee slot.
    /// </summary>
    protected void EmotionEventProceed()
    {
        List<AgentLodgerData> lodgers = new List<AgentLodgerData>(_lodgers.Values);
        for (int i = 0; i < lodgers.Count; ++i)
        {
            if (lodgers[i].IsStateLocked) continue;

            for (int j = i + 1; j < lodgers.Count; ++j)
            {
                if (lodgers[j].IsStateLocked) continue;
                if (_activedCoffeeStory != 0) continue;

                if (lodgers[i].IsCloseChecking(lodgers[j].templateID))
                {
                    if (lodgers[i].LodgerConfig.sex == lodgers[j].LodgerConfig.sex ||
                        lodgers[i].Lover <= 0 && lodgers[j].Lover <= 0)
                    {
                        // do coffee
                        _activedCoffeeStory = -lodgers[i].templateID;
                        lodgers[i].SetEmotion(-lodgers[j].templateID, true, false);
                    }
                }
                else if (lodgers[i].IsMarryChecking(lodgers[j]))
                {
                    _activedCoffeeStory = -lodgers[i].templateID;
                    lodgers[i].SetEmotion(-lodgers[j].templateID, true, false);
                    lodgers[j].SetEmotion(-lodgers[i].templateID, true, false);
                    // wedding
                }
            }
        }
    }

    /// <summary>
    /// Offline variant: lodgers already in a story are skipped and there is no marriage branch;
    /// only close pairs can start a coffee emotion, with the last flag set to true.
    /// </summary>
    protected void EmotionEventProceedOffline()
    {
        List<AgentLodgerData> lodgers = new List<AgentLodgerData>(_lodgers.Values);
        for (int i = 0; i < lodgers.Count; ++i)
        {
            if (lodgers[i].IsStateLocked) continue;
            if (lodgers[i]._lodgerStory != 0) continue;

            for (int j = i + 1; j < lodgers.Count; ++j)
            {
                if (lodgers[j].IsStateLocked) continue;
                if (lodgers[i]._lodgerStory != 0) continue;

                if (lodgers[i].IsCloseChecking(lodgers[j].templateID))
                {
                    if (_activedCoffeeStory != 0) continue;
                    if (lodgers[i].LodgerConfig.sex == lodgers[j].LodgerConfig.sex ||
                        lodgers[i].Lover <= 0 && lodgers[j].Lover <= 0)
                    {
                        // do coffee
                        _activedCoffeeStory = -lodgers[i].templateID;
                        lodgers[i].SetEmotion(-lodgers[j].templateID, true, true);
                    }
                }
            }
        }
    }

    public void AddWeddingList(int number)
    {
        _weddingNumbers.Add(number);
    }

    /// <summary>
    /// True only while weddings are pending and the clock is at hour 2 with a minute below 6.
    /// </summary>
    public bool IsWeddingTime()
    {
        return _weddingNumbers.Count > 0 && (SingletonMonoBehaviour<GameManager>.Instance.game._time.Hour == 2 &&
            SingletonMonoBehaviour<GameManager>.Instance.game._time.Minute < 6);
    }

    /// <summary>
    /// Returns -1 outside the wedding window and 0 for lodgers not being married. For a participant
    /// it returns 1000 + 2i when id matches the low half of entry i, and 1000 + 2i + 1 when it
    /// matches the high half. For example entry 50007 at index 1 gives 1002 for lodger 7 and 1003
    /// for lodger 5.
    /// </summary>
    public int GetWeddingState(int id)
    {
        if (_weddingNumbers.Count > 0 && SingletonMonoBehaviour<GameManager>.Instance.game._time.Hour == 2 &&
            SingletonMonoBehaviour<GameManager>.Instance.game._time.Minute < 6)
        {
            for (int i=0;i< _weddingNumbers.Count;++i)
            {
                if (id == _weddingNumbers[i] % 10000) return 1000 + i * 2;
                else if (id == _weddingNumbers[i] / 10000) return 1000 + i * 2 + 1;
            }
            return 0;
        }

        return -1;
    }

    /// <summary>
    /// Caps the notice list at five by dropping the oldest entries before appending: with 5 notices
    /// the loop removes one, so after the Add there are again 5.
    /// </summary>
    public void AddNotice(ApartmentNoticeData.NoticeType type, float param, byte param2 = 0)
    {
        if (_notices.Count >= 5)
        {
            for (int  i = 0; i <= _notices.Count - 5; ++i)
            {
                _notices.RemoveAt(0);
            }
        }

        _notices.Add(new ApartmentNoticeData { _type = type, _param = param , _param2 = param2 });
        SingletonMonoBehaviour<GameRenderManager>.Instance.ShowNotice();
    }
    /// <summary>
    /// Spends one visit and raises the relation both ways by VISIT_RELATION_ADD. lodger._visitParam
    /// must already hold the partner's id, since LodgerGet resolves the partner through it. With no
    /// visits left nothing changes.
    /// </summary>
    public void SettleVisit(AgentLodgerData lodger)
    {
        if (_visitNumbers > 0)
        {
            _visitNumbers--;
            lodger.ChangeRelation(lodger._visitParam, StaticData.VISIT_RELATION_ADD);
            LodgerGet(lodger._visitParam).ChangeRelation(lodger.templateID, StaticData.VISIT_RELATION_ADD);
        }
    }
}
