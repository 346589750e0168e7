/*
 * Runs the coffee-area screen. While a coffee story is active, each frame gives every lodger in
 * the coffee area a portrait in the first free agent image. Each filled image is named after its
 * lodger id, so the same lodger is not added twice. Opening the screen clears all portraits.
 * Clicking a portrait opens the active story's conversation, and its end callback releases the
 * stories involved, resets the active story to zero and clears the portraits.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UICoffee : UIBaseFullRect
{
    public GameObject _hint;
    public List<Image> _agents;
    public GameObject _night;
    public GameObject _cup;

    private void Update()
    {
        // The cup is shown first and hidden again later in the same frame when a coffee lodger is
        // found, so it stays visible only when there are none.
        Utility.SetActive(_cup, true);
        var lodgers = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers();
        foreach(var item in lodgers)
        {
            if(item.Value._areaCurrent == EnumArea.Coffee && SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._activedCoffeeStory != 0)
            {
                // Images are checked in list order, and an active image's object name holds the id
                // of the lodger it shows. If every image is active and none matches, the lodger
                // gets no portrait.
                foreach (var image in _agents)
                {
                    if (!image.gameObject.activeSelf)
                    {
                        image.gameObject.name = item.Key.ToString();

                        // For lodger 12 this loads from "Animations/Agent/Lodger_12_Day".
                        image.sprite = ResourceManager.FindSprite("Animations/Agent/"+"Lodger_" + item.Key + "_Day", "office-1");
                        image.SetNativeSize();
                        image.gameObject.SetActive(true);
                        break;
                    }
                    else if(image.gameObject.name == item.Key.ToString())
                    {
                        break;
                    }
                }
                Utility.SetActive(_cup, false);
            }
        }

        Utility.SetActive(_night, SingletonMonoBehaviour<GameManager>.Instance.game._time.IsNight);
    }

    public override void Open(params object[] param)
    {
        base.Open(param);

        foreach (var item in _agents)
        {
            if (item.gameObject.activeSelf)
            {
                item.gameObject.SetActive(false);
            }
        }

        _hint.SetActive(false);
    }

    public void OnClickBg()
    {
        // The hint is only offered while no portrait is shown.
        foreach (var item in _agents)
        {
            if (item.gameObject.activeSelf)
            {
                return;
            }
        }

        // Deactivating before activating puts the hint through a disable and enable cycle even
        // when it is already visible.
        _hint.SetActive(false);
        _hint.SetActive(true);
    }

    public void OnAgentClick()
    {
        // The active story id and OnConversationEnd are passed to the conversation view as its
        // parameters.
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Conversation, UIManager.CanvasType.CanvasTop, SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._activedCoffeeStory, (UnityEngine.Events.UnityAction)OnConversationEnd);
    }

    public void OnConversationEnd()
    {
        var lodgers = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers();
        foreach (var item in lodgers)
        {
            if (item.Value._areaCurrent == EnumArea.Coffee)
            {
                item.Value.ReleaseStory();
                // The partner is looked up with the negated _lodgerStory value, and a null result
                // is skipped.
                var npc = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(-item.Value._lodgerStory);
                if (npc != null)
                {
                    npc.ReleaseStory();
                }
            }
        }

        // Zero means no coffee story is active, so Update stops placing portraits.
        SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._activedCoffeeStory = 0;
        foreach (var item in _agents)
        {
            if (item.gameObject.activeSelf)
            {
                item.gameObject.SetActive(false);
            }
        }
    }

    public void OnCloseClick()
    {
        // Closing returns to the apartment screen on the normal canvas and shows the hall area.
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Coffee, UIManager.CanvasType.CanvasTop);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Apartment, UIManager.CanvasType.CanvasNormal);
        SingletonMonoBehaviour<GameRenderManager>.Instance.ShowArea(EnumArea.Hall, false);
    }
}
