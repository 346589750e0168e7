/*
 * Shows a scrollable card collection of one card per explore-area config entry, sorted by ID.
 * Awake collects the IDs and registers OnCardItemUpdate with the scroll view, and each Open
 * reloads it with the current count. Each item stores its card ID in its name so OnCardClick can
 * open the detail view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICardBook : UIBaseFullRect
{
    public UIScrollView3 _scorll;
    public UICardInfo _cardDetail;
    protected List<int> _cardIDs;

    void Awake()
    {
        _cardIDs = new List<int>();
        foreach (LuaManager.CfgExploreArea map in SingletonMonoBehaviour<LuaManager>.Instance._cfgExploreAreas)
        {
            _cardIDs.Add(map.ID);
        }

        _cardIDs.Sort();

        _scorll.Init(OnCardItemUpdate);
    }

    bool OnCardItemUpdate(bool init, int index, GameObject item)
    {
        // Returning false hides an item on init calls or past the last ID.
        if (init || index >= _cardIDs.Count)
        {
            item.SetActive(false);
            return false;
        }

        item.name = _cardIDs[index].ToString();

        item.GetComponent<UICardInfo>().Show(_cardIDs[index]);
        // The Empty overlay shows only when the bag holds zero of that card.
        item.transform.Find("Empty").GetComponent<Image>().enabled = SingletonMonoBehaviour<GameManager>.Instance.game._bag.GetBagItemAmount(BagItemData.Type.Card, _cardIDs[index]) == 0;

        return true;
    }

    public override void Open(params object[] param)
    {
        base.Open(param);
        _scorll.Reload(_cardIDs.Count);
    }

    public void OnCloseClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Back, false, 0, 1);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.AchiveCard, UIManager.CanvasType.CanvasTop);
    }

    public void OnCardClick(GameObject item)
    {
        // The name was set to the card ID in OnCardItemUpdate.
        _cardDetail.Show(int.Parse(item.name));
        _cardDetail.gameObject.SetActive(true);
    }
}
