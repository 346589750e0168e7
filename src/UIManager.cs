/*
 * Creates and routes UI panels. Awake loads every UI prefab that has a UIBase component and finds
 * the canvases by name; GetUI instantiates a panel once per type on first use and caches it;
 * Command shows or hides panels. Showing a panel on the normal canvas hides the other open normal
 * panels and pushes them on a stack, and hiding one there reopens the last pushed panel. It also
 * runs screen effects (money fly, black fade, dream) and can echo log messages into a text field.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIManager : SingletonMonoBehaviour<UIManager>
{
    //UI相机
    public Camera _uiCamera;

    //回家效果
    public Image _black;

    //提示
    public UIHint _hint;

    //log
    public Text _log;

    public RectTransform _moneyPos;

    public UIDream _dreamEffect;

    #region UI类型以及对应的资源
    /*********************定义UI界面类型 与 prefab资源 对应关系***************************/
    public enum UIType
    {
        Start = 0,                              //0开始界面UI
        Loading = 1,                            //1
        Money = 2,                              //2

        Apartment = 10,                          //10公寓界面
        LivingRoom = 11,
        LivingRoomBack = 12,
        AreaActivity = 13,
        SupplierSelect = 14,
        /// <summary>
        /// Implicit values follow 14: AreaUnlock is 15, AreaRoof 16, PlaceManage 17.
        /// </summary>
        AreaUnlock,
        AreaRoof,
        PlaceManage,

        ClerkManage = 20,                       //20店员界面

        Building = 30,                          //30建筑的界面UI
        ReBuilding = 31,
        Destroy = 32,

        Collection = 40,
        StoryCard = 41,
        ColletionItem = 42,

        WorldConversation = 48,                 //48
        Conversation = 49,                      //49对话框界面UI
        StoryDialog = 50,

        WorldEvent = 51,
        WishLetter = 52,                         //愿望信件

        StartAnim = 60,
        Tutorial = 70,                          //70新手引导UI

        NFC = 80,                               // NFC
        NFC_PeachFlower = 81,                   // 桃花
        NFC_PhoneShopping = 82,                 // 超市打折

        OfflineReport = 90,                     //90离线界面

        Setting = 100,                          //100设置界面
        MessageBox = 110,                       //110消息盒子
        Update = 120,                           //120UI更新
        Select = 130,

        CatBoat = 140,

        Bag = 150,
        BagItem = 151,
        Map = 160,
        Station = 161,
        Coffee = 170,
        NewLodger = 180,
        World = 190,
        Notice = 200,
        LoginNotice = 201,
        AchiveMarry = 210,
        AchiveCard = 211,
        Achivement = 212,

        JoyGame = 220,
        Reward = 230,

        ActivityEffect = 300,

        NetworkWaiting = 1000,
    }
    #endregion

    public enum CanvasType
    {
        CanvasNormal,
        CanvasTop,
        CanvasMessage,
    }

    //UI预设
    protected List<UIBase> _uiPrefabs;

    //已打开的UI界面
    protected Dictionary<UIType, UIBase> _uiDic;

    protected Dictionary<CanvasType, Transform> _canvasDic;

    //图片特效
    protected UIEffectMoney _effectMoney;

    public enum UIOperate
    {
        Show,
        Hide,
    }

    /// <summary>
    /// Panels hidden by a Show on the normal canvas, most recent on top.
    /// </summary>
    protected Stack<UIBase> _uiStack;

    protected override void Awake()
    {
        base.Awake();

        // Log messages are echoed only when a log text is assigned.
        if(null != _log)
        {
            Application.logMessageReceived += OnLogHandler;
            Debug.Log("logMessageReceived");
        }

        // Found by name, replacing any camera set in the inspector.
        _uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();

        _uiPrefabs = new List<UIBase>();

        GameObject[] prefabs = ResourceManager.LoadAll<GameObject>("UI");
        foreach (GameObject obj in prefabs)
        {
            UIBase ui = obj.GetComponent<UIBase>();

            if(null != ui)
            {
                _uiPrefabs.Add(ui);
            }
        }

        _uiDic = new Dictionary<UIType, UIBase>();

        _canvasDic = new Dictionary<CanvasType, Transform>();

        // Each canvas is a GameObject named exactly like its CanvasType member; missing ones are
        // logged and GetCanvas returns null for them.
        foreach(string name in System.Enum.GetNames(typeof(CanvasType)))
        {
            GameObject obj = GameObject.Find(name);
            if(null != obj)
            {
                _canvasDic[(CanvasType)System.Enum.Parse(typeof(CanvasType), name)] = obj.transform;
            }
            else
            {
                DebugManager.DebugError("Cannot find canvas : " + name);
            }
        }

        _uiStack = new Stack<UIBase>();
    }

    public Transform GetCanvas(CanvasType canvas)
    {
        if (!_canvasDic.ContainsKey(canvas))
            return null;

        return _canvasDic[canvas];
    }

    /// <summary>
    /// 显示UI
    /// </summary>
    /// <param name="uiType">显示的UI类型</param>
    public void Command(UIOperate operate , UIType uiType, CanvasType canvas, params object[] param)
    {
        UIBase ui = GetUI(uiType, canvas);
        if (null != ui)
        {
            switch (operate)
            {
                case UIOperate.Show:
                    //consider hide others
                    if (canvas == CanvasType.CanvasNormal)
                    {
                        foreach (var p in _uiDic)
                        {
                            // Money and Tutorial stay visible. Every other active normal panel is
                            // pushed, so one Show can push several while each Hide reopens only
                            // one. With Bag open, showing Map hides and pushes Bag; hiding Map
                            // reopens Bag.
                            if (p.Value.GetCanvas() == CanvasType.CanvasNormal && p.Key != uiType && p.Value.gameObject.activeSelf)
                            {
                                if (p.Key != UIType.Money && p.Key != UIType.Tutorial && p.Value.GetCanvas() !=  CanvasType.CanvasTop)
                                {
                                    _uiStack.Push(p.Value);
                                    p.Value.Hide();
                                }
                            }
                        }
                    }
                    // Open receives the params; a panel reopened from the stack gets none.
                    ui.Open(param);

                    break;
                case UIOperate.Hide:
                    ui.Hide();
                    // Any Hide on the normal canvas reopens the last pushed screen. The hidden
                    // screen is not checked against the stack; only screens hidden by a Show are
                    // pushed.
                    if (canvas == CanvasType.CanvasNormal && _uiStack.Count > 0)
                    {
                        _uiStack.Pop().Open();
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// Without a canvas the panel stays on the canvas it has.
    /// </summary>
    public void Command(UIOperate operate, UIType uiType, params object[] param)
    {
        // Uses the panel's current canvas, so the panel is not moved.
        UIBase ui = GetUI(uiType);
        if (null != ui)
            Command(operate, uiType, ui.GetCanvas(), param);
    }

    /// <summary>
    /// 是否存在
    /// </summary>
    /// <param name="uiType"></param>
    /// <returns></returns>
    public bool ExsitsUI(UIType uiType)
    {
        // True once the panel has been created, whether it is shown or not.
        return _uiDic.ContainsKey(uiType);
    }

    /// <summary>
    /// 打开界面
    /// </summary>
    /// <param name="uiType"></param>
    /// <param name="canvas"></param>
    /// <returns></returns>
    public UIBase GetUI(UIType uiType, CanvasType canvas)
    {
        // The first prefab with a matching _type is instantiated the first time, then reused; the
        // canvas is set on every call, which moves an existing panel. Returns null when no prefab
        // matches.
        UIBase ui = null;
        if (!_uiDic.TryGetValue(uiType, out ui))
        {
            foreach (UIBase u in _uiPrefabs)
            {
                if (u._type == uiType)
                {
                    ui = Instantiate(u);
                    _uiDic[uiType] = ui;

                    break;
                }
            }
        }

        if (null != ui)
            ui.SetCanvas(canvas);

        return ui;
    }

    public UIBase GetUI(UIType uiType)
    {
        UIBase ui;
        // A cached panel keeps its canvas; a new one goes on the normal canvas.
        if (_uiDic.TryGetValue(uiType, out ui))
            return ui;
        return GetUI(uiType, CanvasType.CanvasNormal);
    }

    public void ResetApartment()
    {
        foreach(var p in _uiDic)
        {
            p.Value.OnApartmentReset();
        }
    }

    public void ResetWorld()
    {
        foreach (var p in _uiDic)
        {
            p.Value.ResetWorld();
        }
    }

    public void ResetUIDynamicImage(List<Image> dynamicImage)
    {

    }

    public void ShowMoneyEffect(bool toMoney, Vector3 target, UnityAction callback = null, int count = 5)
    {
        // The effect is created once under the message canvas and reused.
        if(null == _effectMoney)
        {
            GameObject prefab = Instantiate(ResourceManager.Load<GameObject>("UI/UIEffectMoney"));
            Utility.SetParent(prefab.transform, GetCanvas(CanvasType.CanvasMessage));
            _effectMoney = prefab.GetComponent<UIEffectMoney>();
        }

        _effectMoney.Show(toMoney, target, callback, count);
    }

    public void ShowMoneyEffectWorld(bool toMoney, Vector3 worldPos, UnityAction callback = null, int count = 5)
    {
        Vector3 earnMoney = SingletonMonoBehaviour<GameRenderManager>.Instance._gameCamera.WorldToScreenPoint(worldPos);
        // Screen pixels are scaled to a reference width of 1080; y is scaled by the width too, so
        // both axes scale alike. On a 540-pixel-wide screen, (270, 480) becomes (540, 960).
        earnMoney.x = earnMoney.x * 1080f / Screen.width;
        earnMoney.y = earnMoney.y * 1080f / Screen.width; 
        _moneyPos.anchoredPosition = earnMoney;
        ShowMoneyEffect(toMoney, _moneyPos.position, callback, count);
    }

    public void ShowBlackEffect()
    {
        // Killing running tweens first lets a repeat call restart the fade.
        _black.DOKill();
        _black.color = Color.black;
        _black.gameObject.SetActive(true);
        // Fades to clear over 1 second after a 0.5 second wait, then deactivates the image.
        _black.DOFade(0, 1f).SetDelay(0.5f).SetLoops(0).onComplete = delegate() { _black.gameObject.SetActive(false); };
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Voice_Soul, false);
    }

    public void ShowDreamEffect(AgentLodgerRecordData lodger)
    {
        if(null != _dreamEffect)
        {
            _dreamEffect.Show(lodger);
        }
    }

    public void ShowHint(string hint)
    {
        _hint.Show(hint);
    }

    protected void OnLogHandler(string content , string track , LogType type)
    {
        // Each message goes on a new line, and the text only grows.
        _log.text += "\n" + content;
    }

}
