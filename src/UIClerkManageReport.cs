/*
 * Shows a summary of what happened while the player was offline. Each report row asks the game for
 * the offline count of one work type. A row is shown, filled with its matching format string, only
 * when that count is above zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIClerkManageReport : MonoBehaviour
{
    public List<GameObject> _reports;

    protected string[] _desc = new string[] {
        "招来了{0:D}个新住客",
        "举办了{0:D}次活动",
        "装饰了{0:D}个道具",
        "发生了{0:D}次盗窃事件",
        "解决了{0:D}件维修需求"
    };

    public void Show(bool show)
    {
        Utility.SetActive(gameObject, show);
        if (!show)
        {
            return;
        }
        for (int i = 0; i < _reports.Count; i++)
        {
            // Row i reads work type i + 1, so row 0 reads work type 1, and _desc must follow the
            // same order.
            int record = SingletonMonoBehaviour<GameManager>.Instance.game.GetOfflineRecord((ApartmentData.WorkType)(i + 1));
            Utility.SetActive(_reports[i], record > 0);
            if (record > 0)
            {
                _reports[i].GetComponentInChildren<Text>().text = string.Format(_desc[i], record);
            }
        }
    }
}
