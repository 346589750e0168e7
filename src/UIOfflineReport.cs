/*
 * Offline report panel. It shows a lodger row only for a positive count and shows either the loss
 * row or the gain row depending on the sign of the money change.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIOfflineReport : UIBaseFullRect
{
	public GameObject _lodgerGO;
	public GameObject _moneyReduceGO;
	public GameObject _moneyAddGO;
	public Text _lodgers;
	public Text _moneyReduce;
	public Text _moneyAdd;

	public override void Open(params object[] param)
	{
		base.Open(param);
		SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Voice_Offline);

		// These unboxing casts need exact types: param[0] must be a boxed float and param[1] a
		// boxed int, or the cast throws.
		float money = (float)param[0];
		int lodgers = (int)param[1];
		if (lodgers > 0)
		{
			_lodgers.text = lodgers + "位";
			Utility.SetActive(_lodgerGO, true);
		}
		else
		{
			Utility.SetActive(_lodgerGO, false);
		}
		if (money < 0)
		{
			// The int cast truncates toward zero, so -12.7 shows as -12. A change of exactly 0
			// goes to the gain row and shows 0.
			_moneyReduce.text = ((int)money)+"";
			Utility.SetActive(_moneyReduceGO, true);
			Utility.SetActive(_moneyAddGO, false);
		}
		else
		{
			_moneyAdd.text = ((int)money) + "";
			Utility.SetActive(_moneyReduceGO, false);
			Utility.SetActive(_moneyAddGO, true);
		}
	}

	public void OnCloseClick()
	{
		SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
		SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.OfflineReport, UIManager.CanvasType.CanvasMessage);
	}
}
