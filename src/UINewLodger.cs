/*
 * Message panel announcing a new lodger. Open plays a voice clip, shows the agent for the template
 * ID and fills in that lodger's recorded name, and closing hides the panel on the message canvas.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UINewLodger : UIBaseFullRect
{
	public UIAgentInfo _agent;
	public Text _text;

	public override void Open(params object[] param)
	{
		base.Open(param);
		SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Voice_Offline);

		// This is an unboxing cast, so param[0] must hold a boxed int; any other type throws.
		int templateID = (int)param[0];
		_agent.Show(false, templateID, false, null);
		_text.text = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerRecordGet(templateID).Name;
	}

	public void OnCloseClick()
	{
		SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
		SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.NewLodger, UIManager.CanvasType.CanvasMessage);
	}
}
