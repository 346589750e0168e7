/*
 * Keeps this panel attached to a target element each frame, picking the target's corner by the
 * screen quadrant the target is in so the panel opens toward the screen center. It deactivates
 * itself when the target is missing or inactive. _target and _canvasTrans are not assigned in this
 * class.
 */
using UnityEngine;

public class UIAnchoredPanel : MonoBehaviour
{
	protected RectTransform _self;
	protected RectTransform _target;
	protected RectTransform _canvasTrans;
	protected Camera _targetCamera;

	void Awake()
	{
		if(null!=_canvasTrans)
			_targetCamera = _canvasTrans.GetComponent<Canvas>().worldCamera;
	}

	/// <summary>
	/// Positions the panel at once on activation instead of waiting for the next Update.
	/// </summary>
	protected virtual void OnEnable()
	{
		Update();
	}

	protected virtual void Update()
	{
		//初始化自身
		if (null == _self)
			_self = GetComponent<RectTransform>();
		//若目标不存在 或 目标脱离激活状态，关闭自身
		if (null == _target || !_target.gameObject.activeInHierarchy)
		{
			gameObject.SetActive(false);
			return;
		}
		//确定目标相机
		if (null == _targetCamera && null != _canvasTrans)
			_targetCamera = _canvasTrans.GetComponent<Canvas>().worldCamera;
		//计算目标
		if (null != _target)
		{
			//设置父节点，即将自身变为目标的子物体
			_self.SetParent(_target);
			//获取目标像素位置
			Vector3 pos = _targetCamera.WorldToScreenPoint(_target.position);
			// Upper-left uses the target's top-right corner with the panel's top-left pivot, so
			// the panel extends right and down; each branch mirrors this for its quadrant.
			if (pos.y > Screen.height / 2)
			{//上半屏
				if (pos.x < Screen.width / 2)
				{//左边
					_self.anchorMin = Vector2.one;
					_self.anchorMax = Vector2.one;
					_self.pivot = Vector2.up;
				}
				else
				{//右边
					_self.anchorMin = Vector2.up;
					_self.anchorMax = Vector2.up;
					_self.pivot = Vector2.one;
				}
				_self.anchoredPosition = Vector2.zero;
			}
			else
			{//下半屏
				if (pos.x < Screen.width / 2)
				{//左边
					_self.anchorMin = Vector2.right;
					_self.anchorMax = Vector2.right;
					_self.pivot = Vector2.zero;
				}
				else
				{//右边
					_self.anchorMin = Vector2.zero;
					_self.anchorMax = Vector2.zero;
					_self.pivot = Vector2.right;
				}
				_self.anchoredPosition = Vector2.zero;
			}
			//还原父节点，即将自身变为画布子物体 并置于最上层
			_self.SetParent(_canvasTrans);
			_self.SetAsLastSibling();
		}
	}
}
