/*
 * Shows the world event at the head of the apartment's active queue as a looping image animation.
 * Open reads the event id with Peek and resets the frames. LateUpdate advances a frame every
 * TWEENTIME seconds. OnFinish dequeues and finishes the event, saves the game, hides this UI and
 * forces the event's NPC to finish its state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIWorldEvent : UIBaseFullRect
{
    public const float TWEENTIME = 0.3f;

    public Image _image;
    public Text _content;
    public GameObject _selectionPanel;
    public List<Button> _selections;

    protected LuaManager.CfgWorldEvent _cfgEvent;

    protected int _imageIndex;

    protected float _timer;

    /// <summary>
    /// The timer resets to 0 rather than subtracting TWEENTIME, so any time past 0.3 s is dropped.
    /// </summary>
    void LateUpdate()
    {
        _timer += Time.deltaTime;

        if(_timer >= TWEENTIME)
        {
            ShowImage();
            _timer = 0f;
        }
    }

    void OnEnable()
    {
        Debug.Log("onenable");
    }

    public override void Open(params object[] param)
    {
        base.Open(param);

        ShowEvent();
        OnDialogClick();
    }

    /// <summary>
    /// Frames are loaded from Texture/World/&lt;id&gt;/&lt;n&gt;, and a missing frame wraps to 1.
    /// For example, a folder with frames 1 to 3 cycles 1, 2, 3, 1.
    /// </summary>
    void ShowImage()
    {
        _imageIndex++;
        _image.sprite = ResourceManager.Load<Sprite>(string.Format("Texture/World/{0:S}/{1:S}", _cfgEvent.ID.ToString(),_imageIndex.ToString()));
        if (null == _image.sprite)
        {
            _imageIndex = 1;
            _image.sprite = ResourceManager.Load<Sprite>(string.Format("Texture/World/{0:S}/1", _cfgEvent.ID.ToString()));
        }
    }

    void ShowEvent()
    {
        // Peek leaves the event in the queue; only OnFinish removes it.
        var eventId = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._activedWorldEventQueue.Peek();
        _cfgEvent = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgWorldEvent(eventId);

        _selectionPanel.SetActive(false);
        _timer = 0f;
        _imageIndex = 0;
        ShowImage();
    }

    void OnFinish(UIMessageBoxBtnStat stat)
    {
        // The event is dequeued and finished before the save, so the saved game includes both
        // changes.
        SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._activedWorldEventQueue.Dequeue();
        SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.FinishWorldEvent(_cfgEvent.ID);

        GameSaveLoad.Save(SingletonMonoBehaviour<GameManager>.Instance.game);

        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.WorldEvent, UIManager.CanvasType.CanvasTop);
        SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.NPCGet(_cfgEvent.npc).ForceFinishState();
    }

    public void OnDialogClick()
    {
    }

    public void OnSelect(int index)
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click, false);  
    }
}
