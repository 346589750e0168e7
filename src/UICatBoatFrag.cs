/*
 * Shows one dropped reward pickup: Show stores its type and amount or id, switches the banana or
 * fragment visual and starts DropStart's grow-and-spin. The collider stays off while falling or
 * flying, so only landed pickups can be hit, and Collect pays a banana as money or any other type
 * as one bag fragment.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class UICatBoatFrag : MonoBehaviour
{
	public enum FragType
	{
		Banana = 0,
		Clerk,
		Gift,
		Equip,
		Dress,
	}

	public RectTransform _rect;
	public UIEffectFlyRect _fly;
	public GameObject _frag;
	public GameObject _banana;
	public BoxCollider _collider;

	/// <summary>
	/// For Banana, _param is a money amount; for the other types it is the item id.
	/// </summary>
	public FragType _type
	{
		get;
		private set;
	}

	public int _param
	{
		get;
		private set;
	}

	public void Show( FragType type, int param )
	{
		_type = type;
		_param = param;
		switch( type )
		{
			case FragType.Banana:
				Utility.SetActive( _banana, true );
				Utility.SetActive( _frag, false );
				break;
			case FragType.Gift:
			case FragType.Clerk:
			case FragType.Equip:
			case FragType.Dress:
				Utility.SetActive( _frag, true );
				Utility.SetActive( _banana, false );
				break;
		}
		gameObject.SetActive( true );
		DropStart();
	}

	public void Fly( Vector2 from, Vector2 to, UnityAction< GameObject > callback )
	{
		_fly.Fly( from, to, callback );
		_collider.enabled = false;
	}

	public void DropStart()
	{
		_collider.enabled = false;
		_rect.localEulerAngles = new Vector3( 0, 0, 0 );
		_rect.localScale = new Vector3( 0.2f, 0.2f, 1.0f );
		_rect.DOScale( Vector3.one, 0.8f );
		// Spins forever, one full turn every 0.1–0.2 s, until DropEnd kills the tweens.
		_rect.DORotate( new Vector3( 0, 0, 360 ), GameManager.Instance.random.Random( 0.1f, 0.2f ),
			RotateMode.FastBeyond360 ).SetLoops( -1 );
	}

	/// <summary>
	/// DOKill stops every tween on _rect, including the scale-in if it is still running.
	/// </summary>
	public void DropEnd()
	{
		_collider.enabled = true;
		_rect.DOKill();
	}

	/// <summary>
	/// A banana adds _param as income; every other type adds one fragment of item _param.
	/// </summary>
	public void Collect()
	{
		switch( _type )
		{
			case FragType.Banana:
				GameManager.Instance.game.Income( _param );
				break;
			case FragType.Gift:
				GameManager.Instance.game._bag.ChangeFragment( BagItemData.Type.Gift, _param, 1 );
				break;
			case FragType.Clerk:
				GameManager.Instance.game._bag.ChangeFragment( BagItemData.Type.Clerk, _param, 1 );
				break;
			case FragType.Equip:
				GameManager.Instance.game._bag.ChangeFragment( BagItemData.Type.Equip, _param, 1 );
				break;
			case FragType.Dress:
				GameManager.Instance.game._bag.ChangeFragment( BagItemData.Type.Dress, _param, 1 );
				break;
		}
	}
}
