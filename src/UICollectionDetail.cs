/*
 * Fills the lodger detail screen for the lodger id passed as the first Open parameter. Open shows
 * the name, sex icon and front tags from the lodger's record and config. It then lists the
 * lodger's story events and type-4 letter events in one shared row list, plus four wish slots
 * unlocked by wish level. Tag and row lists grow by cloning their first element, and extra objects
 * are hidden. Other handlers rename the lodger, show relations and the wish, and open a row's
 * story or letter from the id in its object name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UICollectionDetail : UIBaseFullRect
{
    public Text _name;
    public InputField _input;
    public UIAgentInfo _agent;
    public GameObject _female;
    public GameObject _male;
    public List<GameObject> _tags;
    public List<Transform> _stories;

    public List<Transform> _items;


    public UIAgentInfo _relationAgent;
    public List<UICollectionRelationItem> _relations;
    public List<Color> _circleOutColors;
    public List<Color> _circleInColors;
    public List<Sprite> _relationIcons;

    public UIAgentInfo _wishAgent;
    public Text _wishText;
    public Text _wishContent;
    public GameObject _wishFinish;

    /// <summary>
    /// Lodger id set by Open and read by every handler.
    /// </summary>
    protected int _id;
    public override void Open(params object[] param)
    {
        base.Open(param);
        // param[0] must be a boxed int. The record's fields are read without a null check, so a
        // record must exist for this id.
        _id = (int)param[0];
        var record = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerRecordGet(_id);
        var cfg = record.CfgLodger;

        _name.text = record.Name;
        _input.gameObject.SetActive(false);
        _agent.Show(false, _id);
        Utility.SetActive(_female, cfg.sex == EnumLodger_Sex.Female);
        Utility.SetActive(_male, cfg.sex == EnumLodger_Sex.Male);
        for (int i = 0; i < cfg.front_tag.Length; i++)
        {
            // Extra tags are cloned from _tags[0] under the same parent, so _tags needs at least
            // one template. For example, 3 tags with 2 objects clones one more.
            if(i >= _tags.Count)
            {
                GameObject go = UnityEngine.Object.Instantiate(_tags[0]);
                Utility.SetParent(go.transform, _tags[0].transform.parent);
                _tags.Add(go);
            }
            _tags[i].GetComponentInChildren<Text>().text = cfg.front_tag[i];
            _tags[i].SetActive(true);
        }
        for (int i = cfg.front_tag.Length; i < _tags.Count; i++)
        {
            _tags[i].SetActive(false);
        }

        // Collects the story events whose actor is this lodger.
        List<LuaManager.CfgStoryEvent> storyConfig = new List<LuaManager.CfgStoryEvent>();
        foreach(var item in SingletonMonoBehaviour<LuaManager>.Instance.GetAllCfgStoryEvent())
        {
            if(item.actor == _id)
            {
                storyConfig.Add(item);
            }
        }

        for (int i = 0; i < storyConfig.Count; i++)
        {
            if (i >= _stories.Count)
            {
                Transform trans = UnityEngine.Object.Instantiate(_stories[0]);
                Utility.SetParent(trans, _stories[0].transform.parent);
                _stories.Add(trans);
            }
            // In each row, child 0 is the title text and child 2 the locked cover. Unlocked rows
            // are named by story id; locked rows get an empty name, which OnStoryClick ignores.
            if (record._unlockedStories.Contains(storyConfig[i].ID))
            {
                Utility.SetActive(_stories[i].GetChild(0).gameObject, true);
                Utility.SetActive(_stories[i].GetChild(2).gameObject, false);

                _stories[i].GetChild(0).GetComponent<Text>().text = storyConfig[i].name;
                _stories[i].gameObject.name = storyConfig[i].ID.ToString();
            }
            else
            {
                Utility.SetActive(_stories[i].GetChild(2).gameObject, true);
                Utility.SetActive(_stories[i].GetChild(0).gameObject, false);

                _stories[i].gameObject.name = "";
            }
            Utility.SetActive(_stories[i].gameObject, true);
        }

        List<LuaManager.CfgLetterEvent> letterConfig = new List<LuaManager.CfgLetterEvent>();
        foreach (var item in SingletonMonoBehaviour<LuaManager>.Instance._cfgLetterEvents)
        {
            if (item.lodger == _id && item.type == 4)
            {
                letterConfig.Add(item);
            }
        }
        // Letter rows continue after the story rows. With 3 stories and 2 letters, letters fill
        // rows 3 and 4, and index = i - 3 maps them to letters 0 and 1. A letter counts as
        // unlocked once its id is in the apartment's finished letter list.
        for (int i = storyConfig.Count; i < storyConfig.Count + letterConfig.Count; i++)
        {
            int index = i - storyConfig.Count;

            if (i >= _stories.Count)
            {
                Transform trans = UnityEngine.Object.Instantiate(_stories[0]);
                Utility.SetParent(trans, _stories[0].transform.parent);
                _stories.Add(trans);
            }
            if (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._finishedLetterEventList.Contains(letterConfig[index].ID))
            {
                Utility.SetActive(_stories[i].GetChild(0).gameObject, true);
                Utility.SetActive(_stories[i].GetChild(2).gameObject, false);

                _stories[i].GetChild(0).GetComponent<Text>().text = letterConfig[index].name;
                _stories[i].gameObject.name = letterConfig[index].ID.ToString();
            }
            else
            {
                Utility.SetActive(_stories[i].GetChild(2).gameObject, true);
                Utility.SetActive(_stories[i].GetChild(0).gameObject, false);

                _stories[i].gameObject.name = "";
            }
            Utility.SetActive(_stories[i].gameObject, true);
        }
        // Rows beyond both lists, such as those left over from a lodger with more entries, are
        // hidden.
        for (int i = storyConfig.Count + letterConfig.Count; i < _stories.Count; i++)
        {
            Utility.SetActive(_stories[i].gameObject, false);
        }


        // There are always four wish slots. Slot i unlocks when _wishLevel > i, so wish level 2
        // unlocks slots 0 and 1.
        for (int i = 0; i < 4; i++)
        {
            if(i >= _items.Count)
            {
                Transform trans = UnityEngine.Object.Instantiate(_items[0]);
                Utility.SetParent(trans, _items[0].transform.parent);
                _items.Add(trans);
            }

            bool unlock = record._wishLevel > i;
            Utility.SetActive(_items[i].GetChild(0).gameObject, !unlock);
            Utility.SetActive(_items[i].GetChild(1).gameObject, unlock);
            if (unlock)
            {
                // An unlocked slot uses the sprite named id-(i+1); for lodger 7, slot 0 uses
                // "7-1".
                _items[i].GetChild(1).GetComponent<Image>().sprite = ResourceManager.FindSprite("Texture/Room/LodgerItem/Room_LodgerItem_Day", _id + "-" + (i + 1));
            }
            else
            {
                _items[i].GetChild(0).GetChild(1).gameObject.SetActive(false);
            }
        }

        gameObject.SetActive(true);
    }


    public void OnCloseClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.ColletionItem, UIManager.CanvasType.CanvasTop);
    }

    public void OnInputClick()
    {
        // The input starts from the shown name, and the label is cleared while editing.
        _input.text = _name.text;
        _name.text = "";
        _input.gameObject.SetActive(true);
        _input.Select();
    }
    public void OnInputEnd(string name)
    {
        // An empty input keeps the old name. In both cases the label re-reads Name from the
        // record.
        if (!string.IsNullOrEmpty(_input.text))
        {
            SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerRecordGet(_id)._replaceName = _input.text;
        }
        _name.text = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerRecordGet(_id).Name;
        _input.gameObject.SetActive(false);
    }

    public void OnRelationClick()
    {
        _relationAgent.Show(false, _id);
        AgentLodgerData lodger = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(_id);
        if (lodger == null) // 没有入住
        {
            for (int i = 0; i < _relations.Count; ++i)
            {
                Utility.SetActive(_relations[i].gameObject, false);
            }
            return;
        }

        // Other lodgers are gathered in dictionary order. Only as many as there are relation items
        // are shown; the rest are left out.
        List<int> lodgers = new List<int>();
        var alls = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers();
        foreach (var item in alls)
        {
            if (item.Key != _id)
            {
                lodgers.Add(item.Key);
            }
        }

        for (int i = 0; i < _relations.Count; ++i)
        {
            if (i < lodgers.Count)
            {
                int relationLevel = StaticData.GetLodgerRelationLevel(lodger.GetRelation(lodgers[i]));
                // Marriage is checked before the lover, so a lodger who is both shows level 4.
                // Levels index the colour and icon lists read by UICollectionRelationItem, so
                // those lists need at least five entries.
                if(lodger._record._married == lodgers[i])
                {
                    relationLevel = 4;
                }
                else if(lodger.Lover == lodgers[i])
                {
                    relationLevel = 3;
                }
                _relations[i].Show(lodgers[i], relationLevel);
                Utility.SetActive(_relations[i].gameObject, true);
            }
            else
            {
                Utility.SetActive(_relations[i].gameObject, false);
            }
        }
    }

    public void OnWishClick()
    {
        _wishAgent.Show(false, _id);
        AgentLodgerRecordData record = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerRecordGet(_id);
        // A wish still in the InActive state shows placeholders in place of its text.
        if(record._wish == AgentLodgerData.LodgerWish.InActive)
        {
            _wishText.text = "心愿:\n？？？？";
            _wishContent.text = "达成条件:\n？？？？";
            _wishFinish.SetActive(false);
        }
        else
        {
            // An active wish takes its text from the lodger config, and the finish marker shows
            // only in the Finish state.
            var cfg = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgLodger(_id);
            _wishText.text = "心愿:\n" + cfg.wish;
            _wishContent.text = "达成条件:\n" + cfg.wish_content;
            _wishFinish.SetActive(record._wish == AgentLodgerData.LodgerWish.Finish);
        }
    }

    public void OnStoryClick(GameObject story)
    {
        if(string.IsNullOrEmpty(story.name))
        {
            return;
        }

        // Row names hold ids. For example, 3105 opens the wish letter view and 1203 opens a
        // conversation.
        int id = int.Parse(story.name);
        if (id >= 3000 && id < 5000)
        {
            SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.WishLetter, UIManager.CanvasType.CanvasTop, id);
        }
        else
        {
            SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Conversation, UIManager.CanvasType.CanvasTop, id);
        }
    }
}
