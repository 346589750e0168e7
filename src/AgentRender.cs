/*
 * Draws one agent in the scene from its AgentData and follows it frame by frame. Spwan must run
 * first: it binds the data, snaps the object onto the current tile and attaches either a Spine or
 * a frame animation controller. Each LateUpdate then returns the render to the PoolManager once
 * the data's next area differs from the spawn area. Otherwise it eases toward the data's next
 * tile, picks an animation and refreshes the hint icon. StateBase moves the data tile by tile on
 * game ticks, and this class only mirrors _positionNext visually.
 */
using UnityEngine;
using DG.Tweening;

public class AgentRender : MonoBehaviour {

	public BoxCollider _collider;
	public SpriteRenderer _texture;
	public Spine.Unity.SkeletonAnimation _spine;
	public AgentRenderHint _hint;
	[HideInInspector] public string _typeStr;	//区分相位

	protected AnimationController _animationController;	//动画控制器

	public AgentData _data;
	protected float _lastY;			//上次的y值，用来确定深度
	protected EnumArea _area;        //当前所在区域
	/// <summary>
	/// Tile coordinates last read from _data._positionNext; comparing against them each frame is
	/// how a new step is detected.
	/// </summary>
	protected Vector2 _dataPosition;     //缓动的目标位置
	/// <summary>
	/// World-space point that the tile maps to, which MoveTowards heads for.
	/// </summary>
	protected Vector2 _position;     //缓动的目标位置
	/// <summary>
	/// World units per second, set to the full length of the current step so each step takes about
	/// one second.
	/// </summary>
	protected float _speed;			//移动速度
	protected ApartmentData.WorkType _work;

	public bool moving { get; private set; }		//是否正在移动中
	public Vector3 TopViewPosition { get { return transform.position + new Vector3(0, _collider.size.y, 0); } }	//显示气泡的位置

	protected virtual void LateUpdate() {
		// _area is fixed at spawn, so once the data heads into another area this render goes back
		// to the pool instead of drawing there; a null _data is handled the same way.
		if (_data == null || _area != _data._areaNext) {
			SingletonMonoBehaviour<PoolManager>.Instance.RecycleAgent(this);
			return;
		}

		// 如果是猫咪，判断当前的班级是否同步
		if (_data.agentType == AgentData.AgentType.Clerk && _work != (_data as AgentClerkData)._work) {
			_work = (_data as AgentClerkData)._work;
		}

		ProceedMovement();
		ProceedAnimation();

		// Z值处理屏幕深度，将Z设置为与Y相同
		Vector3 vec = transform.position;
		// Copying y into z makes depth order follow vertical screen position.
		vec.z = vec.y;
		transform.position = vec;

		// Refreshed every frame, so the icon tracks the data's hint; None hides it.
		_hint.Show(_data.IsHint());
	}

	private void OnDisable() {
		if( null != _animationController ) {
			// Releases the controller's textures whenever this object is disabled.
			_animationController.ClearTexture();
		}
	}

	//处理移动
	protected virtual void ProceedMovement() {
		if (_dataPosition != _data._positionNext) {
			RefreshMovement();
		}

		//是否移动结束
		Vector2 newPosition = ( Vector2 ) Vector2.MoveTowards(transform.position, _position, Time.deltaTime * _speed );
		// Counts as moving only when MoveTowards actually changed the position this frame; at the
		// target both deltas are zero.
		bool bmoving = newPosition.x - transform.position.x != 0f || newPosition.y - transform.position.y != 0f;
		// Edge-triggered: fires only on the frame the agent comes to rest, and only while the data
		// is flagged Ariving.
		if (moving == true && bmoving == false && _data.Ariving == true)	//开始停止运动，撒花猫咪
		{
			SingletonSpawningMonoBehaviour<AudioManager>.Instance.OnBehaviorAvaliable(_data);
		}
		moving = bmoving;
		transform.position = newPosition;
	}

