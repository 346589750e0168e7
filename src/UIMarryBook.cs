/*
 * Shows the married lodger couples one page at a time. Open builds a list of distinct pairs from
 * the lodger records. If there are none, it shows a message and hides itself without opening.
 * Otherwise it starts at the first pair. The left and right handlers move _index within the list
 * and switch each button's Enable and Disable images, and ShowInfo fills in both agents and a
 * congratulation line for the current pair.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMarryBook : UIBaseFullRect
{
    /// <summary>
    /// One couple, stored once no matter which partner's record produced it.
    /// </summary>
    public class MarryPairs
    {
        public int agent1;
        public int agent2;

        public MarryPairs(int agent1, int agent2)
        {
            this.agent1 = agent1;
            this.agent2 = agent2;
        }

        public bool ContainAgent(int agent)
        {
            return this.agent1 == agent || this.agent2 == agent;
        }
    }

    public RectTransform _btnLeft;
    public RectTransform _btnRight;
    public UIAgentInfo _agent1;
    public UIAgentInfo _agent2;
    public Text _content;

    protected List<MarryPairs> _marryData;

    protected int _index;

    protected void ShowInfo()
    {
        // _index must stay within _marryData, which Open ensures is not empty before this is first
        // called.
        MarryPairs pair = _marryData[_index];

        _agent1.Show(false, pair.agent1);
        _agent2.Show(false, pair.agent2);
        // Both names come from the lodger records, looked up by agent ID.
        _content.text = string.Format("恭喜{0:S}和{1:S}喜结良缘", SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerRecordGet(pair.agent1).Name, 
            SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerRecordGet(pair.agent2).Name);
    }

    public override void Open(params object[] param)
    {
        _marryData = new List<MarryPairs>();
        foreach (var record in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._lodgerRecords)
        {
            // A positive _married value is taken as the partner's ID; zero or below means
            // unmarried.
            if(record.Value._married > 0)
            {
                bool haveData = false;
                foreach(var data in _marryData)
                {
                    // Each couple appears in both partners' records, so the second record is
                    // skipped: records 3→7 and 7→3 give the single pair (3,7).
                    if(data.ContainAgent(record.Key) || data.ContainAgent(record.Value._married))
                    {
                        haveData = true;
                        break;
                    }
                }

                if (!haveData)
                {
                    _marryData.Add(new MarryPairs(record.Key, record.Value._married));
                }
            }
        }

        // With no pairs, base.Open is never called and the panel is hidden again right after the
        // message.
        if(_marryData.Count <= 0)
        {
            SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "一张结婚证都没有呢，\n赶快去帮住客大人们培养感情吧！", UIMessageBoxBtnStat.ok, null);
            SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.AchiveMarry, UIManager.CanvasType.CanvasTop);
            return;
        }

        base.Open(param);

        _index = 0;

        // The first page has nothing to its left; right is enabled only when a second pair exists.
        _btnLeft.Find("Disable").GetComponent<Image>().enabled = true;
        _btnLeft.Find("Enable").GetComponent<Image>().enabled = false;

        if (_marryData.Count > 1)
        {
            _btnRight.Find("Disable").GetComponent<Image>().enabled = false;
            _btnRight.Find("Enable").GetComponent<Image>().enabled = true;
        }
        else
        {
            _btnRight.Find("Disable").GetComponent<Image>().enabled = true;
            _btnRight.Find("Enable").GetComponent<Image>().enabled = false;
        }

        ShowInfo();
    }

    public void OnLeftClick()
    {
        // The left and right handlers do nothing at the ends of the list, and moving either way
        // always enables the opposite button.
        if(_index > 0)
        {
            _index--;

            _btnRight.Find("Disable").GetComponent<Image>().enabled = false;
            _btnRight.Find("Enable").GetComponent<Image>().enabled = true;

            // Reaching index 0 disables left again.
            if(_index <= 0)
            {
                _btnLeft.Find("Disable").GetComponent<Image>().enabled = true;
                _btnLeft.Find("Enable").GetComponent<Image>().enabled = false;
            }
            else
            {
                _btnLeft.Find("Disable").GetComponent<Image>().enabled = false;
                _btnLeft.Find("Enable").GetComponent<Image>().enabled = true;
            }

            ShowInfo();
        }
    }

    public void OnRightClick()
    {
        if(_index < _marryData.Count - 1)
        {
            _index++;

            _btnLeft.Find("Disable").GetComponent<Image>().enabled = false;
            _btnLeft.Find("Enable").GetComponent<Image>().enabled = true;

            // Reaching the last pair disables right again.
            if (_index >= _marryData.Count - 1)
            {
                _btnRight.Find("Disable").GetComponent<Image>().enabled = true;
                _btnRight.Find("Enable").GetComponent<Image>().enabled = false;
            }
            else
            {
                _btnRight.Find("Disable").GetComponent<Image>().enabled = false;
                _btnRight.Find("Enable").GetComponent<Image>().enabled = true;
            }

            ShowInfo();
        }
    }

    public void OnCloseClick()
    {
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.AchiveMarry, UIManager.CanvasType.CanvasTop);
    }
}
