/// <summary>
/// Tracks the cat boat's countdown and cargo. While _nfcID is positive the boat counts as appearing
/// and Amount reads and writes _nfcAmount instead of _amount. Continue counts _intervalTime down by
/// elapsed minutes; Appear sets it to int.MaxValue, which halts the countdown, and rolls _amount
/// from the CATBOAT_COUNT range. Disappear clears the paid flag, then either drops the NFC ID alone
/// or hides the boat and restarts the interval.
/// </summary>
[System.Serializable]
public class CatBoatData
{
    public int _intervalTime;
    public int _amount;
    public int _nfcAmount;
    public bool _appear;
    public bool _payed;
    public int _nfcID;

    public int Amount
    {
        get
        {
            if (_nfcID > 0)
            {
                return _nfcAmount;
            }
            return _amount;
        }
        set
        {
            if (_nfcID > 0)
            {
                _nfcAmount = value;
            }
            else
            {
                _amount = value;
            }
        }
    }

    public bool IsAppear
    {
        get
        {
            return _appear || _nfcID > 0;
        }
    }

    public void Continue(TimeData timeChanged)
    {
        _intervalTime -= timeChanged.Minute;
    }

    public void Appear()
    {
        _appear = true;
        _intervalTime = int.MaxValue;
        _amount = Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, SingletonMonoBehaviour<LuaManager>.Instance.GetCfgCatBoatNormal().CATBOAT_COUNT[0], SingletonMonoBehaviour<LuaManager>.Instance.GetCfgCatBoatNormal().CATBOAT_COUNT[1]);
    }

    public void Disappear()
    {
        _payed = false;
        if (_nfcID > 0)
        {
            _nfcID = 0;
            return;
        }
        _appear = false;
        _intervalTime = SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMisc.CATBOAT_INTERVAL;
    }
}
