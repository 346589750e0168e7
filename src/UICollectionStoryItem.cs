using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Sets up one slot of a story strip by index. Slots inside the data light stars from the story
/// config and return the story image for the caller to fill. The slot right after the end shows the
/// unknown image, and later slots are hidden. The config is read without a null check, so every
/// listed story id must exist in it.
/// </summary>
public class UICollectionStoryItem : MonoBehaviour
{
    public Image _story;
    public List<Image> _stars;
    public Image _unkonwn;

    public Image Show(int index, List<int> data)
    {
        if (index < data.Count)
        {
            var config = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgStoryEvent(data[index]);
            for(int i = 0;i < _stars.Count;i++)
            {
                // Star i shows when i < star, so a star value of 2 shows stars 0 and 1.
                _stars[i].gameObject.SetActive(i < config.star);
                SingletonMonoBehaviour<UIManager>.Instance.ResetUIDynamicImage(_stars);
            }
            Utility.SetActive(gameObject, true);
            Utility.SetActive(_story.gameObject, true);
            Utility.SetActive(_unkonwn.gameObject, false);
            return _story;
        }
        else if (index == data.Count)
        {
            Utility.SetActive(gameObject, true);
            Utility.SetActive(_story.gameObject, false);
            Utility.SetActive(_unkonwn.gameObject, true);
            SingletonMonoBehaviour<UIManager>.Instance.ResetUIDynamicImage(new List<Image>() { _unkonwn });
        }
        else
        {
            Utility.SetActive(gameObject, false);
        }
        return null;
    }
}
