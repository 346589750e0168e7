/*
 * A full-screen story card with optional Open parameters. Parameter 0 is the story id, which sets
 * the image and the star count. Parameter 1 is a UnityEvent to run on hide, and parameter 2 a bool
 * for the text's visibility. The card then moves itself to the last sibling so it draws on top.
 * Hide runs the stored callback once and clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStoryCard : UIBaseFullRect
{
    public GameObject _text;
    public Image _image;

    public Transform _star;

    protected UnityEngine.Events.UnityEvent _callback = null;
    public override void Open(params object[] param)
    {
        base.Open(param);
        if(param.Length != 0)
        {
            _image.sprite = ResourceManager.Load<Sprite>("Texture/Story/" + SingletonMonoBehaviour<GameManager>.Instance.GetImageSceneType()  + "/" + param[0].ToString());

            // param[0] is turned into a string for the path but unboxed for the lookup, so it must
            // be a boxed int. A missing config leaves star at zero, and every star is hidden.
            var cfg = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgStoryEvent((int)param[0]);
            int star = 0;
            if(cfg != null)
            {
                star = cfg.star;
            }
            for (int i = 0;i < _star.childCount; i++)
            {
                Utility.SetActive(_star.GetChild(i).gameObject, i < star);
            }
        }

        // The callback is cleared on every Open so an earlier one is not carried over. The as cast
        // yields null when param[1] is not a UnityEvent.
        _callback = null;
        if(param.Length > 1 && param[1] != null)
        {
            _callback = param[1] as UnityEngine.Events.UnityEvent;
        }
        if(param.Length > 2)
        {
            // True shows the text object and false hides it.
            bool hide = (bool)param[2];
            Utility.SetActive(_text, hide);
        }
        transform.SetAsLastSibling();
    }

    public override void Hide()
    {
        base.Hide();
        if(_callback != null)
        {
            _callback.Invoke();
            // Clearing after the call means a second Hide does not run the callback again.
            _callback = null;
        }
    }

    public void OnCloseClick()
    {
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.StoryCard, UIManager.CanvasType.CanvasTop);
    }
}
