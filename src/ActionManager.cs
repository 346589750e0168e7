/*
 * Evaluates data-driven conditions and applies data-driven effects against game state reached
 * through the GameManager, GameRenderManager, LuaManager and UIManager singletons. Each condition
 * or effect is an enum value paired with a float array whose meaning depends on the case: ids,
 * enum values, selectors and flags all travel as floats and are cast to int where a lookup needs
 * it. ConditionsCheck combines a dictionary of conditions with logical AND by calling
 * ConditionCheck on each entry. ConditionCheck ends most failed or unmatched cases by breaking out
 * to a shared false result. TakeEffect changes money, lodgers, records, tutorial progress and
 * unlocks, and most of its cases do nothing when given too few parameters. Both methods are static
 * and keep no state of their own; everything they read or write lives on the singletons.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionManager
{
    /// <summary>
    /// Returns true only when every entry passes. It stops at the first failing condition, so later
    /// entries are never evaluated, and their order is the dictionary's enumeration order. An empty
    /// dictionary yields true. Because each enum value can be a key only once, a condition type can
    /// be tested at most once per dictionary.
    /// </summary>
    public static bool ConditionsCheck(Dictionary<EnumCondition, float[]> conditions)
    {
        foreach (var _condition in conditions)
        {
            if (false == ConditionCheck(_condition.Key, _condition.Value))
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Switches on the condition and reads its float parameters. Any path that ends in break
    /// reaches the final return false, so a too-short array, a missing lodger or record, or a
    /// search with no match all count as failure. Several cases treat param[0] or param[1] as a
    /// polarity flag, where 0 selects the negated test and any other value the positive one. Id
    /// comparisons such as itemID == param[1] happen in float, so an id must convert to float
    /// exactly to ever match.
    /// </summary>
    public static bool ConditionCheck(EnumCondition condition, float[] param)
    {
        switch (condition)
        {
            // Takes two params: a polarity flag and a lodger id. With flag 0 it passes while
            // LodgerGet finds no lodger with that id; with any other flag it passes while it does.
            // For example, {1, 1003} passes only while lodger 1003 is in the apartment, and {0,
            // 1003} only while that lodger is absent.
            case EnumCondition.ApartmentHaveLodgerID:
                {
                    if (param.Length < 2)
                    {
                        break;
                    }
                    if (param[0] == 0f)
                    {
                        return SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet((int)param[1]) == null;
                    }
                    else
                    {
                        return SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet((int)param[1]) != null;
                    }
                }
            case EnumCondition.ApartmentHaveLodgerType:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    // param[1] is cast through int to the lodger type enum and matched against
                    // each current lodger's config type. On a match the result follows param[0];
                    // when no lodger has the type, the loop ends and the case falls through to
                    // false.
                    EnumLodger_Type _type = (EnumLodger_Type)(int)param[1];
                    foreach (var _lodger in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers())
                    {
                        if (_lodger.Value.LodgerConfig.type == _type)
                        {
                            return (param[0] == 0) ? false : true;
                        }
                    }
                    break;
                }

            // Scans the unlocked modules for an itemID equal to param[1], compared as float. A
            // match returns a result chosen by param[0]; no match breaks out to false.
            case EnumCondition.ApartmentHaveItemID:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    foreach (var _item in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._unlockedModules)
                    {
                        if (_item.itemID == param[1])
                        {
                            return (param[0] == 0) ? false : true;
                        }
                    }
                    break;
                }

            // Scans the unlocked area ids for one equal to param[1]. A match returns a result
            // chosen by param[0]; no match breaks out to false.
            case EnumCondition.ApartmentHaveAreaID:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    foreach (var _areaId in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._unlockedArea)
                    {
                        if (_areaId == param[1])
                        {
                            return (param[0] == 0) ? false : true;
                        }
                    }
                    break;
                }

            // Compares the id reported by GetActivedActivity with param[1]. Flag 0 passes while
            // any other id is reported, and a non-zero flag only while param[1] itself is. For
            // example, {1, 4} passes only while activity 4 is reported.
            case EnumCondition.ApartmentHaveActivityID:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    if (param[0] == 0f)
                    {
                        return SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetActivedActivity() != param[1];
                    }
                    else
                    {
                        return SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetActivedActivity() == param[1];
                    }
                }
            // Passes once the total elapsed days reach param[0]. A value of 7 passes on day 7 and
            // every day after, and 0 always passes.
            case EnumCondition.ApartmentOperateDays:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    return (SingletonMonoBehaviour<GameManager>.Instance.game._time.TotalDays >= param[0]);
                }

            // Needs the current Hour to equal param[0] exactly. A fractional param[0] therefore
            // never matches. The next case accepts a whole list of hours instead of one.
            case EnumCondition.TimeSlotRequire:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    return (SingletonMonoBehaviour<GameManager>.Instance.game._time.Hour == param[0]);
                }

            // Every entry of param is a candidate hour, and one match is enough to pass. For
            // example, {8, 12, 18} passes at hour 12 and fails at hour 13. There is no length
            // check, so an empty array finds nothing and returns false.
            case EnumCondition.TimeSlotRequireOr:
                {
                    var _hour = SingletonMonoBehaviour<GameManager>.Instance.game._time.Hour;
                    foreach (var _p in param)
                    {
                        if (_hour == _p)
                        {
                            return true;
                        }
                    }
                    break;
                }

            // Passes while ClerkGet finds a clerk with id param[0]. Only presence is checked,
            // nothing about the clerk's state.
            case EnumCondition.SpecificClerkRequire:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    return (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet((int)param[0]) != null);
                }

            // Finds the first room whose Lodger equals param[0] and compares that room's Days with
            // param[1]. A lodger who holds no room fails. For example, {1003, 5} passes once
            // lodger 1003's room reports 5 or more days.
            case EnumCondition.SpecificLodgerLiveDays:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    foreach (var _room in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._rooms)
                    {
                        if (_room.Lodger == param[0])
                        {
                            return _room.Days >= param[1];
                        }
                    }
                    break;
                }

            // Fails at once if the id is still among the current lodgers. Otherwise it needs a
            // lodger record, and it passes when TotalDays minus the record's _leaveDay reaches
            // param[1]. For example, TotalDays 20, _leaveDay 12 and params {id, 5} give 8 >= 5,
            // which is true.
            case EnumCondition.SpecificLodgerLeaveDays:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }

                    foreach (var _lodger in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers())
                    {
                        if (_lodger.Key == param[0])
                        {
                            return false;
                        }
                    }
                    // The record is fetched only after LodgerRecordExits confirms it exists.
                    // Without a record the case breaks out to false.
                    if (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerRecordExits((int)param[0]))
                    {
                        return (SingletonMonoBehaviour<GameManager>.Instance.game._time.TotalDays - SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerRecordGet((int)param[0], false)._leaveDay) >= param[1];
                    }
                    break;
                }

            // Passes when the Days of the room holding lodger param[0] is a multiple of param[1].
            // For example, {id, 3} passes at 0, 3, 6 and so on. With param[1] of 0 the remainder
            // is not 0, so the case fails.
            case EnumCondition.SpecificLodgerEveryDays:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    foreach (var _room in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._rooms)
                    {
                        if (_room.Lodger == param[0])
                        {
                            return _room.Days % param[1] == 0;
                        }
                    }
                    break;
                }

            // Looks at occupied rooms whose lodger's Lua config has a diet, cast to int, equal to
            // param[0], and keeps the largest Days among them. That maximum must reach param[1].
            // Rooms whose config lookup returns null are skipped. Because _days starts at 0, a
            // param[1] of 0 passes even when no such lodger lives there.
            case EnumCondition.SpecificDietLodgerLiveDays:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    int _days = 0;
                    foreach (var _room in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._rooms)
                    {
                        if (false == _room.IsEmpty)
                        {
                            LuaManager.CfgLodger _cfg = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgLodger(_room.Lodger);
                            if (_cfg != null)
                            {
                                if (((int)_cfg.diet == param[0]) && (_days < _room.Days))
                                {
                                    _days = _room.Days;
                                }
                            }
                        }
                    }
                    return _days >= param[1];
                }

            // Takes three params: lodger id, direction flag and threshold. Flag 0 passes below the
            // threshold, and any other flag passes at or above it, so the two flags split the
            // range with no overlap. For example, satisfaction 50 against a threshold of 50 passes
            // only with a non-zero flag. A missing lodger fails under either flag.
            case EnumCondition.SpecificLodgerSatisfactionCheck:
                {
                    if (param.Length <= 2)
                    {
                        break;
                    }
                    AgentLodgerData _lodger = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet((int)param[0]);
                    if (_lodger == null)
                    {
                        break;
                    }
                    if (param[1] == 0f)
                    {
                        return _lodger.Satisfaction < param[2];
                    }
                    else
                    {
                        return _lodger.Satisfaction >= param[2];
                    }
                }

            // Compares the lodger's current area enum, cast to int, with param[1]. A lodger who is
            // not present fails.
            case EnumCondition.SpecificLodgerOnTargetArea:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    AgentLodgerData _lodger = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet((int)param[0]);
                    if (_lodger == null)
                    {
                        break;
                    }
                    return ((int)_lodger._areaCurrent == param[1]);
                }

            case EnumCondition.SpecificLodgerAtTargetModule:
                DebugManager.DebugError($"Condition missing : {condition}");
                break;

            // Counts current lodgers whose config sex, cast to int, equals param[0], and passes
            // when the count reaches param[1]. A param[1] of 0 passes even with no matching
            // lodgers.
            case EnumCondition.SpecificSexLodgerInApartment:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    int _amount = 0;
                    foreach (var _lodger in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers())
                    {
                        if ((int)_lodger.Value.LodgerConfig.sex == param[0])
                        {
                            _amount++;
                        }
                    }
                    return _amount >= param[1];
                }

            // Compares the total of all current lodgers' Satisfaction, not their average. For
            // example, three lodgers at 40 give 120 against param[0]. An empty apartment sums to
            // 0.
            case EnumCondition.AllLodgerSatisfactionMoreThan:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    float _satisfaction = 0f;
                    foreach (var _lodger in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers())
                    {
                        _satisfaction += _lodger.Value.Satisfaction;
                    }
                    return _satisfaction >= param[0];
                }

            // Passes when the number of lodger records reaches param[0].
            case EnumCondition.LodgerRecordMoreThan:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    return (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgerRecord().Count >= param[0]);
                }

            // Fails unless the story id appears in the finished list. If it does, the first story
            // record with that eventID must be at least param[1] days old, measured from its day
            // field to TotalDays. A finished story that has no record fails.
            case EnumCondition.SpecificStoryFinishedDays:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    if (false == SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._finishedStoryEventList.Contains((int)param[0]))
                    {
                        break;
                    }
                    foreach (var _story in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllStoryRecord())
                    {
                        if (_story.eventID == param[0])
                        {
                            return ((SingletonMonoBehaviour<GameManager>.Instance.game._time.TotalDays - _story.day) >= param[1]);
                        }
                    }
                    break;
                }

            // Takes three params: event id, choice selector and expected value. Selector 1 reads
            // the record's choice field; a selector n greater than 1 reads choices[n - 1]. For
            // example, {eventId, 3, 2} passes when choices[2] equals 2. Only the first record with
            // the event id is examined.
            case EnumCondition.SpecificStoryChoice:
                {
                    if (param.Length <= 2)
                    {
                        break;
                    }
                    foreach (var _story in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllStoryRecord())
                    {
                        if (_story.eventID == param[0])
                        {
                            if (param[1] == 1f)
                            {
                                return _story.choice == param[2];
                            }
                            else
                            {
                                return _story.choices[(int)param[1] - 1] == param[2];
                            }
                        }
                    }
                    break;
                }

            case EnumCondition.SpecificBehaviorUnderway:
                {
                    // Passes if any current lodger's _behavior equals param[0]. It fails when no
                    // lodger has that behavior, including when the apartment is empty.
                    foreach (var _lodger in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers())
                    {
                        if (_lodger.Value._behavior == param[0])
                        {
                            return true;
                        }
                    }

                    break;
                }

            case EnumCondition.SpecificWorldEventFinished:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    // Passes as soon as any world record with eventID param[0] exists, whatever
                    // choice it holds.
                    foreach (var _event in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllWorldRecord())
                    {
                        if (_event.eventID == param[0])
                        {
                            return true;
                        }
                    }
                    break;
                }

            case EnumCondition.SpecificWorldEventChoice:
                {
                    if (param.Length <= 2)
                    {
                        break;
                    }
                    // Uses the same parameter layout as SpecificStoryChoice, but reads world
                    // records: selector 1 reads choice, and selector n above 1 reads choices[n -
                    // 1].
                    foreach (var _event in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllWorldRecord())
                    {
                        if (_event.eventID == param[0])
                        {
                            if (param[1] == 1f)
                            {
                                return _event.choice == param[2];
                            }
                            else
                            {
                                return _event.choices[(int)param[1] - 1] == param[2];
                            }
                        }
                    }
                    break;
                }

            case EnumCondition.SpecificActivityUnderway:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    // Gives the same test as the non-zero-flag form of ApartmentHaveActivityID,
                    // but here the activity id is in param[0].
                    return SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetActivedActivity() == param[0];
                }

            case EnumCondition.Chance:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    // The outcome comes from Utility.RandomValid, which receives the game's shared
                    // random source, the range 0 to 1, and param[0].
                    return Utility.RandomValid(SingletonMonoBehaviour<GameManager>.Instance.random, 0f, 1f, param[0]);
                }

            // Passes when lodger param[0] is in the area the renderer currently shows, that area
            // is not Living, and the area's enum name does not contain "Room". Every further id
            // from param[1] onward must name a present lodger in the same area, within 5 units of
            // the first lodger on each of x and y. Any missing or distant companion fails
            // immediately. With only param[0] given, the loop does nothing and the case passes
            // once the area checks do.
            case EnumCondition.SpecificLodgerMeet:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    AgentLodgerData _lodger = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet((int)param[0]);
                    if (_lodger == null)
                    {
                        break;
                    }
                    if (_lodger._areaCurrent != SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.CurrentAreaType)
                    {
                        break;
                    }
                    // This filter matches on the enum's name text, so renaming an area to include
                    // or drop "Room" changes the outcome.
                    if ((_lodger._areaCurrent == EnumArea.Living) || _lodger._areaCurrent.ToString().Contains("Room"))
                    {
                        break;
                    }
                    for (int i = 1; i < param.Length; i++)
                    {
                        AgentLodgerData _lodgerOption = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet((int)param[i]);
                        if (_lodgerOption == null)
                        {
                            return false;
                        }
                        if (_lodgerOption._areaCurrent != _lodger._areaCurrent)
                        {
                            return false;
                        }
                        // The limit applies to each axis separately, so it describes a square
                        // rather than a circle. Offsets of (4, 4) pass even though their
                        // straight-line distance is about 5.66, while (6, 0) fails.
                        float _distance = _lodger._positionCurrent.x - _lodgerOption._positionCurrent.x;
                        if ((_distance > 5) || (_distance < -5))
                        {
                            return false;
                        }
                        _distance = _lodger._positionCurrent.y - _lodgerOption._positionCurrent.y;
                        if ((_distance > 5) || (_distance < -5))
                        {
                            return false;
                        }
                    }
                    return true;
                }

            case EnumCondition.SpecificActivityInHistoryList:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    // Passes when IsActivityHolded reports activity param[0].
                    return SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.IsActivityHolded((int)param[0]);
                }

            case EnumCondition.ActivedArea:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    // Compares the area currently shown by the renderer, as an int, with param[0].
                    // It reads view state, not the lodgers' positions.
                    return ((int)SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.CurrentAreaType == param[0]);
                }

            case EnumCondition.SpecificStoryStepFinished:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    // Uses the first story record with eventID param[0]. Step 1 passes whenever
                    // the record exists. Any other step n passes only when choices is non-null and
                    // holds at least n entries, so {eventId, 3} needs choices.Length >= 3.
                    EventRecordData _even = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllStoryRecord().Find(n => n.eventID == param[0]);
                    if (_even == null)
                    {
                        break;
                    }
                    if (param[1] == 1f)
                    {
                        return true;
                    }
                    else if (_even.choices != null && _even.choices.Length >= param[1])
                    {
                        return true;
                    }
                    break;
                }

            case EnumCondition.EmotionGiftOriginatorIsMale:
                {
                    // Takes no params. The lodger id is the negation of _activedCoffeeStory, so a
                    // stored value of -1005 would select lodger 1005. The case passes when that
                    // lodger's config sex is Male.
                    return (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(-SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._activedCoffeeStory).LodgerConfig.sex == EnumLodger_Sex.Male);
                }
            case EnumCondition.EmotionGiftTargetIsMale:
                {
                    // Chains two lookups. The first finds the originator through the negated
                    // _activedCoffeeStory. The second finds the lodger given by the originator's
                    // negated _lodgerStory, and that second lodger's sex is tested.
                    return (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(-SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(-SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._activedCoffeeStory)._lodgerStory).LodgerConfig.sex == EnumLodger_Sex.Male);
                }

            case EnumCondition.EmotionGiftCheck:
                {
                    // Uses the same originator as the two cases above. The relation toward the
                    // lodger given by the negated _lodgerStory must be strictly greater than
                    // FRIEND_RELATION plus CLOSE_RELATION, so a relation equal to that sum fails.
                    AgentLodgerData _lodgerA = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(-SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._activedCoffeeStory);
                    return _lodgerA.GetRelation(-_lodgerA._lodgerStory) > StaticData.FRIEND_RELATION + StaticData.CLOSE_RELATION;
                }

            case EnumCondition.ThiefEventCount:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    // Compares a whole-game thief event counter with param[0]. The next case
                    // counts entries in the period list instead.
                    return (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record._totalThiefEvents >= param[0]);
                }

            case EnumCondition.PeriodThiefEvent:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    return (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record._periodThiefEvent.Count >= param[0]);
                }

            case EnumCondition.PeriodCleanEvent:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    // Passes when the period clean-event list holds at least param[0] entries.
                    return (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record._periodCleanEvent.Count >= param[0]);
                }

            case EnumCondition.PeriodEmptyRoomRequire:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }

                    // Passes when the day counter kept in Record reaches param[0].
                    return (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record._emptyRoomRequiredDays >= param[0]);
                }

            case EnumCondition.PeriodSpecificRoomRequire:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }

                    // Passes when the day counter kept in Record reaches param[0], like the
                    // empty-room case above.
                    return (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record._specificRoomRequiredDays >= param[0]);
                }

            case EnumCondition.ApartmentGarbageCount:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    // Passes when the apartment's garbage amount reaches param[0].
                    // ApartmentGarbageClear among the effects lowers the same field.
                    return (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._garbage >= param[0]);
                }

            case EnumCondition.LodgerSpecificItemsFinish:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    // Takes only a lodger id. It passes when StaticData.GetLodgerSatificationLevel
                    // maps that lodger's Satisfaction to level 4 or higher.
                    AgentLodgerData _lodger = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet((int)param[0]);
                    if (_lodger == null)
                    {
                        break;
                    }
                    return (StaticData.GetLodgerSatificationLevel(_lodger.Satisfaction) >= 4);
                }

            case EnumCondition.ApartmentHaveHadeItemID:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    // Delegates to Record.IsItemPlaced with param[0] cast to int.
                    return (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record.IsItemPlaced((int)param[0]));
                }

            case EnumCondition.ApartmentHaveAllLevelItems:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    // Delegates to Record.IsAllLevelItemsPlaced with param[0] cast to int.
                    return (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record.IsAllLevelItemsPlaced((int)param[0]));
                }

            case EnumCondition.LodgerFriendsAmount:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    AgentLodgerData _lodger = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet((int)param[0]);
                    if (_lodger == null)
                    {
                        break;
                    }
                    // Friends and best friends are counted together. For example, 2 friends and 1
                    // best friend pass for any param[1] up to 3.
                    return (_lodger._record.Friends.Count + _lodger._record.BestFriend.Count) >= param[1];
                }

            case EnumCondition.LodgerBestFriendsAmount:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    AgentLodgerData _lodger = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet((int)param[0]);
                    if (_lodger == null)
                    {
                        break;
                    }
                    // Counts best friends only. The previous case counts friends and best friends
                    // together.
                    return _lodger._record.BestFriend.Count >= param[1];
                }

            case EnumCondition.LodgerIsInLove:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    AgentLodgerData _lodger = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet((int)param[0]);
                    if (_lodger == null)
                    {
                        break;
                    }
                    // A positive Lover value passes; a value of 0 or below fails.
                    return _lodger.Lover > 0;
                }

            case EnumCondition.LodgerIsMarried:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    AgentLodgerData _lodger = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet((int)param[0]);
                    if (_lodger == null)
                    {
                        break;
                    }
                    // A positive _married value passes; a value of 0 or below fails.
                    return _lodger._record._married > 0;
                }

            case EnumCondition.ApartmentBagHaveItem:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }

                    // param[0] is cast to BagItemData.Type and param[1] is passed as the second
                    // argument to GetBagItemAmount. The case passes when the returned amount is at
                    // least 1.
                    return SingletonMonoBehaviour<GameManager>.Instance.game._bag.GetBagItemAmount((BagItemData.Type)(int)param[0], (int)param[1]) > 0;
                }

            case EnumCondition.LodgerReciveGiftAmount:
                {
                    if (param.Length <= 2)
                    {
                        break;
                    }
                    AgentLodgerData _lodger = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet((int)param[0]);
                    if (_lodger == null)
                    {
                        break;
                    }
                    // param[1] picks the counter: 1 for liked gifts, 2 for hated gifts, 3 for the
                    // total. Any other selector breaks out to false. For example, {id, 2, 3} needs
                    // at least 3 hated gifts.
                    if (param[1] == 1f)
                    {
                        return _lodger._record._likeGifts >= param[2];
                    }
                    else if (param[1] == 2f)
                    {
                        return _lodger._record._hateGifts >= param[2];
                    }
                    else if (param[1] == 3f)
                    {
                        return _lodger._record.TotalGifts >= param[2];
                    }
                    break;
                }

            case EnumCondition.ApartmentCollectStoryAmount:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    int _storyAmount = 0;
                    // Adds up unlocked stories across every entry of _lodgerRecords, not just the
                    // current lodgers, and compares the sum with param[0].
                    foreach (var _recordPair in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._lodgerRecords)
                    {
                        _storyAmount += _recordPair.Value._unlockedStories.Count;
                    }
                    return _storyAmount >= param[0];
                }

            case EnumCondition.ExploreTimes:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    // Passes when the explore counter reaches param[0].
                    return SingletonMonoBehaviour<GameManager>.Instance.game._explore._exploreTimes >= param[0];
                }

            case EnumCondition.LodgerWishFinished:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    AgentLodgerData _lodger = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet((int)param[0]);
                    if (_lodger == null)
                    {
                        break;
                    }
                    // Passes only when the lodger's wish state is Finish; a missing lodger fails.
                    return _lodger._wish == AgentLodgerData.LodgerWish.Finish;
                }

            case EnumCondition.TargetSatisficationLodgerAmount:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    var _num = 0;
                    foreach (var _lodger in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers())
                    {
                        // param[0] is the satisfaction threshold and param[1] is the number of
                        // lodgers that must meet it. For example, {80, 2} needs two current
                        // lodgers with Satisfaction of 80 or more.
                        if (_lodger.Value.Satisfaction >= param[0])
                        {
                            _num ++;
                        }
                    }
                    return _num >= param[1];
                }

            case EnumCondition.LodgerWishFinishedDays:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    AgentLodgerData _lodger = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet((int)param[0]);
                    if (_lodger == null)
                    {
                        break;
                    }
                    if (_lodger._wish != AgentLodgerData.LodgerWish.Finish)
                    {
                        break;
                    }
                    // Applies only when the wish state is Finish. LODGER_WISH_FINISH_OUT_DAYS
                    // minus _wishDays must reach param[1]; with a constant of 10 and _wishDays of
                    // 7, the value is 3.
                    return (StaticData.LODGER_WISH_FINISH_OUT_DAYS - _lodger._wishDays) >= param[1];
                }
            case EnumCondition.ApartmentHaveGoodsID:
            case EnumCondition.SupplierRequire:
                break;
            // Any condition without a case logs an error naming it and then fails.
            default:
                DebugManager.DebugError($"Condition missing : {condition}");
                break;

        }
        // This is the shared failure exit for every case that breaks out of the switch.
        return false;
    }

    /// <summary>
    /// Applies one effect to the game state and returns nothing, so a caller cannot tell whether it
    /// took hold. As with ConditionCheck, the layout of param depends on the case. Most cases
    /// return without any change when the array is too short or the target lodger is missing.
    /// </summary>
    public static void TakeEffect(EnumEffect effect, float[] param)
    {
        switch (effect)
        {
            case EnumEffect.MoneyChangeValue:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    // The sign of param[0] selects Income or Expend, and Expend receives the
                    // positive magnitude. For example, -50 calls Expend(50), and 0 changes
                    // nothing.
                    if (param[0] > 0)
                    {
                        SingletonMonoBehaviour<GameManager>.Instance.game.Income(param[0]);
                    }
                    else if (param[0] < 0)
                    {
                        SingletonMonoBehaviour<GameManager>.Instance.game.Expend(-param[0]);
                    }
                    break;
                }

            case EnumEffect.MoneyChangePercent:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    // param[0] is a fraction of the current money, so 0.1 with Money 500 adds 50,
                    // and -0.1 spends 50. Both branches use the absolute value of Money. A
                    // positive param therefore still yields income when money is negative: Money
                    // -200 with 0.5 gives Income(100).
                    if (param[0] > 0)
                    {
                        SingletonMonoBehaviour<GameManager>.Instance.game.Income(Mathf.Abs(SingletonMonoBehaviour<GameManager>.Instance.game.Money) * param[0]);
                    }
                    else if (param[0] < 0)
                    {
                        SingletonMonoBehaviour<GameManager>.Instance.game.Expend(Mathf.Abs(SingletonMonoBehaviour<GameManager>.Instance.game.Money * param[0]));
                    }
                    break;
                }

            case EnumEffect.AllLodgersSatisfactionChange:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    // Adds param[0] to every current lodger's Satisfaction by passing the raw sum
                    // to SetSatisfaction. A negative param lowers satisfaction.
                    foreach (var _lodger in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers())
                    {
                        _lodger.Value.SetSatisfaction(_lodger.Value.Satisfaction + param[0]);
                    }
                    break;
                }

            case EnumEffect.SpecificLodgerSatisfactionChange:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    // Adds param[1] to one lodger's Satisfaction; a missing lodger means no
                    // change.
                    AgentLodgerData _lodger = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet((int)param[0]);
                    if (_lodger == null)
                    {
                        break;
                    }
                    _lodger.SetSatisfaction(_lodger.Satisfaction + param[1]);
                    break;
                }

            case EnumEffect.SpecificTypeLodgerSatisfactionChange:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    // This and the following per-attribute cases share one shape: they filter
                    // current lodgers on a config field and pass the current Satisfaction plus the
                    // last param to SetSatisfaction. Here the filter compares config type, cast to
                    // int, with param[0].
                    foreach (var _lodger in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers())
                    {
                        if ((int)_lodger.Value.LodgerConfig.type == param[0])
                        {
                            _lodger.Value.SetSatisfaction(_lodger.Value.Satisfaction + param[1]);
                        }
                    }
                    break;
                }

            case EnumEffect.SpecificWorkRestLodgerSatisfactionChange:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    foreach (var _lodger in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers())
                    {
                        // Filters on the config work_rest value, cast to int, against param[0].
                        if ((int)_lodger.Value.LodgerConfig.work_rest == param[0])
                        {
                            _lodger.Value.SetSatisfaction(_lodger.Value.Satisfaction + param[1]);
                        }
                    }
                    break;
                }

            case EnumEffect.SpecificShoppingLodgerSatisfactionChange:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    foreach (var _lodger in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers())
                    {
                        // Filters on the config shopping value, cast to int, against param[0].
                        if ((int)_lodger.Value.LodgerConfig.shopping == param[0])
                        {
                            _lodger.Value.SetSatisfaction(_lodger.Value.Satisfaction + param[1]);
                        }
                    }
                    break;
                }

            case EnumEffect.SpecificHygieneLodgerSatisfactionChange:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    foreach (var _lodger in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers())
                    {
                        // Filters on the config hygiene value, cast to int, against param[0].
                        if ((int)_lodger.Value.LodgerConfig.hygiene == param[0])
                        {
                            _lodger.Value.SetSatisfaction(_lodger.Value.Satisfaction + param[1]);
                        }
                    }
                    break;
                }

            case EnumEffect.SpecificIncomeLodgerSatisfactionChange:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    foreach (var _lodger in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers())
                    {
                        if ((int)_lodger.Value.LodgerConfig.type == param[0])
                        {
                            _lodger.Value.SetSatisfaction(_lodger.Value.Satisfaction + param[1]);
                        }
                    }
                    break;
                }

            case EnumEffect.SpecificAgeLodgerSatisfactionChange:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    foreach (var _lodger in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers())
                    {
                        if ((int)_lodger.Value.LodgerConfig.type == param[0])
                        {
                            _lodger.Value.SetSatisfaction(_lodger.Value.Satisfaction + param[1]);
                        }
                    }
                    break;
                }

            case EnumEffect.SpecificSexLodgerSatisfactionChange:
                {
                    if (param.Length <= 2)
                    {
                        break;
                    }
                    foreach (var _lodger in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers())
                    {
                        // Flag 0 keeps lodgers whose config income is at or below param[1]; any
                        // other flag keeps those above it. param[2] is the change applied.
                        if (param[0] == 0 ? (_lodger.Value.LodgerConfig.income <= param[1]) : (_lodger.Value.LodgerConfig.income > param[1]))
                        {
                            _lodger.Value.SetSatisfaction(_lodger.Value.Satisfaction + param[2]);
                        }
                    }
                    break;
                }

            case EnumEffect.SpecificDietLodgerSatisfactionChange:
                {
                    if (param.Length <= 2)
                    {
                        break;
                    }
                    foreach (var _lodger in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers())
                    {
                        // Keeps lodgers whose config age lies in the inclusive range param[0] to
                        // param[1], then applies param[2]. For example, {20, 30, 5} raises lodgers
                        // aged 20 through 30 by 5.
                        if ((_lodger.Value.LodgerConfig.age >= param[0]) && (_lodger.Value.LodgerConfig.age <= param[1]))
                        {
                            _lodger.Value.SetSatisfaction(_lodger.Value.Satisfaction + param[2]);
                        }
                    }
                    break;
                }

            case EnumEffect.WorldEventChoiceSet:
                {
                    // Three or more params go only to SetWorldRecordChoice with event id, selector
                    // and choice. Exactly two go to AddWorldRecord. Fewer do nothing. Because the
                    // longer form is tested first, the two calls never both run.
                    if (param.Length > 2)
                    {
                        SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.SetWorldRecordChoice((int)param[0], (int)param[1], (int)param[2]);
                    }
                    else if (param.Length > 1)
                    {
                        SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.AddWorldRecord((int)param[0], (int)param[1]);
                    }
                    break;
                }

            case EnumEffect.StoryEventChoiceSet:
                {
                    // Follows the same branching as WorldEventChoiceSet, but for story records:
                    // three or more params set a choice, and exactly two add a record.
                    if (param.Length > 2)
                    {
                        SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.SetStoryRecordChoice((int)param[0], (int)param[1], (int)param[2]);
                    }
                    else if (param.Length > 1)
                    {
                        SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.AddStoryRecord((int)param[0], (int)param[1]);
                    }
                    break;
                }

            case EnumEffect.SpecificLodgerLeaveApartment:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    AgentLodgerData _lodger = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet((int)param[0]);
                    if (_lodger == null)
                    {
                        break;
                    }
                    // Lodgers whose state is locked are left as they are.
                    if (_lodger.IsStateLocked)
                    {
                        break;
                    }
                    // _behavior is cleared before the state changes to CheckOut. Behavior-based
                    // checks such as SpecificBehaviorUnderway therefore stop matching this
                    // lodger's previous behavior.
                    _lodger._behavior = 0;
                    _lodger.SetState(AgentData.State.CheckOut, false);
                    break;
                }

            case EnumEffect.TutorialNextStep:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    var _newStep = (int)param[0];
                    // The tutorial only moves forward; a step at or below the current one is
                    // ignored.
                    if (SingletonMonoBehaviour<GameManager>.Instance.game._tutorialStep < _newStep)
                    {
                        // The old step is saved before it is overwritten, because the UI call
                        // needs it. When moving from 3 to 6, the Tutorial UI receives 4 and 6.
                        var _lastStep = SingletonMonoBehaviour<GameManager>.Instance.game._tutorialStep;
                        SingletonMonoBehaviour<GameManager>.Instance.game._tutorialStep = _newStep;
                        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Tutorial, UIManager.CanvasType.CanvasMessage, true, _lastStep + 1, SingletonMonoBehaviour<GameManager>.Instance.game._tutorialStep);
                    }
                    break;
                }

            case EnumEffect.SpecificLodgerKeepOut:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    AgentLodgerData _lodger = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet((int)param[0]);
                    if (_lodger == null)
                    {
                        break;
                    }
                    // Passes param[1], truncated to int, to KeepOut for the one lodger. A missing
                    // lodger means no change.
                    _lodger.KeepOut((int)param[1]);
                    break;
                }

            case EnumEffect.SpecificSexLodgerKeepOut:
                {
                    if (param.Length <= 1)
                    {
                        break;
                    }
                    foreach (var _lodger in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers())
                    {
                        // Calls KeepOut on every current lodger whose config sex, cast to int,
                        // equals param[0], using param[1] as the duration value.
                        if ((int)_lodger.Value.LodgerConfig.sex == param[0])
                        {
                            _lodger.Value.KeepOut((int)param[1]);
                        }
                    }
                    break;
                }

            case EnumEffect.ApartmentStopWork:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    // The same truncated value goes to KeepOut for every clerk and into
                    // _stopWorkDays. A later call overwrites _stopWorkDays rather than adding to
                    // it.
                    var _time = (int)param[0];
                    foreach (var _clerk in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllClerks())
                    {
                        _clerk.Value.KeepOut(_time);
                    }

                    SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._stopWorkDays = _time;
                    break;
                }

            case EnumEffect.AddAvailableClerk:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    var _id = (int)param[0];
                    // Passes param[0], truncated to int, to ClerkAdd.
                    SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkAdd(_id);
                    break;
                }

            case EnumEffect.ApartmentGarbageClear:
                {
                    // With a param, param[0] is subtracted from garbage without being limited
                    // here, so 3 minus 5 stores -2. With no param, garbage is set to 0.
                    if (param.Length != 0)
                    {
                        SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._garbage -= param[0];
                    }
                    else
                    {
                        SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._garbage = 0;
                    }
                    // Each area of the rendered apartment then refreshes its garbage display, so
                    // the view matches the new amount.
                    foreach (var _area in SingletonMonoBehaviour<GameRenderManager>.Instance._apartment._areas)
                    {
                        _area.Value.RefreshGarbage();
                    }
                    break;
                }

            case EnumEffect.UnlockWorkPosition:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    var _type = (ApartmentData.WorkType)(int)param[0];
                    // The type is added only when absent, so repeating the effect creates no
                    // duplicates.
                    if (false == SingletonMonoBehaviour<GameManager>.Instance.game._avaliableWorks.Contains(_type))
                    {
                        SingletonMonoBehaviour<GameManager>.Instance.game._avaliableWorks.Add(_type);
                    }
                    break;
                }

            case EnumEffect.UnlockWorldMap:
                {
                    // Takes no params. It sets the game's world-map flag and also tells the Hall
                    // area, cast to ApartmentAreaHall, to show the map.
                    SingletonMonoBehaviour<GameManager>.Instance.game._worldMap = true;
                    (SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.GetArea(EnumArea.Hall) as ApartmentAreaHall).SetWorldMap(true);
                    break;
                }

            case EnumEffect.UnlockLodgerWish:
                {
                    if (param.Length == 0)
                    {
                        break;
                    }
                    // Works from the lodger record rather than a current lodger, so any id that
                    // LodgerRecordGet returns a record for is accepted. The wish is set to Active
                    // and the dream effect is shown for that record.
                    AgentLodgerRecordData _record = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerRecordGet((int)param[0], false);
                    if (_record == null)
                    {
                        break;
                    }
                    _record._wish = AgentLodgerData.LodgerWish.Active;

                    SingletonMonoBehaviour<UIManager>.Instance.ShowDreamEffect(_record);
                    break;
                }

            default:
                // Any effect without a case logs an error naming it and changes nothing.
                DebugManager.DebugError($"Effect missing : {effect}");
                break;
        }
    }
}
