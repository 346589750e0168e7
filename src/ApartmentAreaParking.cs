/*
 * Shows the parking area and activates its helper only while the game clock's minute is 40 or
 * less.
 */
using UnityEngine;

/// <summary>
/// 公寓 停车场区域
/// </summary>
public class ApartmentAreaParking : ApartmentArea
{
    #region 属性
    /// <summary>
    /// 助手
    /// </summary>
    public ApartmentAreaParkingHelper _helper;
    #endregion

    public override void Show()
    {
        base.Show();
        Utility.SetActive(this._helper.gameObject, GameManager.Instance.game._time.Minute <= 40);
    }
}
