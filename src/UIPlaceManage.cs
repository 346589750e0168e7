/*
 * Shows modules by area. Awake scrolls the area tab strip to its start, selects Hall and binds the
 * scroll-item callback. Open and SelectArea rebuild _areaModules from config for the chosen area
 * and reload the scroll view. The arrow buttons move the strip one tab width at a time, and Update
 * shows or hides each arrow based on the strip's position.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPlaceManage : UIBaseFullRect {
	public RectTransform _areaContent;
	public GameObject _leftArrow;
	public GameObject _rightArrow;
	public UIScrollView2 _scorll;
	protected float _areaWidth = 174;
	protected EnumArea _area;
	protected List<LuaManager.CfgModule> _areaModules;

	void Awake () {
		_areaContent.anchoredPosition = new Vector2(0, _areaContent.anchoredPosition.y);
		_area = EnumArea.Hall;
		_scorll.Init(OnScorllItemUpdate);
	}

	void Update () {
		Utility.SetActive(_leftArrow, _areaContent.anchoredPosition.x < 0);
		// With six tabs of width 174, the right arrow stays visible while x > -348, i.e. until two
		// right clicks.
		Utility.SetActive(_rightArrow, _areaContent.anchoredPosition.x > -(_areaContent.childCount - 4) * _areaWidth);
	}

	void ShowArea () {
		// 获取区域数据
		_areaModules = new List<LuaManager.CfgModule>();
		foreach (var item in SingletonSpawningMonoBehaviour<LuaManager>.Instance._cfgModule) {
			if (item.area == _area)
				_areaModules.Add(item);
		}
		_scorll.Reload(_areaModules.Count);
	}

	bool OnScorllItemUpdate (bool init, int index, GameObject item) {
		// Slots flagged init or past the module list are hidden and report false.
		if (init || index >= _areaModules.Count) {
			Utility.SetActive(item, false);
			return false;
		}
		item.GetComponent<UIPlaceManageItem>().Show(_areaModules[index]);
		Utility.SetActive(item, true);
		return true;
	}

	override public void Open (params object[] param) {
		base.Open(param);
		ShowArea();
	}

	public void OnLeftClick () {
		_areaContent.anchoredPosition += new Vector2(_areaWidth, 0);
	}

	public void OnRightClick () {
		_areaContent.anchoredPosition -= new Vector2(_areaWidth, 0);
	}

	public void SelectArea (GameObject area) {
		// Child 0 marks the selected tab, so clicking the current area does nothing.
		if (area.transform.GetChild(0).gameObject.activeSelf)
			return;
		_areaContent.Find(_area.ToString()).GetChild(0).gameObject.SetActive(false);
		// The tab object's name must match an EnumArea member, or Enum.Parse throws.
		_area = (EnumArea)System.Enum.Parse(typeof(EnumArea), area.name);
		_areaContent.Find(_area.ToString()).GetChild(0).gameObject.SetActive(true);
		ShowArea();
	}

	public void OnCloseClick () {
		SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
		SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.PlaceManage, UIManager.CanvasType.CanvasTop);
	}
}
