/*
 * Runs the tutorial one step at a time. It loads the step's data prefab by number, shows its
 * dialog, and moves on to the next step when the dialog finishes. The step counter lives in the
 * game state, and a missing prefab hides the tutorial UI.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UITutorial : UIBaseFullRect
{
	protected UITutorialDialog _dialog;
	protected UITutorialData _data;

	public override void Open(params object[] param)
	{
		base.Open(param);

		// The dialog is created once and then reused; zeroing its size delta and position fits it
		// to its anchors.
		if (null == _dialog)
		{
			_dialog = Instantiate(ResourceManager.Load<UITutorialDialog>("UI/Tutorial/UITutorialDialog"));
			Utility.SetParent(_dialog.transform, transform);
			RectTransform rtf = _dialog.GetComponent<RectTransform>();
			rtf.sizeDelta = rtf.anchoredPosition = Vector2.zero;
		}

		// A bool first argument delays the start until the start animation UI is gone or inactive.
		if (param.Length != 0 && param[0] is bool)
		{
			StartCoroutine(StartTutoral());
		}
		else
			ShowTutorial();
	}

	IEnumerator StartTutoral()
	{
		// Waiting one frame lets the start animation UI register before it is checked.
		yield return null;
		while (SingletonMonoBehaviour<UIManager>.Instance.ExsitsUI(UIManager.UIType.StartAnim)
			&& SingletonMonoBehaviour<UIManager>.Instance.GetUI(UIManager.UIType.StartAnim, UIManager.CanvasType.CanvasMessage).gameObject.activeSelf)
		{
			yield return null;
		}
		ShowTutorial();
	}

	protected void ShowTutorial()
	{
		_dialog.Clear();

		if (null != _data)
		{
			Destroy(_data.gameObject);
			_data = null;
		}

		// Prefabs are numbered from 1: step 0 loads "UITutorialData_1".
		UITutorialData cloud = ResourceManager.Load<UITutorialData>(string.Concat("UI/Tutorial/UITutorialData_", SingletonMonoBehaviour<GameManager>.Instance.game._tutorialStep + 1));
		if (null != cloud)
		{
			_data = Instantiate(cloud);
		}

		if (null != _data)
		{
			Utility.SetParent(_data.transform, transform);
			// As the first sibling, the step content draws behind the dialog.
			_data.transform.SetAsFirstSibling();

			if (_data._resetSize)
			{
				RectTransform rtf = _data.GetComponent<RectTransform>();
				rtf.sizeDelta = rtf.anchoredPosition = Vector2.zero;
			}

			if (null != _data._customCallback)
			{
				_data._customCallback.Invoke();
			}

			_dialog.Show(_data._useNormalBg, _data._dialog, FinishTutorial);
		}
		else
			SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Tutorial, UIManager.CanvasType.CanvasMessage);
	}

	protected void FinishTutorial()
	{
		if (null != _data)
		{
			_data.OnDialogFinish();
			// Such steps stay on the current step and leave advancing to other code.
			if (_data._donotEndWithDialog)
				return;
		}
		// The cap keeps the counter from overflowing past int.MaxValue.
		if (SingletonMonoBehaviour<GameManager>.Instance.game._tutorialStep < int.MaxValue)
			SingletonMonoBehaviour<GameManager>.Instance.game._tutorialStep += 1;
		ShowTutorial();
	}
}
