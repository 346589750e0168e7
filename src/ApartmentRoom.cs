/*
 * Represents one living-room level. Awake and ResetScene reload each child sprite by name from the
 * Day room folder. Show places the room at the origin and sets the bed, toolbox and wall marks
 * from the lodger's behaviour and the room data; Hide deactivates the room. LateUpdate keeps the
 * night overlay in step with the game clock, and the exit button passes control back to the owning
 * living area.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 公寓居室房间
/// </summary>
public class ApartmentRoom : MonoBehaviour
{
    #region 属性
    /// <summary>
    /// 等级
    /// </summary>
    public int _level = 1;
    /// <summary>
    /// 晚上
    /// </summary>
    public GameObject _night;
    /// <summary>
    /// 台灯
    /// </summary>
    public GameObject _nightLight;
    /// <summary>
    /// 床
    /// </summary>
    public GameObject _bed;
    /// <summary>
    /// 收纳工具箱
    /// </summary>
    public GameObject _closeTool;
    /// <summary>
    /// 墙上的痕迹
    /// </summary>
    public GameObject _oldEffect;
    /// <summary>
    /// 区域
    /// </summary>
    [HideInInspector]
    public ApartmentAreaLiving _areaLiving;
    #endregion

    #region 变量
    /// <summary>
    /// 房间住客数据
    /// </summary>
    private AgentLodgerData _lodger;
    #endregion

    #region MonoBehaviour
    private void Awake()
    {
        this.ResetScene();
    }

    private void LateUpdate()
    {
        var sleep = null != this._lodger ? this._lodger.IsSleep : false;
        Utility.SetActive(this._night, GameManager.Instance.game._time.IsNight);
    }
    #endregion

    /// <summary>
    /// 重置
    /// </summary>
    public void ResetScene()
    {
        var scene = "Day";
        // A sprite with no Day texture of the same name keeps its current image.
        foreach (var sr in this.GetComponentsInChildren<SpriteRenderer>())
        {
            if (null != sr.sprite)
            {
                var s = ResourceManager.Load<Sprite>(string.Format("Texture/Room/{0:S}/{1:S}", scene, sr.sprite.name));
                if (null != s)
                    sr.sprite = s;
            }
        }

    }

    /// <summary>
    /// 显示
    /// </summary>
    public void Show(ApartmentRoomData data, bool checkGame = false)
    {
        this.transform.position = Vector3.zero;
        this._lodger = GameManager.Instance.game.Apartment.LodgerGet(data.Lodger);
        if (this._lodger != null)
        {
            // The bed is hidden only while the lodger is arriving and its behaviour is night sleep
            // or a date; the toolbox is hidden only while the lodger is arriving and out. With no
            // lodger, both are shown.
            Utility.SetActive(this._bed, (this._lodger._behavior != (int)ApartmentEvent.LodgerBehavior.Event_SleepNight && this._lodger._behavior != (int)ApartmentEvent.LodgerBehavior.Event_Date) || !this._lodger.Ariving);
            Utility.SetActive(this._closeTool, this._lodger._behavior != (int)ApartmentEvent.LodgerBehavior.Event_Out || !this._lodger.Ariving);
        }
        else
        {
            this._bed.SetActive(true);
            this._closeTool.SetActive(true);
        }

        // Wall marks follow MainTainRequire only when checkGame is false; with checkGame they stay
        // hidden.
        if (null != this._oldEffect)
        {
            if (!checkGame)
                Utility.SetActive(this._oldEffect, data.MainTainRequire);
            else
                Utility.SetActive(this._oldEffect, false);
        }

        gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    #region 静态方法
    /// <summary>
    /// 静态方法 - 根据等级和索引获取图片地址
    /// </summary>
    /// <returns></returns>
    protected static string GetRoomBgName(int level, int index)
    {
        // The Night scene maps to Day and levels above 2 map to 2, so level 3, index 1 at night
        // gives Texture/Room/Day/room2_1.
        string scene = GameManager.Instance.GetImageSceneType();

        if (scene == "Night")
            scene = "Day";
        if (level > 2)
            level = 2;

        return string.Format("Texture/Room/{0:S}/room{1:S}_{2:S}", scene, level.ToString(), index.ToString());
    }
    #endregion

    /// <summary>
    /// 离开按钮
    /// </summary>
    public void OnExitClick()
    {
        // _areaLiving is hidden in the Inspector, so it must be set from code before this button
        // is used.
        this._areaLiving.BackToLivingList();
    }
}
