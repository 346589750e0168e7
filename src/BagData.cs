/*
 * Holds the inventory as five lists of BagItemData: fragments keyed by type and ID, and gifts,
 * equips, dresses and cards keyed by ID within their own list. Amount changes add to an existing
 * entry, remove it when the total falls to zero or below, and create a new entry only for a
 * positive amount. GetReward routes a reward to the bag, the apartment's clerks or income, and the
 * thief helpers take one random gift or equip.
 */
using System.Collections.Generic;

[System.Serializable]
public class BagData
{
    public List<BagItemData> _fragments;
    public List<BagItemData> _gifts;
    public List<BagItemData> _equips;
    public List<BagItemData> _dresses;
    public List<BagItemData> _cards;

    public BagData()
    {
        _fragments = new List<BagItemData>();
        _gifts = new List<BagItemData>();
        _equips = new List<BagItemData>();
        _dresses = new List<BagItemData>();
        _cards = new List<BagItemData>();
    }

    /// <summary>
    /// Fragments of different types can share an ID, so both type and ID identify an entry.
    /// </summary>
    public void ChangeFragment(BagItemData.Type type, int id, int amount)
    {
        for (int i = 0; i < _fragments.Count; i++)
        {
            if (_fragments[i]._type == type && _fragments[i]._id == id)
            {
                _fragments[i]._amount += amount;
                if (_fragments[i]._amount <= 0)
                {
                    _fragments.RemoveAt(i);
                }
                else if (_fragments[i]._amount >= StaticData.COMPOSE_COST[(int)type])
                {
                    // A stack that reaches its type's compose cost moves to the front: e.g. at
                    // index 3 it is inserted at 0, which pushes the old slot to index 4, and that
                    // slot is then removed.
                    _fragments.Insert(0, _fragments[i]);
                    _fragments.RemoveAt(i + 1);
                }
                return;
            }
        }
        // A zero or negative change to a fragment that is not held is ignored.
        if (amount > 0)
        {
            _fragments.Add(new BagItemData() { _type = type, _id = id, _amount = amount });
        }
    }

    /// <summary>
    /// Picks the list for the type, recreating it if it is null after deserialization.
    /// </summary>
    public void ChangeBagItem(BagItemData.Type type, int id, int amount)
    {
        List<BagItemData> list = null;
        switch (type)
        {
            case BagItemData.Type.Gift:
                if (_gifts == null)
                {
                    _gifts = new List<BagItemData>();
                }
                list = _gifts;
                break;
            case BagItemData.Type.Equip:
                if (_equips == null)
                {
                    _equips = new List<BagItemData>();
                }
                list = _equips;
                break;
            case BagItemData.Type.Dress:
                if (_dresses == null)
                {
                    _dresses = new List<BagItemData>();
                }
                list = _dresses;
                break;
            case BagItemData.Type.Card:
                if (_cards == null)
                {
                    _cards = new List<BagItemData>();
                }
                list = _cards;
                break;
            default:
                break;
        }
        // Types without a list, such as Clerk or Banana, get a local list, so the change is not
        // stored in the bag.
        if (list == null)
        {
            list = new List<BagItemData>();
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i]._id == id)
            {
                list[i]._amount += amount;
                if (list[i]._amount <= 0)
                {
                    list.RemoveAt(i);
                }
                return;
            }
        }
        if (amount > 0)
        {
            list.Add(new BagItemData() { _type = type, _id = id, _amount = amount });
        }
    }

    /// <summary>
    /// Puts one reward where it belongs: a clerk joins, bag items go to the bag, bananas are
    /// income. Other types are not kept.
    /// </summary>
    public void GetReward(BagItemData reward)
    {
        switch (reward._type)
        {
            case BagItemData.Type.Clerk:
                SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkAdd(reward._id);
                break;
            case BagItemData.Type.Gift:
            case BagItemData.Type.Equip:
            case BagItemData.Type.Dress:
                ChangeBagItem(reward._type, reward._id, reward._amount);
                break;
            case BagItemData.Type.Banana:
                SingletonMonoBehaviour<GameManager>.Instance.game.Income(reward._amount);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns 0 when no fragment matches both type and ID.
    /// </summary>
    public int GetFragmentAmount(BagItemData.Type type, int id)
    {
        foreach (BagItemData data in _fragments)
        {
            if (data._type == type && data._id == id)
            {
                return data._amount;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns 0 for a type without a list, a null list or an ID that is not held.
    /// </summary>
    public int GetBagItemAmount(BagItemData.Type type, int id)
    {
        List<BagItemData> list = null;
        switch (type)
        {
            case BagItemData.Type.Gift:
                list = _gifts;
                break;
            case BagItemData.Type.Equip:
                list = _equips;
                break;
            case BagItemData.Type.Dress:
                list = _dresses;
                break;
            case BagItemData.Type.Card:
                list = _cards;
                break;
            default:
                break;
        }
        if (list != null)
        {
            foreach (BagItemData data in list)
            {
                if (data._id == id)
                {
                    return data._amount;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Picks a random gift entry using the game's shared random source, removes one unit of it and
    /// returns its ID, or returns 0 when there are no gifts.
    /// </summary>
    public int ThiefGift()
    {
        if (_gifts.Count == 0)
        {
            return 0;
        }
        int id = _gifts[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, _gifts.Count)]._id;
        ChangeBagItem(BagItemData.Type.Gift, id, -1);
        return id;
    }

    /// <summary>
    /// Same as ThiefGift, applied to the equips list.
    /// </summary>
    public int ThiefEquip()
    {
        if (_equips.Count == 0)
        {
            return 0;
        }
        int id = _equips[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, _equips.Count)]._id;
        ChangeBagItem(BagItemData.Type.Equip, id, -1);
        return id;
    }
}
