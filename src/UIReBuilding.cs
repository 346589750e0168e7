/*
 * Lets the player change a room's level to one of three levels and asks for confirmation first.
 * The cost is the target level's build cost minus the current level's build cost, with
 * ROOM_REBUILD_BASE_COST as the floor. On OK, the money is spent, the level changes, MainTainDays
 * is reset and the living room opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIReBuilding : UIBaseFullRect
{
	public List<Button>    _rooms;
	public List<Text>      _textCost;
	public List<Text>      _textRequire;
	public List<GameObject> _selects;
	public Button          _btnConfirm;

	/// <summary>
	/// The display names of room levels 1–3, indexed by level minus one.
	/// </summary>
	protected List<string> _roomStr = new List<string>(){ "普通房", "高级房", "豪华房" };

	protected ApartmentRoomData _data;
	protected float             _baseCost;
	protected string            _baseStr;
	/// <summary>
	/// The selected target level, numbered from 1. Zero means nothing is selected yet.
	/// </summary>
	protected int               _level;

	/// <summary>
	/// If build costs are 1000, 3000 and 6000 and the room is at level 2, level 3 costs 3000. Level
	/// 1 would be −2000, so it is raised to the base cost.
	/// </summary>
	protected float    GetCost( int level )
	{
		float cost = StaticData.GetRoomBuildCost( level ) - _baseCost;
		if( cost < StaticData.ROOM_REBUILD_BASE_COST )
		{
			cost = StaticData.ROOM_REBUILD_BASE_COST;
		}

		return cost;
	}

	protected void   ShowButtons()
	{
		float money = SingletonMonoBehaviour< GameManager >.Instance.game.Money;

		// Cost labels are shown in brown when the player can pay and in red when they cannot.
		for( int i = 0; i < 3; ++i )
		{
			float cost = GetCost( i + 1 );
			if( i < _textCost.Count )
			{
				_textCost[ i ].text    = cost.ToString();
				_textCost[ i ].color = money >= cost ? new Color( 104f/255, 59f/255, 36f/255 ) : Color.red;
			}
		}
	}

	public override void Open( params object[] param )
	{
		// param[0] must be the ApartmentRoomData, and its Level, from 1 to 3, indexes _roomStr.
		_data = param[ 0 ] as ApartmentRoomData;
		base.Open( param );

		// In the early phase only the first room option is shown.
		if( SingletonMonoBehaviour< GameManager >.Instance.game.Apartment.InEarlyPhase )
		{
			for( int i = 0; i < _rooms.Count; ++i )
			{
				Utility.SetActive( _rooms[ i ].gameObject, i == 0 );
			}
		}
		else
		{
			for( int i = 0; i < _rooms.Count; ++i )
			{
				Utility.SetActive( _rooms[ i ].gameObject, true );
			}
		}
		
		foreach( var g in _selects )
		{
			Utility.SetActive( g, false );
		}

		for( int i = 0; i < _rooms.Count; ++i )
		{
			// The button for the room's current level is disabled, since rebuilding to the same
			// level is not offered.
			_rooms[ i ].interactable = !( _data.Level - 1 == i );
		}

		_baseCost = StaticData.GetRoomBuildCost( _data.Level );
		_baseStr  = _roomStr[ _data.Level - 1 ];
		_level    = 0;
		
		ShowButtons();
		_btnConfirm.interactable = false;
	}
	
	/// <summary>
	/// index counts from 0 and _level from 1. Tapping the option that is already selected does
	/// nothing.
	/// </summary>
	public void OnBuildingClick( int index )
	{
		if( index == _level - 1 )
		{
			return;
		}

		_level = index + 1;
		for( int i = 0; i < _selects.Count; ++i )
		{
			Utility.SetActive( _selects[ i ], i == index );
		}

		_btnConfirm.interactable = CanBuild;
	}

	public void OnConfirmClick()
	{
		AudioManager.Instance.PlayAudioEffect( AudioNameEnum.Click );
		// The message box calls BuildMessageCallback with the button the player pressed.
		UIManager.Instance.Command( 
			UIManager.UIOperate.Show, 
			UIManager.UIType.MessageBox,
			UIManager.CanvasType.CanvasMessage,
			string.Format( "确定要花费{0}把{1}替换为{2}吗？",
				       GetCost( _level ).ToString(), _baseStr, _roomStr[ _level - 1 ] ),
			UIMessageBoxBtnStat.ok_cancel,
			(UIMessageBox.UIDialogCallBack)BuildMessageCallback );
	}

	public void OnCloseClick()
	{
		AudioManager.Instance.PlayAudioEffect( AudioNameEnum.Click );
		UIManager.Instance.Command( UIManager.UIOperate.Hide, UIManager.UIType.ReBuilding, UIManager.CanvasType.CanvasTop );
	}
	
	private void OnMessageOK( UIMessageBoxBtnStat stat )
	{
		UIManager.Instance.Command( 
			UIManager.UIOperate.Hide, 
			UIManager.UIType.ReBuilding,
			UIManager.CanvasType.CanvasTop );
	}

	public void BuildMessageCallback( UIMessageBoxBtnStat stat )
	{
		if( stat == UIMessageBoxBtnStat.ok )
		{
			ShowButtons();
			_btnConfirm.interactable = CanBuild;

			// The cost is spent before ChangeLevel, so it is still the difference from the room's
			// old level.
			SingletonMonoBehaviour< GameManager >.Instance.game.Expend( GetCost( _level ) );
			_data.ChangeLevel( _level );
			_data.MainTainDays = 0;

			UIManager.Instance.Command( UIManager.UIOperate.Hide, UIManager.UIType.ReBuilding,
				UIManager.CanvasType.CanvasTop );
			UIManager.Instance.Command( UIManager.UIOperate.Show, UIManager.UIType.LivingRoom,
				UIManager.CanvasType.CanvasTop );
		}
	}

	private bool CanBuild
	{
		get
		{
			return SingletonMonoBehaviour< GameManager >.Instance.game.Money >= GetCost( _level );
		}
	}
}
