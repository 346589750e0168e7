/*
 * Builds the apartment's areas under this object and lets the player swipe the game camera
 * sideways to move between neighbouring areas. Init must run before any lookup: it creates one
 * inactive instance per area prefab, records each module's map position, and creates separate
 * preview copies for the areas in StaticData.DRAG_CHANGE_AREA. ShowArea hides the old area, shows
 * the new one and then reads Draggable, which places the neighbour previews and stores the
 * neighbour ids in _left and _right for the mouse handlers in LateUpdate. Releasing past three
 * quarters of the drag width hands off to GameRenderManager.ShowArea, and _reverse then eases the
 * camera back to x = 0. RefreshAgents respawns the clerks, lodgers and NPCs whose current area
 * matches the one on screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Apartment : MonoBehaviour
{
    /// <summary>
    /// Filled by Init with one instance per area type; a later prefab with the same type replaces
    /// the earlier entry.
    /// </summary>
    public Dictionary<EnumArea, ApartmentArea> _areas;
    protected Dictionary<int, Vector2> _moduleMap;    // ModuleID : MapPosition

    /// <summary>
    /// Shown only while the current area is Draggable; ShowArea toggles it.
    /// </summary>
    public GameObject _wall;
    /// <summary>
    /// Stays null until the first ShowArea call whose lookup succeeds.
    /// </summary>
    public ApartmentArea CurrentArea { get; private set; }
    /// <summary>
    /// Parent for the preview of the left neighbour; OnMouseUp also reads its x to place the camera
    /// after a switch to the right.
    /// </summary>
    public Transform _leftArea;
    public Transform _rightArea;
    /// <summary>
    /// Falls back to Hall while no area has been shown, so agent filtering done before the first
    /// ShowArea uses Hall.
    /// </summary>
    public EnumArea CurrentAreaType => CurrentArea == null ? EnumArea.Hall : CurrentArea._areaType;
    
    /// <summary>
    /// Preview copies keyed by each area in DRAG_CHANGE_AREA; they are separate from the instances
    /// in _areas.
    /// </summary>
    private Dictionary<EnumArea, GameObject> _emptyArea;

    /// <summary>
    /// Invoked by every ShowArea call that gets past its early return, even when the area lookup
    /// fails.
    /// </summary>
    public UnityEngine.Events.UnityAction _onAreaChanged;

    /// <summary>
    /// Largest camera offset to either side; a release beyond 75% of it switches area, e.g. 5.12 *
    /// 0.75 = 3.84 units.
    /// </summary>
    public float _dragWidth = 5.12f;
    public float _dragCoef = 2;                     // 拖动系数
    public float _reverseSpeed = 10;                // 回弹速度

    /// <summary>
    /// World units moved per pixel of pointer travel, e.g. on a 1080-pixel-wide screen with
    /// _dragCoef 2: 10.8 / 1080 * 2 = 0.02. It is computed once in Awake, so later changes to
    /// _dragCoef or to the screen width do not apply.
    /// </summary>
    protected float _dragParam;                     // 拖动参数，以屏幕1080为标准
    protected bool _isMouseDrag;
    protected Vector2 _dragPosition;
    /// <summary>
    /// Neighbour area ids taken from DRAG_CHANGE_AREA, or -1 at either end of the list; written as
    /// a side effect of reading Draggable.
    /// </summary>
    protected int _left;
    protected int _right;
    /// <summary>
    /// Set on release; while it is true, LateUpdate eases the camera back toward x = 0.
    /// </summary>
    protected bool _reverse = false;

    private void Awake()
    {
        _dragParam = 10.8f / Screen.width * _dragCoef;
    }

    /// <summary>
    /// Loads every GameObject under the "Apartment" resource path; objects without an ApartmentArea
    /// component are skipped, and each instance starts inactive under this transform.
    /// </summary>
    public void Init()
    {
        _areas = new Dictionary<EnumArea, ApartmentArea>();
        _moduleMap = new Dictionary<int, Vector2>();
        GameObject[] areaObjs = ResourceManager.LoadAll<GameObject>("Apartment");

        foreach (var areaObj in areaObjs)
        {
            ApartmentArea prefab = areaObj.GetComponent<ApartmentArea>();
            if (prefab != null)
            {
                ApartmentArea a = Instantiate(prefab);
                _areas[prefab._areaType] = a;
                Utility.SetParent(a.transform, transform);
                a.gameObject.SetActive(false);
                // Only ApartmentAreaLiving prefabs are mapped with the hall flag set to false.
                bool isHall = !(prefab is ApartmentAreaLiving);
                foreach (ApartmentAreaModule module in a._modules)
                {
                    // The map position is taken from the world position before z is overwritten
                    // below.
                    _moduleMap[module._moduleID] = GameManager.Instance.map.GetMapPositionOfModule(a._areaType, module.transform.position, isHall);
                    Vector3 pos = module.transform.position;
                    // Copies y into z, so a module's depth follows its vertical position.
                    pos.z = pos.y;
                    module.transform.position = pos;
                }
            }
        }

        _emptyArea = new Dictionary<EnumArea, GameObject>();
        // A value repeated in DRAG_CHANGE_AREA would make Add throw for the duplicate key.
        foreach (int v in StaticData.DRAG_CHANGE_AREA)
        {
            EnumArea area = (EnumArea) v;
            GameObject o = Instantiate(ResourceManager.Load<GameObject>("Apartment/Area_" + area.ToString()));
            o.SetActive(false);
            _emptyArea.Add(area, o);
        }
    }

    /// <summary>
    /// Unknown ids give Vector2.zero, because TryGetValue writes the default. The area is found by
    /// a separate scan of the modules and stays Hall when no area owns the id.
    /// </summary>
    public Vector2 GetModuleMapPosition(int moduleID, out EnumArea area)
    {
        Vector2 pos = Vector2.zero;
        _moduleMap.TryGetValue(moduleID, out pos);

        area = EnumArea.Hall;
        foreach (var area_ in _areas)
        {
            if (area_.Value._modules.Find(n => n._moduleID == moduleID) != null)
            {
                area = area_.Key;
                break;
            }
        }
        return pos;
    }

    /// <summary>
    /// Does nothing when the requested area was never loaded.
    /// </summary>
    public void ShowAreaModule(EnumArea area, int moduleID, bool show)
    {
        foreach (var area_ in _areas)
        {
            if (area_.Key == area)
            {
                area_.Value.ShowModule(moduleID, show);
                return;
            }
        }
    }

    /// <summary>
    /// Resets the scene of every area, but refreshes modules only for the area on screen.
    /// </summary>
    public void ResetApartment()
    {
        foreach (var area in _areas)
        {
            area.Value.ResetScene();
        }
        RefreshArea();
    }

    public void ReloadAgent()
    {
        RefreshAgents();
    }

    /// <summary>
    /// Every pooled agent is recycled first, so each call rebuilds the visible set from scratch.
    /// </summary>
    public void RefreshAgents()
    {
        PoolManager.Instance.RecycleAllAgent();

        // 员工
        foreach (var kv in GameManager.Instance.game.Apartment.GetAllClerks())
        {
            if (kv.Value._areaCurrent == CurrentAreaType)
            {
                GameRenderManager.Instance.SpwanAgent(kv.Value);
            }
        }

        // 房客
        var data_ = GameManager.Instance.game.Apartment;
        bool IsRoom = false;
        AgentLodgerData lodger = null;
        // In a room, the lodger comes from the current area's room data, which needs CurrentArea
        // to be an ApartmentAreaLiving.
        if (CurrentAreaType == EnumArea.Room1 || CurrentAreaType == EnumArea.Room2 || CurrentAreaType == EnumArea.Room3)
        {
            IsRoom = true;
            lodger = data_.LodgerGet((CurrentArea as ApartmentAreaLiving).RoomData.Lodger);
        }
        // Outside rooms, lodger stays null and the else branch handles lodgers.
        if (lodger != null)
        {
            foreach (var kv in GameManager.Instance.game.Apartment.GetAllLodgers())
            {
                if (kv.Value._areaCurrent == CurrentAreaType)
                {
                    
                    // In a room, only the room's own lodger and agents whose _visitParam equals
                    // that lodger's template id get through.
                    if (!IsRoom || lodger.templateID == kv.Key || lodger.templateID == kv.Value._visitParam)
                    {
                        if (IsRoom)
                        {
                            // 特殊处理（带其他人日常的）
                            if (lodger.templateID == kv.Key)
                            {
                                // 当前房客在本房间内， 加载本体（无日常行为或没有执行日常行为）
                                if (lodger._visitParam != lodger.templateID && lodger._visitStep > 0)
                                {
                                    continue;
                                }
                            }
                            else if (lodger.templateID == kv.Value._visitParam)
                            {
                                // 还未执行日常， 不加载拜访者
                                if (lodger._visitStep == 0)
                                    continue;
                            }
                        }
                        GameRenderManager.Instance.SpwanAgent(kv.Value);
                    }
                }
            }
        }
        else
        {
            // With no room lodger, lodgers are spawned only in areas ordered before Room1 in
            // EnumArea; an empty room spawns none.
            if (CurrentAreaType < EnumArea.Room1)
            {
                foreach (var kv in GameManager.Instance.game.Apartment.GetAllLodgers())
                {
                    if (kv.Value._areaCurrent == CurrentAreaType)
                    {
                        GameRenderManager.Instance.SpwanAgent(kv.Value);
                    }
                }
            }
        }

        // npc
        foreach (var kv in GameManager.Instance.game.Apartment.GetAllNPC())
        {
            if (kv._areaCurrent == CurrentAreaType)
            {
                GameRenderManager.Instance.SpwanAgent(kv);
            }
        }
    }

    public void RefreshArea()
    {
        if (null != CurrentArea) CurrentArea.RefreshModules();
    }

    public void HideArea()
    {
        if (null != CurrentArea) CurrentArea.Hide();
    }

    /// <summary>
    /// Returns the current area unchanged when it already has the requested type, unless reset is
    /// set. If the lookup fails, CurrentArea keeps its old value, but the callback, wall and camera
    /// steps still run.
    /// </summary>
    public ApartmentArea ShowArea(EnumArea areaType, bool reset = false)
    {
        if (!reset && null != CurrentArea && areaType == CurrentArea._areaType)
        {
            return CurrentArea;
        }

        ApartmentArea a = GetArea(areaType);
        if (null != a)
        {
            if (null != CurrentArea) CurrentArea.Hide();
            CurrentArea = a;
            CurrentArea.Show();
        }
        else
        {
            DebugManager.DebugError("Cannot find area " + areaType);
        }

        _onAreaChanged?.Invoke();

        // Reading Draggable also repositions the previews and updates _left and _right for the new
        // area.
        bool can = Draggable;
        Utility.SetActive(_wall, can);
        if (!can)
        {
            // A non-draggable area gets the camera reset, so no drag offset carries over.
            GameRenderManager.Instance.ResetCamera();
        }

        return CurrentArea;
    }

    public ApartmentArea GetArea(EnumArea areaType)
    {
        ApartmentArea a = null;
        _areas.TryGetValue(areaType, out a);
        return a;
    }

    /// <summary>
    /// Linear scan over all areas and modules; null when no module has the id.
    /// </summary>
    public ApartmentAreaModule GetModule(int module)
    {
        foreach (ApartmentArea area in _areas.Values)
        {
            foreach (ApartmentAreaModule mo in area._modules)
            {
                if (mo._moduleID == module)
                {
                    return mo;
                }
            }
        }
        return null;
    }

    public EnumArea GetModuleArea(int module)
    {
        foreach (ApartmentArea area in _areas.Values)
        {
            foreach (ApartmentAreaModule mo in area._modules)
            {
                if (mo._moduleID == module)
                {
                    return area._areaType;
                }
            }
        }
        // The fallback of Hall cannot be told apart from a module that really is in Hall.
        return EnumArea.Hall;
    }

    /// <summary>
    /// The getter has side effects: it first hides every preview, then, if the current area is in
    /// DRAG_CHANGE_AREA, stores its neighbours and shows their previews with the night overlay set
    /// to the current time. For example, with the list {A, B, C} and B current, _left becomes A and
    /// _right becomes C; with A current, _left becomes -1. Areas that are not in the list return
    /// false.
    /// </summary>
    protected bool Draggable
    {
        get
        {
            if (null == CurrentArea)
            {
                return false;
            }
            foreach (var kv in _emptyArea)
            {
                Utility.SetActive(kv.Value, false);
            }
            int[] list = StaticData.DRAG_CHANGE_AREA;
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i] == (int)CurrentAreaType)
                {
                    _left = i > 0 ?  list[i - 1] : -1;
                    _right = i < (list.Length - 1) ? list[i + 1] : -1;
                    
                    // Only positive neighbour ids get a preview.
                    if (_left > 0)
                    {
                        var _l = _emptyArea[(EnumArea)_left];
                        Utility.SetParent(_l.transform, _leftArea);
                        _l.GetComponent<ApartmentArea>()._night.SetActive(GameManager.Instance.game._time.IsNight);
                        _l.SetActive(true);
                    }
                    if (_right > 0)
                    {
                        var _r = _emptyArea[(EnumArea)_right];
                        Utility.SetParent(_r.transform, _rightArea);
                        _r.GetComponent<ApartmentArea>()._night.SetActive(GameManager.Instance.game._time.IsNight);
                        _r.SetActive(true);
                    }
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Press and release are handled before the drag step, so a drag that starts this frame is
    /// applied at once.
    /// </summary>
    private void LateUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            OnMouseDown();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            OnMouseUp();
        }
        OnMouseDrag();

        // Moves x toward 0 at _reverseSpeed units per second, e.g. from x = 3 at speed 10 in about
        // 0.3 s; an overshoot is clamped to exactly 0.
        if (_reverse)
        {
            if (Draggable)
            {
                Vector3 pos = GameRenderManager.Instance._gameCamera.transform.position;
                if (pos.x < 0)
                {
                    pos.x += _reverseSpeed * Time.deltaTime;
                    if (pos.x >= 0)
                    {
                        pos.x = 0;
                        _reverse = false;
                    }
                }
                else if (pos.x > 0)
                {
                    pos.x -= _reverseSpeed * Time.deltaTime;
                    if (pos.x <= 0)
                    {
                        pos.x = 0;
                        _reverse = false;
                    }
                }
                else
                {
                    _reverse = false;
                }
                GameRenderManager.Instance._gameCamera.transform.position = pos;
            }
            else
            {
                // If the area stops being draggable while easing, the camera is reset at once.
                GameRenderManager.Instance.ResetCamera();
                _reverse = false;
            }
        }
    }

    /// <summary>
    /// A drag starts only when the area is draggable, no small game is running, money is not
    /// negative, and the pointer is not over a UI element.
    /// </summary>
    protected virtual void OnMouseDown()
    {
        if (!Draggable)
        {
            return;
        }

        if (GameManager.Instance.smallGaming)
        {
            return;
        }
        if (GameManager.Instance.game.Money < 0)
        {
            return;
        }

        // This reads touch 0 when a touch is present, otherwise the mouse pointer.
        if (EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
            return;


        // Only x is tracked; vertical pointer movement is ignored.
        _dragPosition = new Vector2(Input.mousePosition.x, 0);
        _isMouseDrag = true;
    }

    /// <summary>
    /// Moving the pointer right moves the camera left, e.g. 50 px at 0.02 gives -1 unit. Movement
    /// toward a missing neighbour is blocked once the camera is at or past 0 on that side, and x is
    /// clamped to ±_dragWidth.
    /// </summary>
    protected virtual void OnMouseDrag()
    {
        if (_isMouseDrag)
        {
            Vector3 pos = GameRenderManager.Instance._gameCamera.transform.position;
            float c = Input.mousePosition.x - _dragPosition.x;
            if (c > 0)
            {
                if (_left < 0 && pos.x <= 0)
                {
                    return;
                }
            }
            else
            {
                if (_right < 0 && pos.x >= 0)
                {
                    return;
                }
            }
            pos.x -= c * _dragParam;
            // Resets the reference point so each frame applies only the new delta.
            _dragPosition = Input.mousePosition;
            if (pos.x < -_dragWidth)
            {
                pos.x = -_dragWidth;
            }
            else if (pos.x > _dragWidth)
            {
                pos.x = _dragWidth;
            }
            GameRenderManager.Instance._gameCamera.transform.position = pos;
        }
    }

    /// <summary>
    /// Beyond 75% of _dragWidth toward a neighbour, that area is shown and the camera is placed
    /// relative to the opposite preview anchor. In every draggable case, _reverse is then set so
    /// LateUpdate carries the camera back to x = 0.
    /// </summary>
    private void OnMouseUp()
    {
        _isMouseDrag = false;
        if (Draggable)
        {
            Vector3 pos = GameRenderManager.Instance._gameCamera.transform.position;
            if (pos.x < -_dragWidth * 0.75f && _left > 0)
            {
                GameRenderManager.Instance.ShowArea((EnumArea)_left, false);
                pos.x = _rightArea.transform.position.x - 5.12f;
                GameRenderManager.Instance._gameCamera.transform.position = pos;
            }
            else if (pos.x > _dragWidth * 0.75f && _right > 0)
            {
                GameRenderManager.Instance.ShowArea((EnumArea)_right, false);
                pos.x = _leftArea.transform.position.x + 5.12f;
                GameRenderManager.Instance._gameCamera.transform.position = pos;
            }
            _reverse = true;
        }
    }

    /// <summary>
    /// Puts the camera at x = 0 and y = 0 and keeps its z.
    /// </summary>
    private void GoToLeft(bool immediately = false)
    {
        GameRenderManager.Instance._gameCamera.transform.position = new Vector3(0, 0, GameRenderManager.Instance._gameCamera.transform.position.z);
    }
}