	//处理动画
	protected virtual void ProceedAnimation() {
		// While moving, a clerk on Maintain work loops the clean animation instead of Move; at
		// rest the data's ActionNow is played.
		if (moving) {
			if ( _data.agentType == AgentData.AgentType.Clerk && (_data as AgentClerkData)._work == ApartmentData.WorkType.Maintain) {
				// 勤劳状态，播放工作相关动画
				_animationController.Play(AgentData.Action.clean, true, false);
			} else {
				_animationController.Play(AgentData.Action.Move, true, false);
			}
		}
		else {
			_animationController.Play(_data.ActionNow, true, false );
		}

		_animationController.AnimUpdate();
	}

    //重置目标数据
    protected void RefreshMovement()
	{
		_dataPosition = _data._positionNext;
		_position = SingletonMonoBehaviour<GameManager>.Instance.map._maps[_data._areaCurrent].GetPositionByMapTile((int)_dataPosition.x, (int)_dataPosition.y);
		// Speed equals the distance, e.g. a 2.5-unit step gives speed 2.5, so at 60 fps
		// MoveTowards covers about 0.042 units a frame and arrives after roughly one second.
		_speed = (_position - new Vector2(transform.position.x, transform.position.y)).magnitude;
		// Targets to the right flip x scale to -1; equal or left keeps 1.
		_animationController._animTarget.localScale = new Vector3(_position.x > transform.position.x ? -1 : 1, 1, 1);       //移动朝向设定
	}

	/// <summary>
	/// Places the agent on its current tile with no easing; the RefreshMovement call at the end
	/// then aims it at _positionNext.
	/// </summary>
	public void Spwan(AgentData data) {
		_data = data;
		_area = data._areaCurrent;
		transform.position = SingletonMonoBehaviour<GameManager>.Instance.map._maps[_data._areaCurrent].GetPositionByMapTile((int)_data._positionCurrent.x, (int)_data._positionCurrent.y);
		_speed = 0F;
		moving = false;

		_typeStr = SingletonMonoBehaviour<GameManager>.Instance.GetImageSceneType();

		// 动画系统初始化
		_animationController = GetComponent<AnimationController>();
		// Clerks get the Spine controller only while game money is above zero, and every other
		// case gets the frame controller. A controller of the other kind is cleared and destroyed
		// before adding the needed one, while one of the right kind is reused.
		if( data.agentType == AgentData.AgentType.Clerk && SingletonMonoBehaviour<GameManager>.Instance.game.Money > 0) {
			if( null != _animationController && _animationController is AnimFrameController ) {
				_animationController.ClearTexture();
				GameObject.DestroyImmediate( _animationController );
				_animationController = null;
			}
			if( null == _animationController ) {
				_animationController = gameObject.AddComponent<AnimSpineController>();
			}
		}
		else {
			if( null != _animationController && _animationController is AnimSpineController ) {
				_animationController.ClearTexture();
				GameObject.Destroy( _animationController );
				_animationController = null;
			}
			if( null == _animationController ) {
				_animationController = gameObject.AddComponent<AnimFrameController>();
			}
		}
		_animationController.Init( this, "Agent/" + data.AnimName );

		RefreshMovement();

		if( data.Ariving == true )	//新来的，撒花
		{
			SingletonSpawningMonoBehaviour<AudioManager>.Instance.OnBehaviorAvaliable(_data);
		}
	}

	/// <summary>
	/// Re-reads the scene image type and reloads textures on the existing controller, so Spwan must
	/// have run.
	/// </summary>
	public void ResetAnim() {
		_typeStr = SingletonMonoBehaviour<GameManager>.Instance.GetImageSceneType();
		_animationController.ResetTexture();
	}

	public void OnAgentClick() {
		// None does nothing; otherwise DoHint runs and its result picks which salary reply is
		// shown.
		AgentData.HintType hint = _data.IsHint();
		if (hint != AgentData.HintType.None) {
			bool enough = _data.DoHint();
			if (hint == AgentData.HintType.Salary) {
				ShowWords(enough ? "吃饱饭才有力气干活!" : "付不起工资干什么活啊~");
			}
			if (hint == AgentData.HintType.Purchase || hint == AgentData.HintType.IceCream || hint == AgentData.HintType.HotDog) {
				ShowWords("买个啥呢?");
			}
		}
	}

	//显示文本气泡
	public void ShowWords( string words ) {
		SingletonMonoBehaviour<GameRenderManager>.Instance._bubblePool.ShowBubble(this, words);
	}
}
