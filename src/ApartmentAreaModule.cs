/*
 * Drives one decorable slot. ChangeItem loads the item sprite, fits a box collider to it, applies
 * the configured offset and depth, and sets DropMoney when the item's effect is MoneyAdd.
 * LateUpdate shows a money prop, created on first need, while DropMoney is set and the data's
 * param is zero or less. OnClick either collects that money or offers a restock, and both set
 * param back to 10; every click also arms a 0.5-second hold timer. Update turns a held press into
 * a scale-up and then a destroy prompt, and any mouse release cancels it.
 */
using UnityEngine;
using DG.Tweening;

public class ApartmentAreaModule : MonoBehaviour, GameRender
{
    #region 属性
    /// <summary>
    /// 模块ID
    /// </summary>
    public int _moduleID = 0;
    /// <summary>
    /// 是否可装饰
    /// </summary>
    public bool _decorable = true;
    /// <summary>
    /// 可装饰位移是否有效
    /// </summary>
    public bool _decorablePosFixed = false;
    /// <summary>
    /// 是否重置位置
    /// </summary>
    public bool _resetPos = true;
    /// <summary>
    /// 是否强制同步Transform的Z
    /// </summary>
    public bool _forceZ;
    /// <summary>
    /// 替换默认的Z值（使用transform本身的z）
    /// </summary>
    public float _replaceZ;

    public int itemID { get; private set; }
    public bool DropMoney { get; private set; }
    public Vector2 MapPosition { get; set; }
    #endregion

    #region 变量
    /// <summary>
    /// 贴图
    /// </summary>
    protected SpriteRenderer _texture;
    /// <summary>
    /// 物品偏移
    /// </summary>
    protected Vector3 _offset = Vector3.one;
    /// <summary>
    /// 模块数据
    /// </summary>
    protected ApartmentModuleData _data;
    /// <summary>
    /// 范围碰撞器
    /// </summary>
    protected BoxCollider _collider;
    /// <summary>
    /// 掉落的金币
    /// </summary>
    protected GameObject _money;

    /// <summary>
    /// 点击计时
    /// </summary>
    protected float _timer;
    #endregion

