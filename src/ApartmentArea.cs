/*
 * A single apartment area. In Awake it collects its child modules, computes their map positions,
 * and fills the spawn points under a "Trash" child with random garbage, with each slot hidden.
 * Show refreshes each module from the unlocked module data before activating the object.
 * ResetScene swaps background sprites for the current scene type, sets the night overlay and shows
 * garbage for the current garbage level. The public Exit and OnNFC methods forward to
 * GameRenderManager, UIManager and GameManager. When _draggable is set, LateUpdate lets the
 * pointer pan the camera between 0 and _dragWidth, and OnDisable returns the camera to x = 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class ApartmentArea : MonoBehaviour
{
    /// <summary>
    /// Key under which Apartment.Init stores this instance in its _areas.
    /// </summary>
    public EnumArea _areaType;
    public bool _draggable;
    /// <summary>
    /// Night overlay, switched by ResetScene and by Apartment's neighbour previews.
    /// </summary>
    public GameObject _night;
    /// <summary>
    /// Shown only while the apartment has at least one of the items listed in _activeLightItem.
    /// </summary>
    public GameObject _ansyLight;
    public List<int> _activeLightItem;

    /// <summary>
    /// Filled in Awake from the active child modules, because GetComponentsInChildren skips
    /// inactive objects by default.
    /// </summary>
    [HideInInspector]
    public List<ApartmentAreaModule> _modules;

    /// <summary>
    /// Right-hand pan limit; the left limit is fixed at 0.
    /// </summary>
    public float _dragWidth = 10.24f;
    
    protected float _dragParam;                 // 拖动参数，以屏幕1080为标准
    protected float _coef;                      // 拖动系数
    protected Transform _trash;
    protected bool _isMouseDrag;
    protected Vector2 _dragPosition;

    protected virtual void Awake()
    {
        _modules = new List<ApartmentAreaModule>();
        _modules.AddRange(GetComponentsInChildren<ApartmentAreaModule>());

        foreach (var module in _modules)
        {
            // Every module here is mapped with the hall flag set to true, unlike Apartment.Init,
            // which passes false for living areas.
            module.MapPosition = GameManager.Instance.map.GetMapPositionOfModule(_areaType, module.transform.position, true);
        }
        // E.g. 10.8 / 1080 = 0.01 world units per pixel on a 1080-pixel-wide screen.
        _dragParam = 10.8f / Screen.width;
        _coef = 1080f / Screen.width;

        // Each child of Trash is one garbage level slot, and each of its children is a spawn point
        // that gets one garbage prefab, numbered with Utility.Random between 1 and 11.
        _trash = transform.Find("Trash");
        if (null != _trash)
        {
            for (int i = 0; i < _trash.childCount; i++)
            {
                for (int j = 0; j < _trash.GetChild(i).childCount; j++)
                {
                    GameObject go = Instantiate(ResourceManager.Load<GameObject>("Apartment/Garbage/Garbage" + Utility.Random(GameManager.Instance.random, 1, 11)));
                    Utility.SetParent(go.transform, _trash.GetChild(i).GetChild(j));
                    // Jitters the garbage by up to ±0.2 local units, then copies y into z for
                    // depth.
                    go.transform.localPosition = new Vector3(
                        Utility.Random(GameManager.Instance.random, -0.2f, 0.2f),
                        Utility.Random(GameManager.Instance.random, -0.2f, 0.2f), 0);
                    Vector3 pos = go.transform.position;
                    pos.z = pos.y;
                    go.transform.position = pos;
                    // Utility.RandomValid decides between a random z rotation and no rotation.
                    if (Utility.RandomValid(GameManager.Instance.random, 0f, 1f, 0.6f))
                    {
                        go.transform.localEulerAngles = new Vector3(0, 0, Utility.Random(GameManager.Instance.random, 0f, 360f));
                    }
                    else
                    {
                        go.transform.localEulerAngles = Vector3.zero;
                    }
                }
                // Every slot starts hidden; RefreshGarbage shows slots according to the garbage
                // level.
                _trash.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Makes no change when either _ansyLight or _activeLightItem is null.
    /// </summary>
    protected void CheckAnsyLight()
    {
        // 隐藏简易床灯
        if (null != _ansyLight && null != _activeLightItem)
        {
            bool have = false;
            foreach (var item in _activeLightItem)
            {
                if (GameManager.Instance.game.Apartment.HaveItem(item))
                {
                    have = true;
                    break;
                }
            }
            Utility.SetActive(_ansyLight, have);
        }
    }

    /// <summary>
    /// A draggable area puts the camera back at the left edge when it is disabled, so the next area
    /// starts at x = 0.
    /// </summary>
    protected virtual void OnDisable()
    {
        if (_draggable)
        {
            GoToLeft(true);
        }
    }

    /// <summary>
    /// Builds each replacement sprite path from the scene type, the area name and the current
    /// sprite's name; when no sprite loads, the old one is kept.
    /// </summary>
    public virtual void ResetScene()
    {
        string typeImg = GameManager.Instance.GetImageSceneType();
        Transform bg = transform.Find("BgTexture");
        if (null != bg)
        {
            for (int i = 0; i < bg.childCount; i++)
            {
                SpriteRenderer sr = bg.GetChild(i).GetComponent<SpriteRenderer>();
                if (null != sr && null != sr.sprite)
                {
                    Sprite sp = ResourceManager.Load<Sprite>(string.Format("Texture/Scene/{0:S}/{1:S}/{2:S}", typeImg, _areaType.ToString(), sr.sprite.name));
                    if (null != sp)
                    {
                        sr.sprite = sp;
                    }
                }
            }
        }
        if (null != _night)
        {
            Utility.SetActive(_night, GameManager.Instance.game._time.IsNight);
        }

        RefreshGarbage();
    }

    /// <summary>
    /// Modules are refreshed before the object is activated, so the old item state is never shown.
    /// </summary>
    public virtual void Show()
    {
        AudioManager.Instance.OnSceneChange();
        RefreshModules();
        RefreshAgents();
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Each module gets its matching unlocked module data or is cleared; this is one linear search
    /// per module.
    /// </summary>
    public void RefreshModules()
    {
        foreach (var module in _modules)
        {
            ApartmentModuleData item = GameManager.Instance.game.Apartment._unlockedModules.Find(n => n.moduleID == module._moduleID);
            if (item != null)
            {
                module.ChangeItem(item);
            }
            else
            {
                module.ClearItem();
            }
        }

        CheckAnsyLight();
    }

    /// <summary>
    /// Acts only on the first module with the given id.
    /// </summary>
    public void ShowModule(int module, bool show)
    {
        foreach (var m in _modules)
        {
            if (m._moduleID == module)
            {
                Utility.SetActive(m.gameObject, show);
                return;
            }
        }
    }

    public void RefreshAgents()
    {
        
    }

    /// <summary>
    /// Expects at least three slots under Trash. For example, with GarbageLevel 2, slots 0 and 1
    /// are shown and slot 2 is hidden, and the first child of every spawn point in a shown slot is
    /// reactivated.
    /// </summary>
    public void RefreshGarbage()
    {
        if (null == _trash) return;
        for (int i = 0; i < 3; i++)
        {
            bool have = i < GameManager.Instance.game.Apartment.GarbageLevel;
            _trash.GetChild(i).gameObject.SetActive(have);
            if (have)
            {
                for (int j = 0; j < _trash.GetChild(i).childCount; j++)
                {
                    Utility.SetActive(_trash.GetChild(i).GetChild(j).GetChild(0).gameObject, true);
                }
            }
        }
    }

    public void ExitToHall()
    {
        GameRenderManager.Instance.ShowArea(EnumArea.Hall);
    }

    public void ExitToParking()
    {
        GameRenderManager.Instance.ShowArea(EnumArea.Parking);
    }

    public void ExitToFood()
    {
        GameRenderManager.Instance.ShowArea(EnumArea.Food);
    }

    public void ExitToStage()
    {
        GameRenderManager.Instance.ShowArea(EnumArea.Stage);
    }

    public void ExitToGym()
    {
        GameRenderManager.Instance.ShowArea(EnumArea.Gym);
    }

    public void ExitToJoy()
    {
        GameRenderManager.Instance.ShowArea(EnumArea.Joy);
    }

    public void ExitToRoof()
    {
        GameRenderManager.Instance.ShowArea(EnumArea.Roof);
    }

    /// <summary>
    /// Blocked while IsTutorial(6) holds; the area is shown before the coffee UI.
    /// </summary>
    public void ExitToCoffee()
    {
        if (GameManager.Instance.IsTutorial(6))
        {
            return;
        }
        GameRenderManager.Instance.ShowArea(EnumArea.Coffee);

        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Coffee);
    }

    /// <summary>
    /// Swaps the apartment UI for the world UI on the top canvas.
    /// </summary>
    public void ExitToWorld()
    {
        GameRenderManager.Instance.ShowArea(EnumArea.WorldMap);
        UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Apartment);
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.World, UIManager.CanvasType.CanvasTop);
    }

    public void EixtToHallFromWorld()
    {
        GameRenderManager.Instance.ShowArea(EnumArea.Hall);
        UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.World, UIManager.CanvasType.CanvasTop);
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Apartment);
    }
        
    public void ShowCatBoat()
    {
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.CatBoat, UIManager.CanvasType.CanvasTop);
    }

    public void ExitToLiving()
    {
        if (GameManager.Instance.IsTutorial(6))
        {
            return;
        }
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.LivingRoom, UIManager.CanvasType.CanvasTop);
    }

    /// <summary>
    /// Rebind resets the animator so the shake plays again from the start on each tap, and each tap
    /// adds 1 income.
    /// </summary>
    public void OnNFCMoneyTreeClick(Transform tree)
    {
        tree.GetComponent<Animator>().Rebind();
        tree.GetComponent<Animator>().Play("moneytree_Shake");
        UIManager.Instance.ShowMoneyEffectWorld(true, tree.position, null);
        GameManager.Instance.game.Income(1);
    }

    public void OnNFCGameMachineClick()
    {
        GameManager.Instance.PlaySmallGameSwitch();
    }

    public void OnNFCCookClick()
    {
        GameManager.Instance.PlaySmallGameFriedEgg();
    }

    public void OnNFCMarriageBellClick()
    {
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.NFC_PeachFlower, UIManager.CanvasType.CanvasTop);
    }

    public void OnNFCShoppingClick()
    {
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.NFC_PhoneShopping, UIManager.CanvasType.CanvasTop);
    }

    public void OnNFCIcecreamClick()
    {
        GameManager.Instance.PlaySmallGameIcecream();
    }

    /// <summary>
    /// Runs only for draggable areas; press and release are handled before the drag step.
    /// </summary>
    private void LateUpdate()
    {
        if (!_draggable)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            OnMouseDown();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            OnMouseUp();
        }
        OnMouseDrag();
    }

    protected virtual void OnMouseDown()
    {
        if (!_draggable)
        {
            return;
        }
        _dragPosition = new Vector2(Input.mousePosition.x, 0);
        _isMouseDrag = true;
    }

    /// <summary>
    /// Moving the pointer right moves the camera left, e.g. 100 px at 0.01 gives -1 unit; x is
    /// clamped to the range 0 to _dragWidth.
    /// </summary>
    protected virtual void OnMouseDrag()
    {
        if (_isMouseDrag)
        {
            Vector3 pos = GameRenderManager.Instance._gameCamera.transform.position;
            pos.x -= (Input.mousePosition.x - _dragPosition.x) * _dragParam;
            _dragPosition = Input.mousePosition;
            if (pos.x < 0)
            {
                pos.x = 0;
            }
            else if (pos.x > _dragWidth)
            {
                pos.x = _dragWidth;
            }
            GameRenderManager.Instance._gameCamera.transform.position = pos;
        }
    }

    /// <summary>
    /// Ends the drag with no easing; the camera stays where it was released.
    /// </summary>
    private void OnMouseUp()
    {
        _isMouseDrag = false;
    }

    private void GoToLeft(bool immediately = false)
    {
        GameRenderManager.Instance._gameCamera.transform.position = new Vector3(0, 0, GameRenderManager.Instance._gameCamera.transform.position.z);
    }
}
