/*
 * Keeps serializable apartment history: thief and clean event counters, required-day counters, a
 * first-gift flag and a duplicate-free list of placed item IDs, which is checked against the
 * configured modules from LuaManager.
 */
using System.Collections.Generic;

[System.Serializable]
public class ApartmentRecordData
{
    public int _totalThiefEvents;
    public List<int> _periodThiefEvent;
    public List<int> _periodCleanEvent;
    public int _emptyRoomRequiredDays;
    public int _specificRoomRequiredDays;
    public List<int> _placedItems;

    public bool _firstGift;

    public ApartmentRecordData()
    {
        _periodThiefEvent = new List<int>();
        _periodCleanEvent = new List<int>();
        _placedItems = new List<int>();
    }

    /// <summary>
    /// Recreates the list if it is null after deserialization and ignores an item already recorded,
    /// so each ID is stored once.
    /// </summary>
    public void RecordPlaceItem(int item)
    {
        if (_placedItems == null)
        {
            _placedItems = new List<int>();
        }
        if (_placedItems.Contains(item))
        {
            return;
        }
        _placedItems.Add(item);
    }

    public bool IsItemPlaced(int item)
    {
        if (_placedItems == null)
        {
            return false;
        }
        return _placedItems.Contains(item);
    }

    /// <summary>
    /// Level is 1-based (items[level - 1]); true only when every configured module's item for that
    /// level is placed, e.g. 3 of 3.
    /// </summary>
    public bool IsAllLevelItemsPlaced(int level)
    {
        if (_placedItems == null)
        {
            return false;
        }
        int num = 0;
        foreach (LuaManager.CfgModule cfgModule in SingletonMonoBehaviour<LuaManager>.Instance._cfgModule)
        {
            if (_placedItems.Contains(cfgModule.items[level - 1]))
            {
                num++;
            }
        }
        // With no configured modules the count is 0 == 0, so this returns true.
        return num == SingletonMonoBehaviour<LuaManager>.Instance._cfgModule.Count;
    }
}
