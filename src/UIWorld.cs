/*
 * Drives the world map screen: an occupancy label per apartment slot, night overlays switched
 * every frame, and a cat boat animation. Open picks the boat RectTransform (_boat) from the save's
 * NFC id, then either docks it with a bobbing tween or parks it at _boatOutPos. CallCatBoat and
 * the summon branch of OnBoatButtonClick reset _pathIndex and start DoTween, which chains jump
 * tweens through _path and re-enables the boat button at the end. The boat state lives in
 * GameManager.Instance.game._catBoat.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class UIWorld : UIBaseFullRect
{
    public GameObject[] _apartments;
    public GameObject _boatButton;
    public GameObject _imageButton;
    public GameObject _night;
    public RectTransform _boatNormal;
    public RectTransform _boatPlus;
    public GameObject _boatNormalNight;
    public GameObject _boatPlusNight;

    #region Boat

    /// <summary>
    /// Waypoints in anchored coordinates, visited in order by DoTween; the list must hold at least
    /// one point before a trip starts, or _path[0] is out of range.
    /// </summary>
    public List<Vector2> _path;
    public float _jumpPower;
    public int _jumpNum;
    public float _duration;

    /// <summary>
    /// Either _boatNormal or _boatPlus. Only Open and CallCatBoat assign it, so the summon branch
    /// of OnBoatButtonClick needs Open to have run first.
    /// </summary>
    protected RectTransform _boat;
    protected Vector2 _boatOutPos = new Vector2(-710, -410);
    /// <summary>
    /// Index of the next waypoint; it is reset to 0 before each trip and advanced in DoTween's
    /// completion callback.
    /// </summary>
    private int _pathIndex = 0;

    #endregion

    private void Update()
    {
        // Checked every frame, so the night overlay and both night boat layers follow the game
        // clock without any event.
        if (GameManager.Instance.game._time.IsNight)
        {
            Utility.SetActive(_night, true);
            Utility.SetActive(_boatNormalNight, true);
            Utility.SetActive(_boatPlusNight, true);

        }
        else
        {
            Utility.SetActive(_night, false);
            Utility.SetActive(_boatNormalNight, false);
            Utility.SetActive(_boatPlusNight, false);
        }

    }

    public override void Open(params object[] param)
    {
        base.Open(param);

        // Slots past the saved apartment count are hidden: with 2 saved apartments and 4 slots,
        // slots 2 and 3 are deactivated.
        for (int i = 0; i < _apartments.Length; i++)
        {
            if (i < GameManager.Instance.game._apartments.Count)
            {
                ApartmentData data = GameManager.Instance.game._apartments[i];
                // The label shows lodgers over rooms, e.g. 3 lodgers in 5 rooms reads 3/5.
                _apartments[i].GetComponentInChildren<Text>().text = data.GetAllLodgers().Count + "/" + data._rooms.Count;
                Utility.SetActive(_apartments[i], true);
            }
            else
            {
                Utility.SetActive(_apartments[i], false);
            }
        }

        // The boat data is created on first use, so none of the reads below see null.
        if (GameManager.Instance.game._catBoat == null)
        {
            GameManager.Instance.game._catBoat = new CatBoatData();
        }

        // A positive NFC id selects the upgraded boat; zero or a negative id uses the normal one.
        if (GameManager.Instance.game._catBoat._nfcID > 0)
        {
            _boat = _boatPlus;
            Utility.SetActive(_boatNormal.gameObject, false);
            Utility.SetActive(_boatPlus.gameObject, true);
        }
        else
        {
            _boat = _boatNormal;
            Utility.SetActive(_boatNormal.gameObject, true);
            Utility.SetActive(_boatPlus.gameObject, false);
        }

        _boat.DOKill();
        Utility.SetActive(_boatButton, true);

        if (GameManager.Instance.game._catBoat._appear || GameManager.Instance.game._catBoat._nfcID > 0)
        {
            // A docked boat bobs between y -553 and -543, half a second each way, with no end,
            // through a yoyo loop.
            _boat.anchoredPosition = new Vector2(13, -553);
            _boat.DOAnchorPosY(-543, 0.5f).SetLoops(-1, LoopType.Yoyo);
            Utility.SetActive(_imageButton, false);
        }
        else
        {
            _boat.anchoredPosition = _boatOutPos;
            // While the boat is away, the call prompt shows only after the interval has run out;
            // until then the boat button is hidden as well.
            if (GameManager.Instance.game._catBoat._intervalTime <= 0)
            {
                Utility.SetActive(_imageButton, true);
            }
            else
            {
                Utility.SetActive(_boatButton, false);
            }
        }

    }

    /// <summary>
    /// Unlike the summon branch of OnBoatButtonClick, this starts the trip without calling Appear.
    /// </summary>
    public void CallCatBoat()
    {
        if (GameManager.Instance.game._catBoat._nfcID > 0)
        {
            _boat = _boatPlus;
            Utility.SetActive(_boatNormal.gameObject, false);
            Utility.SetActive(_boatPlus.gameObject, true);
        }
        else
        {
            _boat = _boatNormal;
            Utility.SetActive(_boatNormal.gameObject, true);
            Utility.SetActive(_boatPlus.gameObject, false);
        }

        Utility.SetActive(_imageButton, false);
        Utility.SetActive(_boatButton, false);
        _boat.DOKill();
        _boat.anchoredPosition = _boatOutPos;
        _pathIndex = 0;
        DoTween();
    }

    public void OnBoatButtonClick()
    {
        if (GameManager.Instance.game._catBoat._appear || GameManager.Instance.game._catBoat._nfcID > 0)
        {
            if (GameManager.Instance.game._catBoat._payed)
            {
                UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.CatBoat, UIManager.CanvasType.CanvasTop);
            }
            else 
            {
                //新手期间，免费乘坐猫船
                if(GameManager.Instance.IsTutorial(62))
                {
                    UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.CatBoat, UIManager.CanvasType.CanvasTop);
                }else{
                    // NFC boats use the expensive fare config and all others the normal one. The
                    // dialog callback below captures this cost.
                    int cost = GameManager.Instance.game._catBoat._nfcID > 0 ? LuaManager.Instance.GetCfgCatBoatExpensive().cost : LuaManager.Instance.GetCfgCatBoatNormal().cost;
                    if (GameManager.Instance.game.Money < cost)
                    {
                        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage,
                            "要付"+ cost +"香蕉买票上船,没有足够的香蕉啊。", UIMessageBoxBtnStat.ok, null);
                    }
                    else 
                    {
                        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage,
                        "要付" + cost + "香蕉买票上船,购票吗？", UIMessageBoxBtnStat.ok_cancel, new UIMessageBox.UIDialogCallBack(stat =>
                        {
                            // Money is spent and the ticket marked paid only when the player
                            // confirms; cancelling changes neither.
                            if (stat == UIMessageBoxBtnStat.ok)
                            {
                                GameManager.Instance.game.Expend(cost);
                                GameManager.Instance.game._catBoat._payed = true;
                                UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.CatBoat, UIManager.CanvasType.CanvasTop);
                            }
                        }));
                    }
                }
            }
        }
        else
        {
            
            Utility.SetActive(_boatButton, false);
            GameManager.Instance.game._catBoat.Appear();
            _boat.DOKill();
            _boat.anchoredPosition = _boatOutPos;
            _pathIndex = 0;
            DoTween();
        }


    }

    private void DoTween()
    {
        // Each jump's completion starts the next jump, so 3 waypoints take 3 × _duration. After
        // the last one the boat stays at that point, with no bob tween, until Open runs again.
        _boat.DOJumpAnchorPos(_path[_pathIndex], _jumpPower, _jumpNum, _duration).onComplete = () =>
        {
            _pathIndex++;
            if (_pathIndex < _path.Count)
            {
                DoTween();
            }
            else
            {
                Utility.SetActive(_boatButton, true);
                Utility.SetActive(_imageButton, false);
            }
        };
    }
}
