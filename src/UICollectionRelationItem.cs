/*
 * Shows one relation entry. The target's agent view, both circle colours, the label and the icon
 * are all picked by relation level from the detail screen's lists, so the level must be a valid
 * index into each list.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICollectionRelationItem : MonoBehaviour
{
    public UICollectionDetail _detail;
    public UIAgentInfo _agent;
    public Image _circleOut;
    public Image _circleIn;
    public Text _relationText;
    public Image _relationIcon;

    public void Show(int target, int relationLevel)
    {
        _agent.Show(false, target);
        _circleOut.color = _detail._circleOutColors[relationLevel];
        _circleIn.color = _detail._circleInColors[relationLevel];
        _relationText.text = StaticData.GetLodgerRelationLevelStr(relationLevel);
        _relationIcon.sprite = _detail._relationIcons[relationLevel];
        // The icon is hidden for levels that have no sprite.
        Utility.SetActive(_relationIcon.gameObject, _relationIcon.sprite != null);
        // Level 0 dims the portrait to grey; any higher level shows it in full colour.
        _agent._agent.color = relationLevel > 0 ? Color.white : new Color(0.5f, 0.5f, 0.5f);
    }
}
