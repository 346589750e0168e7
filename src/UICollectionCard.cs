/*
 * Shows a story card. It loads the card image from the scene image type and the story id, fills
 * the description from the story config, and activates the card. ReplayStory restarts the dialog
 * for the stored story id.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICollectionCard : MonoBehaviour
{
    public Image _cardImage;
    public Text _cardDesc;

    protected int _story;

    public void Show(int story)
    {
        _story = story;
        _cardImage.sprite = ResourceManager.Load<Sprite>("Texture/Story/" + SingletonMonoBehaviour<GameManager>.Instance.GetImageSceneType() + "/" + story.ToString());
        LuaManager.CfgStoryEvent config = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgStoryEvent(story);
        // With no config found, the description keeps its previous text.
        if(config != null)
        {
            _cardDesc.text = config.desc;
        }
        gameObject.SetActive(true);
    }

    public void ReplayStory()
    {
        UIDialog.StartDialog(_story, false);
    }
}
