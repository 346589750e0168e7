/*
 * Runs the cat boat screen, where tapping the elephant spends one boat charge and queues one
 * animation run that drops reward pickups. LateUpdate steps each run every 0.1 s and calls
 * CreateFrag, which takes a pooled pickup from GetFrag, picks its reward and flies it from
 * _fromRect to _toRect. When a pickup lands, OnDropEnd turns on its collider. A tap moves _trigger
 * under the pointer, the trigger's contact calls OnFragClick, and the pickup flies to the money or
 * bag marker and pays out in OnFragCollect. Open must run first, because it picks the config that
 * CreateFrag reads and places both markers.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICatBoat : UIBaseFullRect, IPointerClickHandler
{
	public RectTransform       _bag;
	public RectTransform       _moneyRect;
	public RectTransform       _bagRect;
	public RectTransform       _fromRect;
	public RectTransform       _toRect;
	public GameObject          _bubble;
	public Image               _elephant;
	public Sprite              _elephantDefault;
	public Sprite[]            _elephantAnim;
	public List< UICatBoatFrag > _frags;
	public GameObject          _night;
	public RectTransform       _trigger;

	/// <summary>
	/// _animIndex is the frame of the current run and _animTimes is the number of runs still queued
	/// by elephant taps. _animTimer counts seconds since the last frame, and _fragsPerTime is the
	/// highest frame index that still drops a pickup.
	/// </summary>
	protected int   _animIndex;
	protected int   _animTimes;
	protected float _animTimer;
	protected int   _fragsPerTime;
	
	/// <summary>
	/// Set in Open to the expensive config when the boat has an _nfcID and to the normal config
	/// otherwise; CreateFrag needs it.
	/// </summary>
	private LuaManager.CfgCommon_CatBoat _cfgCatboat;

	/// <summary>
	/// The index is raised before use, so frame 0 is never shown. With 6 anim sprites and
	/// FRAG_PERCOUNT 3, ticks 1–3 each drop a pickup, tick 5 plays the voice, tick 6 restores the
	/// default sprite and tick 7 ends the run, so a run lasts Length + 1 ticks.
	/// </summary>
	private void LateUpdate()
	{
		if( _animTimes > 0 )
		{
			_animTimer += Time.deltaTime;
			if( _animTimer >= 0.1f )
			{
				++_animIndex;
				if( _animIndex < _elephantAnim.Length )
				{
					_elephant.sprite = _elephantAnim[ _animIndex ];
					// A run drops min(_fragsPerTime, Length) pickups, because the same check is
					// repeated on the default-sprite tick.
					if( _animIndex <= _fragsPerTime )
					{
						CreateFrag();
					}

					if( _animIndex == _elephantAnim.Length - 1 )
					{
						AudioManager.Instance.PlayAudioEffect( AudioNameEnum.Voice_Catboat );
					}
				}
				else if( _animIndex == _elephantAnim.Length )
				{
					_elephant.sprite = _elephantDefault;
					if( _animIndex <= _fragsPerTime )
					{
						CreateFrag();
					}
				}
				else
				{
					// This extra tick closes the run, and the next queued run starts again from
					// index 0.
					--_animTimes;
					_animIndex = 0;
				}
				_animTimer = 0;
			}
		}
	}

	/// <summary>
	/// During tutorial step 62 this drops the fixed tutorial items. Otherwise it makes one pickup
	/// whose reward is chosen by a weighted roll over FRAGMENT_RATE.
	/// </summary>
	private void CreateFrag()
	{
		if (GameManager.Instance.IsTutorial(62))
		{
			CreateTutorialItem();
		}
		else
		{
			var fragRate = _cfgCatboat.FRAGMENT_RATE;
			// The roll lies between 0 and FloatArraySum(0) of the rates.
			float randomFragType = GameManager.Instance.random.Random(0f, fragRate.FloatArraySum(0));

			int fragmentType = 0;
			var frag = GetFrag();
			// The bucket is the first i whose FloatArraySum(i + 1) reaches the roll. If none does,
			// fragmentType stays 0 and the pickup is a banana.
			for (int i = 0; i < fragRate.Length; i++)
			{
				if (fragRate.FloatArraySum(i + 1) >= randomFragType)
				{
					fragmentType = i;
					break;
				}
			}

			switch (fragmentType)
			{
				case 0:
				{
					frag.Show(UICatBoatFrag.FragType.Banana, GameManager.Instance.random.Random(StaticData.FRAGMENT_MONEY[0], StaticData.FRAGMENT_MONEY[1]));
					break;
				}
				case 1:
				{
					// The candidates are clerk ids 1–8, plus the boat's _nfcID as one more entry
					// when it is positive.
					List<int> clerks = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8 };
					if (GameManager.Instance.game._catBoat._nfcID > 0)
					{
						clerks.Add(GameManager.Instance.game._catBoat._nfcID);
					}

					frag.Show(UICatBoatFrag.FragType.Clerk, clerks[GameManager.Instance.random.Random(0, clerks.Count)]);
					break;
				}
				case 2:
				{
					frag.Show(UICatBoatFrag.FragType.Gift, LuaManager.Instance.GetRandomGift());
					break;
				}
				case 3:
				{
					frag.Show(UICatBoatFrag.FragType.Equip, _cfgCatboat.EQUIP_POOL[GameManager.Instance.random.Random(0, _cfgCatboat.EQUIP_POOL.Length)]);
					break;
				}
				case 4:
				{
					frag.Show(UICatBoatFrag.FragType.Dress, _cfgCatboat.DRESS_POOL[GameManager.Instance.random.Random(0, _cfgCatboat.DRESS_POOL.Length)]);
					break;
				}
				case 5:
				{
					// Bucket 5 draws from the bonus pool but still shows the pickup as Dress.
					frag.Show(UICatBoatFrag.FragType.Dress, _cfgCatboat.BONUS_DRESS_POOL[GameManager.Instance.random.Random(0, _cfgCatboat.BONUS_DRESS_POOL.Length)]);
					break;
				}
				default:
				{
					frag.Show(UICatBoatFrag.FragType.Banana, GameManager.Instance.random.Random(StaticData.FRAGMENT_MONEY[0], StaticData.FRAGMENT_MONEY[1]));
					break;
				}
			}

			frag._fly.speed = 1.0f;
			// OnDropEnd runs on landing and turns on the collider, so the pickup can only be
			// tapped after it has fallen.
			frag.Fly(GetRandomRectPos(_fromRect), GetRandomRectPos(_toRect), OnDropEnd);
		}
	}
	
	/// <summary>
	/// Drops two fixed pickups per call: clerk 5 and equip 1.
	/// </summary>
	private void CreateTutorialItem()
	{
		var frag = GetFrag();
		{
			frag.Show(UICatBoatFrag.FragType.Clerk, 5);
			frag._fly.speed = 1.0f;
			frag.Fly(GetRandomRectPos(_fromRect), GetRandomRectPos(_toRect), OnDropEnd);
		}
		{
			var frag_2 = GetFrag();
			frag_2.Show(UICatBoatFrag.FragType.Equip, 1);
			frag_2._fly.speed = 1.0f;
			frag_2.Fly(GetRandomRectPos(_fromRect), GetRandomRectPos(_toRect), OnDropEnd);
		}
	}

	private void OnDropEnd( GameObject fragGO )
	{
		UICatBoatFrag frag = fragGO.GetComponent< UICatBoatFrag >();
		frag.DropEnd();
	}

	/// <summary>
	/// Pools pickups by reusing the first inactive one. When every pickup is active, it clones
	/// _frags[0] under the same parent and adds the clone to the pool, so _frags must hold at least
	/// one entry.
	/// </summary>
	private UICatBoatFrag GetFrag()
	{
		foreach( var frag in _frags )
		{
			if( !frag.gameObject.activeSelf )
			{
				return frag;
			}
		}

		var newFrag = UnityEngine.Object.Instantiate( _frags[ 0 ] );
		Utility.SetParent( newFrag.transform, _frags[ 0 ].transform.parent );
		_frags.Add( newFrag );
		return newFrag;
	}

	/// <summary>
	/// Returns a random point inside the rect's size box, centred on its anchoredPosition. A rect
	/// of size (200, 100) at (0, 0) gives x in −100..100 and y in −50..50.
	/// </summary>
	private Vector2 GetRandomRectPos( RectTransform rect )
	{
		float xMin = rect.anchoredPosition.x - rect.sizeDelta.x / 2;
		float xMax = rect.anchoredPosition.x + rect.sizeDelta.x / 2;
		float yMin = rect.anchoredPosition.y - rect.sizeDelta.y / 2;
		float yMax = rect.anchoredPosition.y + rect.sizeDelta.y / 2;
		return new Vector2( GameManager.Instance.random.Random( xMin, xMax ),
			GameManager.Instance.random.Random( yMin, yMax ) );
	}

	/// <summary>
	/// Resets the run state and hides every pickup before showing the screen, so nothing left from
	/// an earlier visit stays on screen.
	/// </summary>
	public override void Open( params object[] param )
	{
		_animIndex = 0;
		_animTimes = 0;
		_animTimer = 0;
		_elephant.sprite = _elephantDefault;

		foreach( var frag in _frags )
		{
			Utility.SetActive( frag.gameObject, false );
		}

		base.Open( param );

		var hallRenderMgr = GameRenderManager.Instance;
		hallRenderMgr.ShowArea( EnumArea.CatBoat, false );
		UIManager.Instance.Command( UIManager.UIOperate.Hide, UIManager.UIType.World, UIManager.CanvasType.CanvasTop );
		if (GameManager.Instance.game._catBoat._nfcID > 0)
		{
			_cfgCatboat = LuaManager.Instance.GetCfgCatBoatExpensive();
			bool owned = false;
			foreach (var item in GameManager.Instance.game.Apartment.GetAllClerks())
			{
				if (item.Value.templateID == GameManager.Instance.game._catBoat._nfcID)
				{
					owned = true;
					break;
				}
			}

			// If the player owns no clerk with the boat's _nfcID template, opening the screen
			// grants COMPOSE_COST[0] fragments of that clerk.
			if (!owned)
			{
				GameManager.Instance.game._bag.ChangeFragment(BagItemData.Type.Clerk,
					GameManager.Instance.game._catBoat._nfcID, StaticData.COMPOSE_COST[0]);
			}
		}
		else
		{
			_cfgCatboat = LuaManager.Instance.GetCfgCatBoatNormal();
		}
		_fragsPerTime = _cfgCatboat.FRAG_PERCOUNT;

		// SetParent keeps the world position by default. Zeroing the position under the money text
		// and then moving the marker back here leaves _moneyRect over the money label in this
		// panel's space; _bagRect is placed over _bag the same way.
		_moneyRect.SetParent( ( UIManager.Instance.GetUI( UIManager.UIType.Money, UIManager.CanvasType.CanvasTop ) as UIMoney )._txtMoney.transform );
		_moneyRect.anchoredPosition = Vector2.zero;
		_moneyRect.SetParent( transform );
		_bagRect.SetParent( _bag );
		_bagRect.anchoredPosition = Vector2.zero;
		_bagRect.SetParent( transform );
		Utility.SetActive( _bubble, false );
		Utility.SetActive( _night, GameManager.Instance.game._time.IsNight );
	}

	/// <summary>
	/// Pays out the pickup's reward and hides the pickup, which hands it back to the GetFrag pool.
	/// </summary>
	public void OnFragCollect( GameObject fragGO )
	{
		UICatBoatFrag uiFrag = fragGO.GetComponent< UICatBoatFrag >();
		if( null != uiFrag )
		{
			uiFrag.Collect();
		}
		fragGO.SetActive( false );
	}

	public void OnBagClick()
	{
		AudioManager.Instance.PlayAudioEffect( AudioNameEnum.Click );
		UIManager.Instance.Command( UIManager.UIOperate.Show, UIManager.UIType.Bag, UIManager.CanvasType.CanvasTop );
	}

	/// <summary>
	/// Each tap that finds a charge queues one more run. With no charges and no run in progress,
	/// the tap shows the bubble and the boat leaves if it is still out.
	/// </summary>
	public void OnElephantClick()
	{
		if( SingletonMonoBehaviour< GameManager >.Instance.game._catBoat.Amount > 0 )
		{
			SingletonMonoBehaviour< GameManager >.Instance.game._catBoat.Amount--;
			++_animTimes;
		}
		else
		{
			if( _animTimes <= 0 )
			{
				// Turning the bubble off before on makes it enable again even when it is already
				// visible.
				Utility.SetActive( _bubble, false );
				Utility.SetActive( _bubble, true );
				if( SingletonMonoBehaviour< GameManager >.Instance.game._catBoat.IsAppear )
				{
					SingletonMonoBehaviour< GameManager >.Instance.game._catBoat.Disappear();
				}
			}
		}
	}

	public void OnFragClick( GameObject fragGO )
	{
		UICatBoatFrag uiFrag = fragGO.GetComponent< UICatBoatFrag >();
		uiFrag._fly.speed = 2f;
		if( uiFrag._type == UICatBoatFrag.FragType.Banana )
		{
			AudioManager.Instance.PlayAudioEffect( AudioNameEnum.CollectMoney );
			uiFrag.Fly( uiFrag._rect.anchoredPosition, _moneyRect.anchoredPosition, OnFragCollect );
		}
		else
		{
			AudioManager.Instance.PlayAudioEffect( AudioNameEnum.Voice_Fragment );
			uiFrag.Fly( uiFrag._rect.anchoredPosition, _bagRect.anchoredPosition, OnFragCollect );
		}
	}

	public void OnCloseClick()
	{
		// Pays out every active pickup, including any still falling or flying, before the screen
		// closes.
		foreach( var frag in _frags )
		{
			if( frag.gameObject.activeSelf )
			{
				OnFragCollect( frag.gameObject );
			}
		}

		// Runs still queued, not counting a run already dropping pickups, are returned to Amount.
		// The boat leaves only when nothing is queued and no charges remain.
		if( _animTimes > 0 )
		{
			// With 3 runs queued and the first on frame 2, Amount gets 2 back. With _animIndex
			// still 0, it gets all 3 back.
			SingletonMonoBehaviour< GameManager >.Instance.game._catBoat.Amount += _animIndex > 0 ? _animTimes - 1 : _animTimes;
		}
		else if( SingletonMonoBehaviour< GameManager >.Instance.game._catBoat.Amount <= 0
		         && SingletonMonoBehaviour< GameManager >.Instance.game._catBoat.IsAppear )
		{
			SingletonMonoBehaviour< GameManager >.Instance.game._catBoat.Disappear();
		}
		AudioManager.Instance.PlayAudioEffect( AudioNameEnum.Click );
		SingletonMonoBehaviour<GameRenderManager>.Instance.ShowArea(EnumArea.WorldMap, false);
		UIManager.Instance.Command( UIManager.UIOperate.Show, UIManager.UIType.World, UIManager.CanvasType.CanvasTop );
		UIManager.Instance.Command( UIManager.UIOperate.Hide, UIManager.UIType.CatBoat, UIManager.CanvasType.CanvasTop );
	}
	
	/// <summary>
	/// Both axes are scaled by 1080 / Screen.width to turn screen pixels into _trigger's anchored
	/// position. Turning _trigger on lets its collider reach landed pickups through
	/// UICatBoatTrigger.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData)
	{
		_trigger.anchoredPosition = new Vector2( eventData.position.x * 1080 / Screen.width, eventData.position.y * 1080 / Screen.width );
		_trigger.gameObject.SetActive( true );
	}
}
