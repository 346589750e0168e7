/*
 * Manages the apartment's living-room area. ShowRoom stores the room data and picks the area type
 * from the room level. It creates one ApartmentRoom prefab per level only when needed and caches
 * it in _rooms, shows the room matching the level, hides the others and opens the back UI unless
 * checkGame is set. While the area is enabled and has room data, the VisitDialog coroutine waits
 * for the room owner to arrive, then keeps playing short alternating dialogues between the owner
 * and a visiting lodger. OnMouseDown ignores clicks near the bottom of the screen while the gift
 * panel is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 公寓 - 居室区域
/// </summary>
public class ApartmentAreaLiving : ApartmentArea
{
    #region 属性
    /// <summary>
    /// 数据
    /// </summary>
    public ApartmentRoomData RoomData { get; private set; }
    /// <summary>
    /// 居室详情列表
    /// </summary>
    public List<ApartmentRoom> _rooms;
    /// <summary>
    /// 房间物品
    /// </summary>
    public Transform _lodgerItems;

    /// <summary>
    /// Set by ShowRoom to the cached room whose _level equals the level being shown.
    /// </summary>
    public ApartmentRoom _currentRoom { get; private set; }
    #endregion

    #region 变量
    /// <summary>
    /// Fetched from UIManager on the first OnMouseDown and reused after that.
    /// </summary>
    protected UILivingRoomBack _roomUI;
    /// <summary>
    /// 房间拥有者
    /// </summary>
    protected AgentLodgerData _roomOwner;
    #endregion

    #region 构造销毁
    protected override void Awake()
    {
        base.Awake();
        // Starts empty; ShowRoom adds rooms to it as levels are first visited.
        this._rooms = new List<ApartmentRoom>();
    }
    #endregion

    /// <summary>
    /// 重置场景
    /// </summary>
    public override void ResetScene()
    {
        // Reaches only rooms already created; a room created later runs ResetScene in its own
        // Awake.
        foreach(var room in this._rooms)
        {
            room.ResetScene();
        }
    }
    /// <summary>
    /// 显示室内
    /// </summary>
    /// <param name="data">数据</param>
    public void ShowRoom(ApartmentRoomData data, bool checkGame = false)
    {
        this.RoomData = data;
        // Only levels 1 to 3 map to an area type; any other level leaves _areaType unchanged.
        switch (data.Level)
        {
            case 1:
                this._areaType = EnumArea.Room1;
                
                break;
            case 2:
                this._areaType = EnumArea.Room2;
                break;
            case 3:
                this._areaType = EnumArea.Room3;
                break;
        }

        // 通过区域ID刷新角色渲染（依照区域，因为住户在区域初始化之后才会创建）
        GameRenderManager.Instance.RefreshAgent();

        // The prefab is named by level (level 2 loads Apartment/Area_LivingRoom_2) and is created
        // only when no cached room has that level, so later visits reuse it.
        if (null == this._rooms.Find(n => n._level == data.Level))
        {
            GameObject room = Instantiate(ResourceManager.Load<GameObject>("Apartment/Area_LivingRoom_" + data.Level));
            Utility.SetParent(room.transform, this.transform);
            this._rooms.Add(room.GetComponent<ApartmentRoom>());
        }
        // The last room whose level matches becomes _currentRoom and is shown with the data; every
        // other room is hidden.
        foreach (var r in this._rooms)
        {
            if (r._level == data.Level)
            {
                this._currentRoom = r;
                r.Show(data, checkGame);
            }
            else
            {
                r.Hide();
            }
        }

        // checkGame also reaches ApartmentRoom.Show, where it keeps the wall marks hidden.
        if (!checkGame)
            UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.LivingRoomBack, UIManager.CanvasType.CanvasNormal, data);
    }

    /// <summary>
    /// Stopping first keeps at most one VisitDialog loop running per enable; with no RoomData yet,
    /// nothing starts.
    /// </summary>
    private void OnEnable()
    {
        this.StopAllCoroutines();
        if (this.RoomData != null)
        {
            this.StartCoroutine(VisitDialog());
        }
    }

    private IEnumerator VisitDialog()
    {
        // The owner is looked up once, from RoomData.Lodger, when the coroutine starts.
        this._roomOwner = GameManager.Instance.game.Apartment.LodgerGet(this.RoomData.Lodger);

        // Polls every frame until the owner exists, its _visitParam equals its own templateID, its
        // _visitStep is Arrive and Ariving is true.
        while (_roomOwner == null || (this._roomOwner._visitParam != this._roomOwner.templateID || this._roomOwner._visitStep != (int)AgentLodgerData.VisitStep.Arrive || !this._roomOwner.Ariving))
            yield return null;

        while(true)
        {
            bool delay = false;
            // A failed random check waits 10 seconds before the next try.
            if (Utility.RandomValid(GameManager.Instance.random, 0, 1, 0.1f))
            {
                AgentLodgerData visitor = null;
                foreach(var l in GameManager.Instance.game.Apartment.GetAllLodgers())
                {
                    // The visitor is the first other lodger whose visit parameter points at the owner's
                    // template ID.
                    if (l.Value._visitParam == this._roomOwner.templateID && l.Value.templateID != this._roomOwner.templateID)
                    {
                        visitor = l.Value;
                        break;
                    }
                }
                if (visitor != null)
                {
                    // Waits until the visitor's step is at least Arrive and it is marked as
                    // arriving.
                    while (visitor._visitStep < (int)AgentLodgerData.VisitStep.Arrive || !visitor.Ariving)
                        yield return null;

                    // The tree is loaded by the emotion event's ID for the two lodgers' sexes,
                    // with DialogTree/-4 used when that asset is missing.
                    var visitType = LuaManager.Instance.GetRandomEmotionEvent(this._roomOwner.LodgerConfig.sex, visitor.LodgerConfig.sex);
                    var dialog = ResourceManager.Load<NodeCanvas.DialogueTrees.DialogueTree>("DialogTree/-" + visitType.ID);
                    if (null == dialog)
                        dialog = ResourceManager.Load<NodeCanvas.DialogueTrees.DialogueTree>("DialogTree/-4");

                    AgentRender ownerRender = null;
                    AgentRender visitorRender = null;
                    // Scans the active pooled renders for the owner's and the visitor's
                    // templateID; if either is missing, no dialogue plays and the loop waits 10
                    // seconds.
                    foreach(var r in PoolManager.Instance._agentPool)
                    {
                        if (r.gameObject.activeSelf)
                        {
                            if (r._data.templateID == this._roomOwner.templateID)
                                ownerRender = r;
                            else if (r._data.templateID == visitor.templateID)
                                visitorRender = r;
                        }
                    }
                    if (null != ownerRender && null != visitorRender)
                    {
                        // Speakers alternate by node index: nodes 0, 2, 4 go to the owner and 1,
                        // 3, 5 to the visitor, 1.8 seconds apart. The dialogue stops early once
                        // either lodger's _visitStep leaves Arrive.
                        for (int i = 0; i < dialog.allNodes.Count && this._roomOwner._visitStep == (int)AgentLodgerData.VisitStep.Arrive && visitor._visitStep == (int)AgentLodgerData.VisitStep.Arrive; i++)
                        {
                            var ns = dialog.allNodes[i];
                            if (i % 2 == 0)
                                ownerRender.ShowWords((ns as NodeCanvas.DialogueTrees.StatementNode).Statement.text);
                            else
                                visitorRender.ShowWords((ns as NodeCanvas.DialogueTrees.StatementNode).Statement.text);

                            yield return new WaitForSeconds(1.8f);
                        }
                    }
                    else
                        delay = true;

                    ownerRender = null;
                    visitorRender = null;
                }
                else
                    delay = true;

                // After a dialogue has played, the next random check follows at once; only a
                // skipped dialogue adds the 10-second pause.
                if (delay)
                    yield return new WaitForSeconds(10f);

                visitor = null;
            }
            else
                yield return new WaitForSeconds(10f);
        }
    }

    /// <summary>
    /// 显示住户物品
    /// </summary>
    /// <param name="lodger">住户ID</param>
    /// <param name="level">显示等级</param>
    public void ShowLodgerItems(int lodger, int level)
    {
        // Children are matched from 1: lodger 3 activates only the third child. Inside it, the
        // first level children are shown, so level 2 shows children 0 and 1. A lodger of 0, or one
        // beyond childCount, hides every child.
        for (var i = 1; i <= this._lodgerItems.childCount; i++)
        {
            Utility.SetActive(this._lodgerItems.GetChild(i - 1).gameObject, i == lodger); 
            if (i == lodger)
            {
                for (var j = 0; j < this._lodgerItems.GetChild(i - 1).childCount; j++)
                    Utility.SetActive(this._lodgerItems.GetChild(i - 1).GetChild(j).gameObject, j < level);
            }
        }
    }
    /// <summary>
    /// 返回住户列表
    /// </summary>
    public void BackToLivingList()
    {
        GameRenderManager.Instance.ShowArea(EnumArea.Hall, false);
        // The list UI receives the room count minus RoomData.Index (10 rooms at index 3 pass 7),
        // so ShowRoom must already have set RoomData.
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.LivingRoom, UIManager.CanvasType.CanvasTop, GameManager.Instance.game.Apartment._rooms.Count - this.RoomData.Index);
    }
    /// <summary>
    /// 场景点击事件
    /// </summary>
    protected override void OnMouseDown()
    {
        if (null == this._roomUI)
            this._roomUI = UIManager.Instance.GetUI(UIManager.UIType.LivingRoomBack, UIManager.CanvasType.CanvasNormal) as UILivingRoomBack;

        // While the gift panel is visible, a click whose screen y multiplied by _coef is below 484
        // returns before the base handler runs.
        if (this._roomUI._giftPanel.activeSelf && Input.mousePosition.y * this._coef < 484f)
        {
            // 在礼物区域，不做任何响应
            return;
        }

        base.OnMouseDown();
    }
}
