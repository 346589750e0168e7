/*
 * Drives the panel shown over a single apartment room: it loads the room's lodger, shows their
 * satisfaction, and lets the player either drag gifts from a scrolling bag list onto the lodger or
 * check the lodger out. Open reads the room, sets each button and hint, wires the gift list to
 * OnGiftUpdate, hides the money bar and lowers the music. OnBackClick undoes the money bar and
 * music changes. Gift list items forward their drag events to BeginDrag, Drag and EndDrag in that
 * order; these share the floating _dragItem and turn the current area's dragging off and back on.
 * Update keeps the leave and gift buttons in step with the lodger's state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
public class UILivingRoomBack : UIBaseFullRect
{
    public GameObject _satisfication;
    public Image _face;
    public Image _progress;
    public Sprite _angry;
    public Sprite _normal;
    public Sprite _happy;

    public GameObject _giftPanel;
    public GameObject _giftBtn;
    public GameObject _leaveBtn;

    /// <summary>
    /// Recycling gift list whose items are filled by OnGiftUpdate, one per entry of _gifts.
    /// </summary>
    public UIScrollView2 _giftScroll;
    /// <summary>
    /// Floating icon that follows the pointer during a gift drag; its outline copy being visible
    /// marks a valid drop.
    /// </summary>
    public UILivingRoomBackDragItem _dragItem;
    /// <summary>
    /// Hint shown until the first gift has been given, tracked by Record._firstGift.
    /// </summary>
    public GameObject _dragEffect;

    /// <summary>
    /// Index of the room shown, kept so OnLeaveClick can look the room up again.
    /// </summary>
    protected int _roomIndex = 0;
    /// <summary>
    /// Bag gift list read in Open; scroll item indexes index into it.
    /// </summary>
    protected List<BagItemData> _gifts;
    protected AgentLodgerData _lodger = null;
    /// <summary>
    /// True while the lodger is asleep; Update clears it and shows the gift button once they wake.
    /// </summary>
    protected bool _sleeping = false;
    protected ApartmentAreaLiving _areaLiving = null;
    /// <summary>
    /// Living area from the apartment, fetched on first use and cached; it stays null, and is
    /// fetched again next time, if the area is not an ApartmentAreaLiving.
    /// </summary>
    protected ApartmentAreaLiving areaLiving
    {
        get
        {
            if (null == _areaLiving)
            {
                _areaLiving = SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.GetArea(EnumArea.Living) as ApartmentAreaLiving;
            }
            return _areaLiving;
        }
    }
    protected float _coef = 1;
    private void Awake()
    {
        // Scales screen pixels to a space where the screen width is 1080 units, e.g. Screen.width
        // 540 gives 2, so a pointer x of 270 becomes 540.
        _coef = 1080f / (float)Screen.width;
    }

    /// <summary>
    /// Greatest distance, in the scaled units, between the dragged gift and the lodger for a drop
    /// to count.
    /// </summary>
    public float _validDistance = 50;
    
    void Update()
    {
        // Same leave-button rule as in Open, rechecked every frame so the button appears as soon
        // as the lodger's wish finishes.
        Utility.SetActive(_leaveBtn, (_lodger != null) && (_lodger._wish == AgentLodgerData.LodgerWish.Finish) && ((int)_lodger._areaCurrent > 100));
        if (_sleeping)
        {
            // Clearing _sleeping makes this run once per wake-up.
            if (!_lodger.IsSleep)
            {
                _sleeping = false;
                Utility.SetActive(_giftBtn, true);
            }
        }
    }
    public override void Open(params object[] param)
    {
        base.Open(param);

        // Reset so a reused panel does not keep the previous room's lodger.
        _lodger = null;
        // param[0] is expected to be the ApartmentRoomData; a Lodger of 0 or less leaves the room
        // without a lodger.
        if (param.Length > 0)
        {
            ApartmentRoomData room = param[0] as ApartmentRoomData;
            _roomIndex = room.Index;
            if (room.Lodger > 0)
            {
                _lodger = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(room.Lodger);
            }
        }
        if (null != _lodger)
        {
            SingletonMonoBehaviour<GameRenderManager>.Instance.ShowLodgerItems(_lodger.templateID, _lodger._wishLevel);
            // A lodger in the Wish state gets a hint, with different wording for template 6.
            if (_lodger.state == AgentLodgerData.State.Wish)
            {
                if (_lodger.templateID != 6)
                {
                    SingletonMonoBehaviour<UIManager>.Instance.ShowHint(_lodger.Name + "正在心愿旅行呢~");
                }
                else
                {
                    SingletonMonoBehaviour<UIManager>.Instance.ShowHint(_lodger.Name + "正在接受改造呢~");
                }
            }
        }
        else
        {
            // An empty room gets template 0, level 0, the same call Hide makes.
            SingletonMonoBehaviour<GameRenderManager>.Instance.ShowLodgerItems(0, 0);
        }
        Utility.SetActive(_leaveBtn, (_lodger != null) && (_lodger._wish == AgentLodgerData.LodgerWish.Finish) && ((int)_lodger._areaCurrent > 100));
        _gifts = SingletonMonoBehaviour<GameManager>.Instance.game._bag._gifts;

        // Remembered so Update can re-show the gift button when the lodger wakes.
        _sleeping = _lodger != null && _lodger.IsSleep;
        // Gifts can be given only to a present lodger who has not checked out and is not asleep.
        Utility.SetActive(_giftBtn, (_lodger != null && _lodger.state != AgentLodgerData.State.CheckOut && !_lodger.IsSleep));
        Utility.SetActive(_giftPanel, false);
        // The drag hint also needs the lodger's area above 100, the same test Drag uses before it
        // looks for a drop target.
        Utility.SetActive(_dragEffect, (!SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record._firstGift) && (SingletonMonoBehaviour<GameManager>.Instance.game._bag._gifts.Count > 0) && (_lodger != null && _lodger.state != AgentLodgerData.State.CheckOut && !_lodger.IsSleep && (int)_lodger._areaCurrent>100));

        // OnGiftUpdate fills each item; Reload then sizes the list to the current gift count.
        _giftScroll.Init(OnGiftUpdate);
        _giftScroll.Reload(_gifts.Count);

        // The money bar stays hidden while this panel is up; OnBackClick shows it again.
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Money, UIManager.CanvasType.CanvasTop);

        ShowSatisfication();

        // Music is lowered here and set back to 0.5 in OnBackClick.
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayMusicVolume = 0.35f;
    }
    public override void Hide()
    {
        base.Hide();

        // Clears the lodger items with the same 0, 0 call used for an empty room.
        SingletonMonoBehaviour<GameRenderManager>.Instance.ShowLodgerItems(0, 0);
    }
    public void OnLeaveClick()
    {
        // The room is looked up again by index rather than kept from Open, and nothing happens if
        // it no longer exists.
        ApartmentRoomData room = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetRoomData(_roomIndex);
        if (null == room)
        {
            return;
        }

        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "确定要给住客大人退房吗？", UIMessageBoxBtnStat.ok_cancel,
            new UIMessageBox.UIDialogCallBack((UIMessageBoxBtnStat stat) =>
            {

                // Only OK checks out; any other button state does nothing.
                if (stat == UIMessageBoxBtnStat.ok)
                {

                    // Order matters: the mini-game check gets the room's level and lodger, then
                    // the room is redrawn from a fresh ApartmentRoomData built from only index and
                    // level, then LodgerOut gets the lodger id still held by the captured room.
                    SingletonMonoBehaviour<GameManager>.Instance.PlaySmallGameCheck(room.Level, room.Lodger);
                    (SingletonMonoBehaviour<GameRenderManager>.Instance.ShowArea(EnumArea.Living, false) as ApartmentAreaLiving).ShowRoom(new ApartmentRoomData(room.Index, room.Level), true);// 重刷房间
                    SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerOut(room.Lodger);
                }

            }));
    }
    public void OnBackClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Back, false);
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.OnSceneChange();

        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Money, UIManager.CanvasType.CanvasTop);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.LivingRoomBack);
        // Returns the living area to its room list after this panel has been hidden.
        areaLiving.BackToLivingList();

        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayMusicVolume = 0.5f;
    }

    public void BeginDrag(int id)
    {
        // Both icon copies show the gift id; only the plain one starts visible, and Drag swaps to
        // the yellow outline copy when the icon is over the lodger.
        _dragItem._normal.Show(id);
        _dragItem._outline.Show(id);
        _dragItem._outline.GetComponent<OutlineEx>().OutlineColor = Color.yellow;
        _dragItem.gameObject.SetActive(true);
        Utility.SetActive(_dragItem._normal.gameObject, true);
        Utility.SetActive(_dragItem._outline.gameObject, false);
        // Scene dragging is turned off so moving a gift does not pan the area; EndDrag turns it
        // back on.
        SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.CurrentArea._draggable = false;
    }

    public void Drag(PointerEventData data)
    {
        // The pointer position scaled by _coef becomes the icon's anchored position, e.g. with
        // _coef 2 a touch at (100, 300) places it at (200, 600).
        float y = data.position.y * _coef;
        _dragItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(data.position.x * _coef, y);

        bool isOutline = false;
        // A target is looked for only when the lodger is in an area above 100 and awake, the same
        // conditions as the drag hint.
        if (_lodger != null && (int)_lodger._areaCurrent > 100 && !_lodger.IsSleep)
        {
            // Only the first active agent in the pool is tested; the loop breaks after it whether
            // or not it is in range.
            foreach (AgentRender v in SingletonMonoBehaviour<PoolManager>.Instance._agentPool)
            {
                if (v.gameObject.activeSelf)
                {
                    int templateID = v._data.templateID;
                    Vector3 wp = SingletonMonoBehaviour<GameRenderManager>.Instance._gameCamera.WorldToViewportPoint(v._texture.transform.position);
                    // Viewport x is scaled by 1080 and y by Screen.height times _coef, matching
                    // the pointer's scaled space: on a 540x960 screen (_coef 2) the viewport point
                    // (0.5, 0.5) becomes (540, 960).
                    if (Vector2.Distance(new Vector2(wp.x * 1080.0f, wp.y * Screen.height * _coef), _dragItem.GetComponent<RectTransform>().anchoredPosition) <= _validDistance)
                    {
                        isOutline = true;
                    }
                    break;
                }

            }
        }
        // Exactly one icon copy ends up visible; EndDrag reads the outline one to decide the drop.
        Utility.SetActive(_dragItem._normal.gameObject, !isOutline);
        Utility.SetActive(_dragItem._outline.gameObject, isOutline);
    }
    public void EndDrag(int id)
    {
        // Any finished drag, hit or miss, marks the first gift as done and removes the hint.
        if (!SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record._firstGift)
        {
            SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record._firstGift = true;
            _dragEffect.SetActive(false);
        }
        // Whether the outline copy was visible after the last Drag decides whether the drop gives
        // the gift.
        if (_dragItem._outline.gameObject.activeSelf)
        {
            // SendGift's result picks the reaction: 0 is neutral, above 0 liked and below 0
            // disliked, and each case sets the agent's words and a hint.
            int love = _lodger.SendGift(id);

            LuaManager.CfgGift cfg = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgGift(id);

            string words = null;
            if (love== 0)
            {
                words = SingletonMonoBehaviour<LuaManager>.Instance.GetGiftWordsNone();
                SingletonMonoBehaviour<UIManager>.Instance.ShowHint(string.Format("<color=red>{0:S}</color> 对 <color=red>{1:S}</color> 不怎么感兴趣", _lodger.Name, cfg.name));
            }
            else if (love > 0)
            {
                words = SingletonMonoBehaviour<LuaManager>.Instance.GetGiftWordsLike();
                SingletonMonoBehaviour<UIManager>.Instance.ShowHint(string.Format("<color=red>{0:S}</color> 看起来很喜欢 <color=red>{1:S}</color>", _lodger.Name, cfg.name));
            }
            else
            {
                words = SingletonMonoBehaviour<LuaManager>.Instance.GetGiftWordsHate();
                SingletonMonoBehaviour<UIManager>.Instance.ShowHint(string.Format("<color=red>{0:S}</color> 好像很讨厌 <color=red>{1:S}</color>", _lodger.Name, cfg.name));
            }
            // The words go to the first active agent, the same one Drag tests.
            foreach (AgentRender v in SingletonMonoBehaviour<PoolManager>.Instance._agentPool)
            {
                if (v.gameObject.activeSelf)
                {
                    v.ShowWords(words);
                    break;
                }
            }
            // One unit of the gift leaves the bag, then the list and the satisfaction bar are
            // redrawn.
            SingletonMonoBehaviour<GameManager>.Instance.game._bag.ChangeBagItem(BagItemData.Type.Gift, id, -1);
            _giftScroll.Refresh();
            ShowSatisfication();
        }
        // Runs after every drag, so a missed drop still hides the icon and restores area dragging.
        _dragItem.gameObject.SetActive(false);
        SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.CurrentArea._draggable = true;
    }

    public void ShowSatisfication()
    {
        // The bar stays hidden with no lodger, with a lodger in the NewCome state, or with a
        // tutorial step below 27.
        if (null == _lodger || _lodger.state == AgentLodgerData.State.NewCome || SingletonMonoBehaviour<GameManager>.Instance.game._tutorialStep < 27)
        {
            Utility.SetActive(_satisfication, false);
            return;
        }

        // At 30 or less the face is angry, at 70 or more happy, and normal in between; the bar's x
        // scale is satisfaction/100, so 45 shows the normal face and a bar at 0.45 width.
        float satisfaction = _lodger.Satisfaction;
        if (satisfaction <= 30)
        {
            _face.sprite = _angry;
        }
        else if (satisfaction >= 70)
        {
            _face.sprite = _happy;
        }
        else
        {
            _face.sprite = _normal;
        }
        _progress.color = StaticData.GetSatisficationColor(satisfaction);
        _progress.transform.localScale = new Vector3(satisfaction / 100f, 1, 1);
        Utility.SetActive(_satisfication, true);
    }
    /// <summary>
    /// Item callback for _giftScroll: on the init pass or past the end of _gifts it hides the item
    /// and returns false; otherwise it shows the gift and stamps its id on the item's drag handler.
    /// </summary>
    private bool OnGiftUpdate(bool init, int index, GameObject item)
    {
        if (init || index >= _gifts.Count)
        {
            item.SetActive(false);
            return false;
        }
        item.GetComponent<UIGiftInfo>().Show(_gifts[index]._id);
        item.GetComponent<UILivingRoomBackDrag>()._id = _gifts[index]._id;
        item.SetActive(true);
        return true;
    }
}
