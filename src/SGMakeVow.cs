/*
 * Plays a scripted prayer scene and grants a reward. Start resets positions and hides the banana,
 * drips, boxes and cover, then launches MyTween. MyTween walks the cat in while UpdateCat cycles
 * walk frames, throws the banana, flashes two drips, raises the elephant and finally reveals the
 * boxes. OnBoxClick grants the drawn reward and ends the game two seconds later.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SGMakeVow : SGGame {
	public Sprite[] _catWalk;
	public Sprite _catStop;
	public Image _catImage;
	public SGMakeVowBanana _banana;
	public RectTransform _cat;
	public RectTransform _elephent;
	public GameObject _drip1;
	public GameObject _drip2;
	public GameObject _boxes;
	public AnimationCurve _curve;
	public GameObject _cover;
	int _index;

	private void Start () {
		_catImage.sprite = _catWalk[_index];
		_cat.anchoredPosition = new Vector2 (-602, -298);
		_elephent.anchoredPosition = new Vector2 (220, -550);
		Utility.SetActive (_banana.gameObject, false);
		Utility.SetActive (_drip1, false);
		Utility.SetActive (_drip2, false);
		Utility.SetActive (_boxes, false);
		Utility.SetActive(_cover, false);
		StartCoroutine (MyTween ());
	}

	IEnumerator MyTween () {
		// A new walk frame every 0.25 s across the 2.5 s walk, so about ten frame changes before
		// CancelInvoke stops them.
		InvokeRepeating ("UpdateCat", 0.25f, 0.25f);
		_cat.DOAnchorPosX (-260, 2.5f).SetEase (Ease.Linear);
		yield return new WaitForSeconds (2.5f);
		CancelInvoke ();
		_catImage.sprite = _catStop;
		_banana.gameObject.SetActive (true);
		yield return null;
		// The wait uses _banana.time, which the banana's OnEnable recomputes when it is activated
		// just above.
		yield return new WaitForSeconds (_banana.time);
		_banana.gameObject.SetActive (false);
		_drip1.SetActive (true);
		yield return new WaitForSeconds (0.3f);
		_drip1.SetActive (false);
		_drip2.SetActive (true);
		yield return new WaitForSeconds (0.3f);
		_drip2.SetActive (false);
		// SetLoops(-1) keeps the cat bobbing indefinitely.
		_cat.DOAnchorPosY (-294, 0.5f).SetLoops (-1);
		_elephent.DOAnchorPosY (-33, 2.5f).SetEase (_curve);
		// Waits slightly longer than the elephant's 2.5 s rise before showing the boxes.
		yield return new WaitForSeconds (2.6f);
		_boxes.SetActive (true);
	}

	void UpdateCat () {
		_index++;
		if (_index >= _catWalk.Length)
			_index = 0;
		_catImage.sprite = _catWalk[_index];
	}

	public void OnBoxClick () {
		// Only a banana-type reward is credited here, with reward.ID used as the amount; other
		// drawn types add nothing.
		var reward = SingletonSpawningMonoBehaviour<LuaManager>.Instance._cfgPray.GetRandomReward(new System.Collections.Generic.List<LuaManager.CfgPray.RewardData>());
		var type = reward.type;
		if (type == BagItemData.Type.Banana) {
			SingletonSpawningMonoBehaviour<GameManager>.Instance.game.Income(reward.ID);
			SingletonMonoBehaviour<UIManager>.Instance.ShowHint("获得" + reward.ID + "香蕉");
		}
		// The cover is shown immediately and the game ends through a two-second delayed call.
		Utility.SetActive(_cover, true);
		SingletonSpawningMonoBehaviour<DelayCallFunctionManager>.Instance.StartDelayCallFunction(gameObject, () => {
			SingletonSpawningMonoBehaviour<GameManager>.Instance.EndSmallGame(gameObject);
		}, 2f);
	}
}
