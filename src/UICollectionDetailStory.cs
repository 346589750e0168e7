/*
 * Shows one story entry: the name from the story config, a type badge chosen from the id's
 * thousands, and stars up to the config's star count. ReviewStory opens the conversation for the
 * stored id. The config is used without a null check, so the story must exist in it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UICollectionDetailStory : MonoBehaviour
{
    public GameObject _typeBg;
    public GameObject _typeCoffee;
    public GameObject _typePropose;
    public Text _name;
    public List<GameObject> _stars;

    protected int _story;
    public void Show(int story)
    {
        _story = story;
        var config = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgStoryEvent(story);
        _name.text = config.name;
        // Integer division picks the badge. 1999 gives 1 and shows the background badge, 3050
        // gives 3 and shows the coffee badge, and any other quotient, such as 0 or 4, shows the
        // propose badge.
        switch(story / 1000)
        {
            case 1:
            case 2:
                {
                    Utility.SetActive(_typeBg, true);
                    Utility.SetActive(_typeCoffee, false);
                    Utility.SetActive(_typePropose, false);
                    break;
                }
            case 3:
                {
                    Utility.SetActive(_typeBg, false);
                    Utility.SetActive(_typeCoffee, true);
                    Utility.SetActive(_typePropose, false);
                    break;
                }
            default:
                {
                    Utility.SetActive(_typeBg, false);
                    Utility.SetActive(_typeCoffee, false);
                    Utility.SetActive(_typePropose, true);
                    break;
                }
        }

        for(int i = 0;i < _stars.Count; i++)
        {
            // Star i shows when star >= i + 1, so a star value of 2 lights the first two.
            Utility.SetActive(_stars[i], config.star >= i + 1);
        }

        gameObject.SetActive(true);
    }

    public void ReviewStory()
    {
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Conversation, UIManager.CanvasType.CanvasTop, _story);
    }
}