    #region 方法
    private void Awake()
    {
        // Takes the first SpriteRenderer on this object or its children; ChangeItem and ClearItem
        // rely on one existing.
        this._texture = GetComponentInChildren<SpriteRenderer>();
        DropMoney = false;
    }
    private void Update()
    {
        // A left-button release anywhere cancels the pending hold, kills tweens and restores scale
        // 1.
        if (Input.GetMouseButtonUp(0))
        {
            this._timer = 0f;
            this.transform.DOKill();
            this.transform.localScale = Vector3.one;
        }

        // 计时
        if (this._timer > 0f)
        {
            this._timer -= Time.deltaTime;
            // True only on the frame the countdown crosses 0.4; starting from 0.5, that is about
            // 0.1 seconds into the hold.
            if (this._timer < 0.4f && this._timer + Time.deltaTime >= 0.4f)
            {
                // 开始动作
                this.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f).SetEase(Ease.OutBack).onComplete = () =>
                {
                };
            }
            // Runs once, on the frame the countdown reaches zero. Nothing opens while Money is
            // negative, and the raycast must still hit this object, so moving off the slot cancels
            // the prompt.
            if (this._timer <= 0f && null != this._data)
            {
                // 达成销毁条件
                if (GameManager.Instance.game.Money < 0)
                    return;

                RaycastHit hit;
                if (Physics.Raycast(GameRenderManager.Instance._gameCamera.ScreenPointToRay(Input.mousePosition), out hit))
                {
                    if (hit.collider.gameObject == this.gameObject)
                    {
                        // 松手的时候是应该的位置
                        this.transform.localScale = Vector3.one;
                        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Destroy, UIManager.CanvasType.CanvasTop, this._data);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Clears the timer and tween so a slot disabled mid-hold does not stay enlarged.
    /// </summary>
    private void OnDisable()
    {
        this._timer = 0f;
        this.transform.DOKill();
        this.transform.localScale = Vector3.one;
    }

    private void LateUpdate()
    {
        // The prop is visible only when DropMoney is set and param is zero or less; the branch
        // below applies the same rule and creates the prop the first time it is needed.
        if (null != this._money)
            Utility.SetActive(this._money, DropMoney && this._data.param <= 0);

        if (!DropMoney)
        {
            if (null != this._money) Utility.SetActive(this._money, false);
            return;
        }
        else
        {
            if (this._data.param <= 0)
            {
                // 需要显示
                if (null == this._money)
                {
                    // Created once and reused; its CustomCollider event sends clicks to OnClick,
                    // and it sits at _offset relative to this module.
                    this._money = Instantiate(ResourceManager.Load<GameObject>("Apartment/Element/Money"));
                    this._money.GetComponent<CustomCollider>()._event.AddListener(OnClick);
                    Utility.SetParent(this._money.transform, this.transform);
                }
                this._money.transform.localPosition = this._offset;
                Utility.SetActive(this._money, true);
            }
            else
            {
                if (null != this._money) Utility.SetActive(this._money, false);
            }
        }

    }

    /// <summary>
    /// 切换显示物品
    /// </summary>
    /// <param name="data"></param>
    public void ChangeItem(ApartmentModuleData data)
    {
        // Cancels any pending hold before switching items.
        this._timer = 0f;
        this._data = data;
        // 设置显示
        this.itemID = data.itemID;
        // itemID 0 empties the slot: the sprite is removed and hidden, DropMoney is cleared and
        // any collider is disabled.
        if (this.itemID == 0)
        {
            this._texture.sprite = null;
            this.ClearItem();

            if (null != this._collider)
                this._collider.enabled = false;

            return;
        }

        // 读取显示
        this._texture.sprite = ResourceManager.Load<Sprite>(string.Format("Texture/Item/{0:S}/{1:S}", GameManager.Instance.GetImageSceneType(), this.itemID.ToString()));
        Utility.SetActive(this._texture.gameObject, true);
        var pos = this.transform.position;
        // With _resetPos the sprite is resized first and its new position becomes the base;
        // otherwise the module's own position is used.
        if (this._resetPos)
        {
            GameRenderManager.ResetSpriteSize(this._texture);
            pos = this._texture.transform.position;
        }

        var cfg = LuaManager.Instance.GetCfgModuleItem(this.itemID);

        // 添加碰撞器
        if (null == this._collider)
        {
            this._collider = gameObject.AddComponent<BoxCollider>();
        }
        // The collider takes the sprite's size and is centred on the sprite's local position, then
        // shifted by the config offset below.
        this._collider.size = this._texture.size;
        this._collider.center = this._texture.transform.localPosition;
        this._collider.enabled = true;

        if (null != cfg && cfg.effect == EnumItemEffect.MoneyAdd)
            this.DropMoney = true;
        else
            this.DropMoney = false;

        // The config offset moves both the sprite and the collider and becomes the money prop's
        // local position; offset [0.5, -1] moves the sprite by (0.5, -1).
        if (null != cfg)
        {
            pos.x += cfg.offset[0];
            pos.y += cfg.offset[1];
            // 同步偏移
            this._offset = new Vector3(cfg.offset[0], cfg.offset[1]);
            this._collider.center += this._offset;
        }
        // Depth order: a non-zero _replaceZ wins, then _forceZ takes the z of the sprite's parent;
        // otherwise z copies y, so y 2.5 gives z 2.5.
        if (this._replaceZ != 0f)
        {
            pos.z = this._replaceZ;
        }
        else
        {
            if (_forceZ)
            {
                pos.z = this._texture.transform.parent.position.z;
            }
            else
            {
                pos.z = pos.y;
            }
        }

        this._texture.transform.position = pos;
    }
    /// <summary>
    /// 清除显示
    /// </summary>
    public void ClearItem()
    {
        Utility.SetActive(this._texture.gameObject, false);
        this.DropMoney = false;
    }
    #endregion

    #region 交互

    /// <summary>
    /// 点击
    /// </summary>
    public virtual void OnClick()
    {
        // Every click arms the hold countdown that Update uses, even when nothing else happens.
        this._timer = 0.5f;

        // Only a slot whose param is zero or less reacts. This branch reads _money's position,
        // which LateUpdate creates for MoneyAdd items in that state.
        if (this._data != null && this._data.param <= 0)
        {
            // 是点击了货柜
            var cfg = LuaManager.Instance.GetCfgModuleItem(this._data.itemID);
            if (null != cfg && cfg.effect == EnumItemEffect.MoneyAdd)
            {
                GameManager.Instance.game.Income(cfg.param);
                AudioManager.Instance.PlayAudioEffect(AudioNameEnum.CollectMoney);
                UIManager.Instance.ShowMoneyEffectWorld(true, this._money.transform.position, null, (int)cfg.param);

                this._data.param = 10;
            }
            else
            {
                // 仅补货
                UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "东西都卖完了，要不要补货呢?", UIMessageBoxBtnStat.ok_cancel, new UIMessageBox.UIDialogCallBack(stat =>
                {
                    if (stat == UIMessageBoxBtnStat.ok)
                    {
                        this._data.param = 10;
                    }
                }));
            }
        }
    }

    #endregion
}
