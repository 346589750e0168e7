/*
 * Drives the apartment scene. It sizes the camera to the screen, turns taps into OnClick calls on
 * GameRender objects found by raycast, switches areas along with their agents and background
 * sound, spawns agent renders from the pool, and queues event popups. Update runs ProceedEventUI
 * every frame before handling input. When a tracked event popup closes, that step runs the single
 * action queued by ShowWorldEvent. A short cooldown after each click suppresses further input for
 * a few frames.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class GameRenderManager : SingletonMonoBehaviour<GameRenderManager>
{
    public enum MouseState
    {
        Normal = 0,
        Down = 1,
        Up = 2,
    }

    public Camera _gameCamera;
    public Apartment _apartment;
    public UIAgentBubblePool _bubblePool;
    public Transform _spwanPosition;
    public UnityAction _resetCallback;

    /// <summary>
    /// Records whether a press began in the game view, so a release is handled only after a press
    /// that was accepted.
    /// </summary>
    protected MouseState _mouse;
    protected Vector3 _mousePosition;
    /// <summary>
    /// Seconds left before input is read again; set to 0.05 after each click.
    /// </summary>
    protected float _cooldownTimer;

    /// <summary>
    /// The event popup currently on screen, tracked so that a second popup waits until this one is
    /// hidden.
    /// </summary>
    protected GameObject _activedEventUI;
    protected UnityAction _eventUIAction;

    public void Init()
    {
        // Keeps the visible width fixed. The width is 2 × size × (w/h), which works out to 18 ×
        // 9/16 = 10.125 world units on any screen. A 1080×1920 screen gets size 9; a 1080×2340
        // screen gets about 10.97.
        _gameCamera.orthographicSize = 9f * (Screen.height / (float)Screen.width) / (16f / 9f);

        _apartment.Init();
    }

    private void Update()
    {
        ProceedEventUI();

        // While the cooldown runs, the rest of Update is skipped, so neither press nor release is
        // handled.
        if (_cooldownTimer > 0)
        {
            _cooldownTimer -= Time.deltaTime;
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (GameManager.Instance.smallGaming) return;
            // Taps over UI are ignored; this reads touch 0 when a touch is present, else the mouse
            // pointer.
            if (EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
            {
                return;
            }

            _mousePosition = Input.mousePosition;
            _mouse = MouseState.Down;

            RaycastHit hit;
            if (Physics.Raycast(_gameCamera.ScreenPointToRay(Input.mousePosition), out hit))
            {
                var go = hit.collider.gameObject;
                var render = hit.collider.GetComponent<GameRender>();

                // Area-module objects respond on press. Everything else with a GameRender responds
                // on release, in the branch below, and only if the pointer barely moved.
                if (render != null && go.GetComponent<ApartmentAreaModule>() != null)
                {
                    _cooldownTimer = 0.05f;
                    render.OnClick();
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (GameManager.Instance.smallGaming) return;
            if (_mouse != MouseState.Down)
            {
                return;
            }

            // A release within 15 pixels of the press counts as a tap; anything farther is treated
            // as a drag and clicks nothing.
            if (Vector3.Distance(Input.mousePosition, _mousePosition) < 15)
            {
                RaycastHit hit;
                if (Physics.Raycast(_gameCamera.ScreenPointToRay(Input.mousePosition), out hit))
                {
                    var go = hit.collider.gameObject;
                    var render = hit.collider.GetComponent<GameRender>();

                    if (render != null && go.GetComponent<ApartmentAreaModule>() == null)
                    {
                        _cooldownTimer = 0.05f;
                        render.OnClick();
                    }
                }
            }

            // Reset only on a handled release, so the next release needs a new accepted press.
            _mouse = MouseState.Normal;
        }
    }

    public void ResetWorld()
    {
        UIManager.Instance.ResetWorld();

        PoolManager.Instance.RecycleAllAgent();
    }

    public void ResetCamera()
    {
        _gameCamera.transform.position = new Vector3(0, 0, -100);
    }

    public void ResetApartment()
    {
        _apartment.ResetApartment();
        UIManager.Instance.ResetApartment();
        PoolManager.Instance.ResetApartmentAgent();

        if (_resetCallback != null)
            _resetCallback();
    }

    public void ResetBGM()
    {
        // The Wedding area returns early after starting its sound, so the Outside sound is not
        // stopped there.
        if (_apartment.CurrentAreaType == EnumArea.Wedding)
        {
            AudioManager.Instance.PlayAudioEffect(AudioNameEnum.Wedding, true);
            return;
        }
        // The Outside sound plays only at night and only in the Food, Parking and WorldMap areas;
        // in every other case both sounds are stopped.
        if (GameManager.Instance.game._time.IsNight && (_apartment.CurrentAreaType == EnumArea.Food || _apartment.CurrentAreaType == EnumArea.Parking|| _apartment.CurrentAreaType == EnumArea.WorldMap))
        {
            AudioManager.Instance.PlayAudioEffect(AudioNameEnum.Outside, true);
            return;
        }
        AudioManager.Instance.StopAudioEffect(AudioNameEnum.Wedding);
        AudioManager.Instance.StopAudioEffect(AudioNameEnum.Outside);
    }

    public void OpenRoom(int roomIndex)
    {
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.LivingRoom, UIManager.CanvasType.CanvasTop,roomIndex);
    }


    public ApartmentArea ShowArea(EnumArea area, bool reset = false)
    {
        // The apartment switches first, so RefreshAgent and ResetBGM see the new CurrentAreaType.
        var activeArea = _apartment.ShowArea(area, reset);
        RefreshAgent();
        ResetBGM();

        return activeArea;
    }

    public void RefreshArea()
    {
        _apartment.RefreshArea();
    }

    public void RefreshAgent()
    {
        _apartment.RefreshAgents();
    }

    public AgentRender SpwanAgent(AgentData data)
    {
        #region 特殊房客生成部分

        // Lodger filtering applies only while a living area is shown as Room1, Room2 or Room3;
        // everywhere else every agent is spawned.
        if (data is AgentLodgerData)
        {
            var areaType = _apartment.CurrentAreaType;
            if (areaType == EnumArea.Room1 || areaType == EnumArea.Room2 || areaType == EnumArea.Room3)
            {
                if (_apartment.CurrentArea is ApartmentAreaLiving)
                {
                    // A lodger other than the room's own is shown only when it is visiting this
                    // room's lodger, that is, when its _visitParam equals the room's lodger.
                    if ((_apartment.CurrentArea as ApartmentAreaLiving).RoomData.Lodger != data.templateID)
                    {
                        if ((data as AgentLodgerData)._visitParam != (_apartment.CurrentArea as ApartmentAreaLiving).RoomData.Lodger)
                        {
                            return null;
                        }
                    }
                    else if ((data as AgentLodgerData)._visitParam != (_apartment.CurrentArea as ApartmentAreaLiving).RoomData.Lodger &&
                        (data as AgentLodgerData)._visitStep > 0)
                    {
                        // The room's own lodger is hidden while it is away on a visit, that is,
                        // when its _visitParam points elsewhere and _visitStep is above 0. In
                        // these cases the method returns null, and callers must handle that.
                        return null;
                    }
                }
            }
        }

        #endregion

        // Deactivates any active render already showing the same agent, matched by templateID for
        // lodgers and by agentID() for other types. This keeps one render per agent before a fresh
        // one is taken from the pool.
        foreach (var agentRender in PoolManager.Instance._agentPool)
        {
            if (agentRender.gameObject.activeSelf && data.agentType == agentRender._data.agentType)
            {
                if (data.agentType == AgentData.AgentType.Lodger)
                {
                    if (data.templateID == agentRender._data.templateID)
                        agentRender.gameObject.SetActive(false);
                }
                else
                {
                    if (data.agentID() == agentRender._data.agentID())
                        agentRender.gameObject.SetActive(false);
                }
            }
        }

        var agent = PoolManager.Instance.GetAgent();
        agent.Spwan(data);
        Utility.SetActive(agent.gameObject, true);



        return agent;
    }

    public void ShowNotice()
    {
        (UIManager.Instance.GetUI(UIManager.UIType.Apartment, UIManager.CanvasType.CanvasNormal) as UIApartment).ShowNoticeRed();
    }

    protected void ProceedEventUI()
    {
        // Fires once per popup. The reference is cleared before the queued action runs, so an
        // action that opens a new popup can track it.
        if (_activedEventUI != null && !_activedEventUI.gameObject.activeSelf)
        {
            _activedEventUI = null;
            if (_eventUIAction != null)
            {
                _eventUIAction();
                _eventUIAction = null;
            }
        }
    }

    public void ShowWorldEvent()
    {
        if (UIManager.Instance.ExsitsUI(UIManager.UIType.WorldEvent) && UIManager.Instance.GetUI(UIManager.UIType.WorldEvent, UIManager.CanvasType.CanvasTop).gameObject.activeSelf)
        {
            return;
        }

        // While another tracked popup is open, this method queues itself to run again when that
        // popup is hidden. Only one action is kept, so repeated calls still produce one retry.
        if (_activedEventUI != null && _activedEventUI.activeSelf)
        {
            _eventUIAction = ShowWorldEvent;
            return;
        }

        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.WorldEvent, UIManager.CanvasType.CanvasTop);
        _activedEventUI = UIManager.Instance.GetUI(UIManager.UIType.WorldEvent, UIManager.CanvasType.CanvasTop).gameObject;
    }

    public void ShowStoryEvent(int story)
    {
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Conversation, UIManager.CanvasType.CanvasTop, story);
    }

    public void ShowLodgerItems(int lodger, int level)
    {
        (_apartment._areas[EnumArea.Living] as ApartmentAreaLiving).ShowLodgerItems(lodger,level);
    }

    public void RegistorEvents()
    {
    }

    protected void OnClerkJoin(int clerk)
    {
        var area = _apartment.CurrentAreaType;
    }

    protected void OnClerkLeave(int clerk)
    {
    }

    protected void OnLodgerJoin(int lodger)
    {
    }

    protected void OnLodgerLeave(int lodger)
    {
    }

    public static void ResetSpriteSize(SpriteRenderer texture)
    {
        texture.drawMode = SpriteDrawMode.Simple;
        // Size is read in Simple mode and multiplied by the scale, so the scale can be reset to 1
        // while keeping the visible size; the sign of a negative X scale is kept for mirroring.
        float width = texture.size.x * texture.transform.localScale.x;
        float height = texture.size.y * texture.transform.localScale.y;

        texture.drawMode = SpriteDrawMode.Sliced;

        texture.transform.localScale = texture.transform.localScale.x < 0 ? new Vector3(-1, 1, 1) : Vector3.one;
        texture.size = new Vector2(width, height);
        // Lifts the sprite by half its new height. For example, size 2×3 at scale (0.5, 2) becomes
        // size 1×6 at scale 1, placed at y = 3.
        texture.transform.localPosition = new Vector3(0, texture.size.y / 2, 0);
    }

    [ContextMenu("Relation")]
    void ShowLodgerRelation()
    {
        List<AgentLodgerData> lodgers = new List<AgentLodgerData>(GameManager.Instance.game.Apartment.GetAllLodgers().Values);
        for (int i = 0; i < lodgers.Count; i++)
        {
            // Starting j at i + 1 logs each unordered pair once, so 3 lodgers give 3 lines.
            for (int j = i + 1; j < lodgers.Count; j++)
            {
                Debug.Log(lodgers[i].templateID + "&" + lodgers[j].templateID + "     " + lodgers[i].GetRelation(lodgers[j].templateID));
            }
        }

        Debug.Log(GameManager.Instance.game.Apartment._activedCoffeeStory);
    }
}
