/*
 * Runs the exploration loop: a car arrives and waits while cats and equips are assigned, then
 * departs as a travelling ExploreCarData. Once the tutorial is finished, Continue drives
 * everything from elapsed time, alternating arrival and departure through _timer and counting down
 * each travelling car's minutes until it settles. Settling may lose one cat and frees the rest
 * from work; CarReward then turns settled cars into bag items, a possible new area card and a lost
 * cat's name. _onCarLeft and _onCarCame fire after each departure and arrival.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ExploreData
{
  /// <summary>
  /// One departed car: configured car ID, destination area, remaining travel minutes, copies of the
  /// assigned cats and equips, a lost cat's name and whether it has settled.
  /// </summary>
  [Serializable]
  public class ExploreCarData
  {
    public int id;
    public int area;
    public int minutes;
    public List<int> cats;
    public List<int> equips;
    public string lostCat;
    public bool settled;
  }

  public bool _tutorialFinished;
  public int _currentCar;
  public TimeData _timer;
  public List<int> _cats;
  public List<int> _equips;
  public int _exploreTimes;
  public List<ExploreCarData> _cars;

  [NonSerialized]
  public System.Action _onCarLeft;

  [NonSerialized]
  public System.Action _onCarCame;

  /// <summary>
  /// Returns early when no GameManager exists, leaving the lists and timer null; otherwise the
  /// first countdown is the explore interval with no car waiting, so the first expiry calls
  /// CarCome.
  /// </summary>
  public ExploreData()
  {
    if (!SingletonMonoBehaviour<GameManager>.Exists)
      return;
    _cars = new List<ExploreCarData>();
    _cats = new List<int>();
    _equips = new List<int>();
    _timer = new TimeData(0, 0, 0, 0, SingletonMonoBehaviour<LuaManager>.Instance._cfgExplore.interval, 0);
  }

  public void Continue(TimeData timeChanged)
  {
    if (!_tutorialFinished)
      return;
    int second = timeChanged.Second;
    // Elapsed seconds can span several expiries: with 30 s left and 100 s elapsed, the timer
    // expires and the remaining 70 s are applied to the next timer.
    while (second > 0)
    {
      int totalSeconds = _timer.TotalSeconds;
      // Elapsed time exactly equal to the remainder counts as an expiry.
      if (second < totalSeconds)
      {
        _timer.AddSecond(-second);
        second = 0;
      }
      else
      {
        second -= totalSeconds;
        // A positive _currentCar means a car is waiting, so expiry sends it away and restarts the
        // interval; otherwise a car arrives.
        if (_currentCar > 0)
        {
          CarLeave();
          _timer = new TimeData(0, 0, 0, 0, SingletonMonoBehaviour<LuaManager>.Instance._cfgExplore.interval, 0);
        }
        else
        {
          CarCome();
          // Read after CarCome has set _currentCar, so the wait comes from the car that just
          // arrived.
          _timer = new TimeData(0, 0, 0, 0, SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreCar(_currentCar).wait, 0);
        }
      }
    }
    // Iterates backwards over unsettled cars: a car whose minutes are already zero or below
    // settles at once, and others lose the elapsed minutes and settle when they reach zero.
    for (int index = _cars.Count - 1; index >= 0; --index)
    {
      if (!_cars[index].settled)
      {
        if (_cars[index].minutes > 0)
        {
          _cars[index].minutes -= timeChanged.Minute;
          if (_cars[index].minutes <= 0)
            CarSettle(_cars[index]);
        }
        else
          CarSettle(_cars[index]);
      }
    }
  }

  /// <summary>
  /// A clerk counts as exploring while assigned to the waiting car or riding any car that has not
  /// settled.
  /// </summary>
  public bool IsClerkExploring(int clerk)
  {
    if (_cats.Contains(clerk))
      return true;
    foreach (ExploreCarData current in _cars)
    {
      if (!current.settled && current.cats.Contains(clerk))
        return true;
    }
    return false;
  }

  /// <summary>
  /// Only a car carrying at least one cat departs and counts toward _exploreTimes; in every case
  /// the waiting car, cats and equips are cleared and _onCarLeft fires.
  /// </summary>
  public void CarLeave()
  {
    if (_cats.Count > 0)
    {
      ExploreCarData exploreCarData = new ExploreCarData();
      exploreCarData.id = _currentCar;
      exploreCarData.cats = new List<int>(_cats);
      exploreCarData.equips = new List<int>(_equips);
      exploreCarData.area = 0;
      LuaManager.CfgExploreCar cfgExploreCar = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreCar(_currentCar);
      List<LuaManager.CfgExploreCar.TargetData> targetDataList = new List<LuaManager.CfgExploreCar.TargetData>();
      float timePercent = 0.0f;
      int timeChange = 0;
      // The first ReachArea effect fixes the destination and stops later area-weight changes from
      // being collected; time changes and percentages add up across all equips.
      foreach (int equip in exploreCarData.equips)
      {
        foreach (LuaManager.CfgExploreEquip.EffectData effectData in SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreEquip(equip).effectData)
        {
          switch (effectData.type)
          {
            case EnumExploreEffect.ReachArea:
              if (exploreCarData.area == 0)
              {
                exploreCarData.area = (int)effectData.param[0];
              }
              break;
            case EnumExploreEffect.ChangeAreaWeight:
              if (exploreCarData.area == 0)
              {
                LuaManager.CfgExploreCar.TargetData targetData = new LuaManager.CfgExploreCar.TargetData();
                targetData.area = (int)effectData.param[0];
                targetData.weight = effectData.param[1];
                targetDataList.Add(targetData);
              }
              break;
            case EnumExploreEffect.ChangeTime:
              timeChange += (int)effectData.param[0];
              break;
            case EnumExploreEffect.ChangeTimePercent:
              timePercent += effectData.param[0];
              break;
          }
        }
      }
      // Without a fixed area, the destination is drawn from the car's targets with the collected
      // weight changes applied.
      if (exploreCarData.area == 0)
        exploreCarData.area = cfgExploreCar.GetRandomTargetArea(targetDataList).area;
      // Travel minutes are distance / speed * 5, truncated, then scaled by the summed percent and
      // shifted by the flat change: distance 60 and speed 10 give 30, a percent of -0.2 makes it
      // 24, and a timeChange of 5 makes it 29.
      exploreCarData.minutes = (int)(SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreArea(exploreCarData.area).distance / cfgExploreCar.speed * 5f);
      exploreCarData.minutes += (int)(exploreCarData.minutes * timePercent);
      exploreCarData.minutes += timeChange;
      _cars.Add(exploreCarData);
      ++_exploreTimes;
    }
    _currentCar = 0;
    _cats.Clear();
    _equips.Clear();
    if (_onCarLeft == null)
      return;
    _onCarLeft.Invoke();
  }

  /// <summary>
  /// The car is drawn by configured weight, but until the tutorial is finished it is always car 1;
  /// leftover cats and equips are cleared.
  /// </summary>
  public void CarCome()
  {
    _currentCar = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreCarByWeight();
    if (!_tutorialFinished)
      _currentCar = 1;
    _cats.Clear();
    _equips.Clear();
    if (_onCarCame == null)
      return;
    _onCarCame.Invoke();
  }

  /// <summary>
  /// With the area's lost probability, one random cat with an ID below 100 is lost: its name is
  /// recorded, it leaves the car and it is removed from the clerks. Every remaining cat goes back
  /// to no work, and the car is marked settled.
  /// </summary>
  private void CarSettle(ExploreCarData car)
  {
    if (Utility.RandomValid(SingletonMonoBehaviour<GameManager>.Instance.random, 0.0f, 1f, SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreArea(car.area).lost))
    {
      List<int> intList = new List<int>();
      foreach (int cat in car.cats)
      {
        if (cat < 100)
          intList.Add(cat);
      }
      if (intList.Count > 0)
      {
        int lost = intList[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, intList.Count)];
        car.lostCat = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet(lost).Name;
        car.cats.Remove(lost);
        SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkRemove(lost);
      }
    }
    foreach (int cat in car.cats)
      SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet(cat).SetWork(ApartmentData.WorkType.None);
    car.settled = true;
  }

  public class ExploreRewardData
  {
    public BagItemData.Type type;
    public int id;

    public ExploreRewardData(BagItemData.Type type, int id)
    {
      this.type = type;
      this.id = id;
    }
  }

  public List<ExploreRewardData> CarReward(out int car, out string lost)
  {
    List<ExploreRewardData> exploreRewardDataList = new List<ExploreRewardData>();
    lost = null;
    car = 0;
    // When IsTutorial(69) is true and IsTutorial(54) is false, a fixed reward replaces the normal
    // one: card 1 and gift 41 go into the bag, only the gift is listed, car is set to 1, and the
    // first car is removed whether settled or not, with its cats freed.
    if (SingletonMonoBehaviour<GameManager>.Instance.IsTutorial(69) && !SingletonMonoBehaviour<GameManager>.Instance.IsTutorial(54))
    {
      car = 1;
      SingletonMonoBehaviour<GameManager>.Instance.game._bag.ChangeBagItem(BagItemData.Type.Card, 1, 1);
      exploreRewardDataList.Add(new ExploreRewardData(BagItemData.Type.Gift, 41));
      SingletonMonoBehaviour<GameManager>.Instance.game._bag.ChangeBagItem(BagItemData.Type.Gift, 41, 1);
      if (_cars.Count > 0)
      {
        foreach (int cat in _cars[0].cats)
          SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet(cat).SetWork(ApartmentData.WorkType.None);
        _cars.RemoveAt(0);
      }
      return exploreRewardDataList;
    }
    // Each settled car gives one reward per cat plus a random extra per cat from Utility.Random(2,
    // 4): 2 cats with extras 2 and 3 give 2 + 5 = 7 rewards.
    for (int index = _cars.Count - 1; index >= 0; --index)
    {
      if (_cars[index].settled)
      {
        int rewardCount = _cars[index].cats.Count;
        for (int i = 0; i < _cars[index].cats.Count; ++i)
          rewardCount += Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 2, 4);
        LuaManager.CfgExploreArea cfgExploreArea = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreArea(_cars[index].area);
        for (int i = 0; i < rewardCount; ++i)
        {
          LuaManager.CfgExploreArea.RewardData randomReward = cfgExploreArea.GetRandomReward(new List<LuaManager.CfgExploreArea.RewardData>());
          SingletonMonoBehaviour<GameManager>.Instance.game._bag.ChangeBagItem(randomReward.type, randomReward.ID, 1);
          exploreRewardDataList.Add(new ExploreRewardData(randomReward.type, randomReward.ID));
        }
        // The area card is given only if none is held, and car then reports that area. With
        // several settled cars, car and lost keep the values of the last one processed, which is
        // the lowest index.
        if (SingletonMonoBehaviour<GameManager>.Instance.game._bag.GetBagItemAmount(BagItemData.Type.Card, _cars[index].area) == 0)
        {
          SingletonMonoBehaviour<GameManager>.Instance.game._bag.ChangeBagItem(BagItemData.Type.Card, _cars[index].area, 1);
          car = _cars[index].area;
        }
        lost = _cars[index].lostCat;
        _cars.RemoveAt(index);
      }
    }
    return exploreRewardDataList;
  }

  /// <summary>
  /// These four methods edit only the waiting car's assignment; Add allows duplicates and Remove
  /// drops the first match.
  /// </summary>
  public void AddCat(int clerkID)
  {
    _cats.Add(clerkID);
  }

  public void RemoveCat(int clerkID)
  {
    _cats.Remove(clerkID);
  }

  public void AddEquip(int equip)
  {
    _equips.Add(equip);
  }

  public void RemoveEquip(int equip)
  {
    _equips.Remove(equip);
  }
}
