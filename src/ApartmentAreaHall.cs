/*
 * Extends the area for the hall with an hourglass driven by the game clock, a marker showing the
 * coffee area is in use, and a soul mode used while money is negative. Start caches the night
 * state and turns soul mode on when money is already below zero. Each LateUpdate flips the
 * hourglass when day turns to night or back, scales the sand from the time of day, and updates the
 * coffee marker.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ApartmentAreaHall : ApartmentArea
{
    public List<GameObject> _objDisableInSoul;
    public List<GameObject> _objEnableInSoul;
    public GameObject _worldMapAccess;
    
    public GameObject _sandGO;
    public Transform _sandTop;
    public Transform _sandBottom;
    public Transform _sandGlass;

    public GameObject _coffeeUsing;

    protected int _hourSeconds;
    protected bool _lastTimeIsNight;

    private void Start()
    {
        // Seconds per hour, used by the sand rate formulas in LateUpdate.
        _hourSeconds = 3600;
        _lastTimeIsNight = GameManager.Instance.game._time.IsNight;
        if (GameManager.Instance.game.Money < 0)
        {
            OnChangeToSoul(true);
        }
    }

    private void LateUpdate()
    {
        bool currentIsNight = GameManager.Instance.game._time.IsNight;
        if (_lastTimeIsNight != currentIsNight)
        {
            ChangeSandGlass();
            _lastTimeIsNight = currentIsNight;
        }
        // By day, with TodaySeconds 7200 the rate is (7200 - 3600) / 10800 = 1/3. At night, hour 0
        // uses (TodaySeconds + 3600) / 7200, so 0 s gives 0.5; other night hours use (TodaySeconds
        // - 14400) / 7200.
        float rate = 0;
        if (!currentIsNight)
        {
            rate = (GameManager.Instance.game._time.TodaySeconds - _hourSeconds) / (3f * _hourSeconds);
        }
        else
        {
            if (GameManager.Instance.game._time.Hour == 0)
            {
                rate = (GameManager.Instance.game._time.TodaySeconds + _hourSeconds) / (2f * _hourSeconds); 
            }
            else
            {
                rate = (GameManager.Instance.game._time.TodaySeconds - 4f * _hourSeconds) / (2f * _hourSeconds);
            }
        }
        // A rate of 1/3 gives a top height of 18.5 * 2/3 ≈ 12.3 and a bottom height of 20 * 1/3 ≈
        // 6.7; the rate is not clamped.
        _sandTop.localScale = new Vector3(20, 18.5f * (1f - rate), 1);
        _sandBottom.localScale = new Vector3(20, 20 * rate, 1);

        // The marker is shown only while a coffee story is active and at least one lodger is in
        // the Coffee area.
        if (GameManager.Instance.game.Apartment._activedCoffeeStory != 0)
        {
            bool using_ = false;
            foreach (var kv in GameManager.Instance.game.Apartment.GetAllLodgers())
            {
                if (kv.Value._areaCurrent == EnumArea.Coffee)
                {
                    using_ = true;
                    break;
                }
            }
            Utility.SetActive(_coffeeUsing, using_);
        }
        else
        {
            Utility.SetActive(_coffeeUsing, false);
        }
    }

    [ContextMenu("Change")]
    protected void ChangeSandGlass()
    {
        // Starts upside down and tweens back to upright over one second with DOTween.
        _sandGlass.localEulerAngles = new Vector3(0, 0, 180);
        _sandGlass.DOLocalRotate(Vector3.zero, 1);
    }

    /// <summary>
    /// The world map access and the hourglass are updated only while money is not negative; the
    /// hourglass is visible from tutorial step 2.
    /// </summary>
    public override void Show()
    {
        base.Show();

        // 沙漏
        if (GameManager.Instance.game.Money >= 0)
        {
            SetWorldMap(GameManager.Instance.game._worldMap);
            Utility.SetActive(_sandGO, GameManager.Instance.game._tutorialStep >= 2);
        }
    }

    // 切换魂种
    public void OnChangeToSoul(bool toSoul)
    {
        // The two object lists are switched in opposite directions, and the apartment UI is hidden
        // while soul mode is on.
        foreach (var v in _objDisableInSoul)
        {
            v.SetActive(!toSoul);
        }
        foreach (var v in _objEnableInSoul)
        {
            v.SetActive(toSoul);
        }

        // 钱为负了， 不能操作了
        if (toSoul)
        {
            UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Apartment);
        }
        else
        {
            UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Apartment);
        }
    }

    public void SetWorldMap(bool enable)
    {
        _worldMapAccess.SetActive(enable);
    }

    public void OnBananaGameClick()
    {
        GameManager.Instance.PlaySmallGameBanana();
    }
}
