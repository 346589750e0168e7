/*
 * Drives sprite-sheet animation for agents by swapping SpriteRenderer sprites on a fixed
 * 0.3-second tick. Play restarts a clip and shows frame 1. AnimUpdate advances the frame index,
 * and the two SetTexture overloads store the action name and frame number, then call ResetTexture.
 * ResetTexture decides what is actually drawn: lodger and clerk state (visits, behavior events,
 * weddings, clicks, work, laziness) can replace the stored action frame with a behavior frame
 * sequence, and the stored name and index are drawn only when no behavior applies. Every redraw
 * also resizes the agent's box collider to the chosen sprite.
 */
using UnityEngine;

public class AnimFrameController : AnimationController
{
    /// <summary>
    /// Per-play clip state. action names the frames, frameCount comes from
    /// StaticData.AnimationClips and is 0 when the action has no entry, and loop decides whether
    /// the index wraps after the last frame.
    /// </summary>
    public class AnimationClip
    {
        public AgentData.Action action;
        public int frameCount;
        public bool loop;
    }

    /// <summary>
    /// Seconds between frame advances. Each advance also redraws through ResetTexture, so behavior
    /// sequences step at the same rate.
    /// </summary>
    public const float CLIP_INTERVAL_TIME = 0.3f;

    protected SpriteRenderer _texture;
    protected AnimationClip _currentAnim;
    /// <summary>
    /// _clipIndex counts advances since Play. The frame drawn is _clipIndex + 1 because frames are
    /// numbered from 1.
    /// </summary>
    protected int _clipIndex;
    protected float _clipTimer;

    /// <summary>
    /// _sprite and _index are the last action name and frame number requested. ResetTexture draws
    /// them only when no behavior branch sets the sprite.
    /// </summary>
    private string _sprite;
    private int _index;
    /// <summary>
    /// A single counter shared by every behavior sequence (lay, daily, Click, patrol and the rest).
    /// Each redraw adds one, and it falls back to 1 when the next numbered sprite is missing, so
    /// switching sequences can start partway through before wrapping.
    /// </summary>
    private int _behaviorIndex = 0;

    /// <summary>
    /// Advances the current clip once per CLIP_INTERVAL_TIME. Example with frameCount 3: Play shows
    /// frame 1, after 0.3 s _clipIndex is 1 and frame 2 shows, then frame 3, and at _clipIndex 3
    /// frame 1 shows again. A looping clip then resets _clipIndex to 0 and repeats. A non-looping
    /// clip keeps _clipIndex at 3, so the guard stops advancing and frame 1 stays. With frameCount
    /// 0 nothing ever advances.
    /// </summary>
    public override void AnimUpdate()
    {
        base.AnimUpdate();
        if (_currentAnim != null)
        {
            if (_clipIndex < _currentAnim.frameCount)
            {
                _clipTimer += Time.deltaTime;
                if (_clipTimer >= CLIP_INTERVAL_TIME)
                {
                    // Setting the timer to zero rather than subtracting the interval drops
                    // leftover time, so a long frame still causes at most one advance.
                    _clipTimer = 0;
                    _clipIndex++;
                    SetTexture(_currentAnim.action, _clipIndex >= _currentAnim.frameCount ? 1 : _clipIndex + 1);
                    if (_currentAnim.loop && _clipIndex >= _currentAnim.frameCount)
                    {
                        _clipIndex = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The enum name becomes the sprite-name prefix, drawn as name-index.
    /// </summary>
    private void SetTexture(AgentData.Action anim, int index)
    {
        SetTexture(anim.ToString(), index);
    }

    /// <summary>
    /// Records the requested frame and redraws at once. ResetTexture reads _sprite and _index from
    /// these fields rather than from arguments.
    /// </summary>
    private void SetTexture(string sprite, int index)
    {
        _sprite = sprite;
        _index = index;
        ResetTexture();
    }

    public override void ClearTexture()
    {
        base.ClearTexture();
        _texture.sprite = null;
    }

    /// <summary>
    /// Chooses the sprite for the current agent state on every frame set. Check order gives
    /// priority: for lodgers the wedding parameter, then a visit, then behavior events; for clerks
    /// the lazy flag, then clicks, then work type. Branches that set hasBehavior own the sprite;
    /// otherwise the stored action frame is drawn at the end.
    /// </summary>
    public override void ResetTexture()
    {
        base.ResetTexture();
        bool hasBehavior = false;

        // Soul agents skip every behavior branch and get the soul sprite in the fallback below.
        if (_agent._typeStr != "Soul")
        {
            if (_agent._data.agentType == AgentData.AgentType.Lodger)  //住客
            {
                AgentLodgerData data = _agent._data as AgentLodgerData;
                // A _weddingParam of -1 enables visits and behavior events. A positive value shows
                // the wedding pose, and any other value shows the back pose when the lodger is
                // idle.
                if (data._weddingParam == -1)
                {
                    // A visit, with the agent arrived and standing still, cycles the lay-N frames
                    // instead of any behavior event.
                    if (data._visitParam > 0 && _agent._data.Ariving && !_agent.moving) //查岗
                    {
                        hasBehavior = true;
                        _behaviorIndex++;
                        // Behavior frames come from one sheet per animation file and agent type. A
                        // null result from FindSprite marks the end of a sequence.
                        string path = string.Format("Animations/{0:S}_{1:S}", _animFile, _agent._typeStr);
                        Sprite spr = ResourceManager.FindSprite(path, "lay-" + _behaviorIndex);
                        // Example: with lay-1 to lay-3 present, successive redraws show 1, 2, 3;
                        // then lay-4 is missing, so lay-1 shows and the counter restarts at 1.
                        if (null == spr)
                        {
                            spr = ResourceManager.FindSprite(path, "lay-" + 1);
                            _behaviorIndex = 1;
                        }
                        _texture.sprite = spr;
                    }
                    else
                    {
                        int behaviorID = data._behavior;
                        // The event applies once the agent has reached its target area, or at any
                        // time when its config has actState 1.
                        if (behaviorID > 0 && (_agent._data._areaCurrent == _agent._data._areaTo || SingletonMonoBehaviour<LuaManager>.Instance.GetCfgBehaviorEvent(behaviorID).actState == 1))
                        {
                            var cfg = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgBehaviorEvent(behaviorID);
                            //播放发呆特殊动作
                            if (cfg != null)
                            {
                                // A non-zero special value takes frames from the config-driven
                                // sets below. Special 0 uses the built-in behavior IDs in the
                                // switch further down.
                                if (cfg.special != 0)
                                {
                                    // actState 1 plays the frames anywhere, including while
                                    // moving. actState 0 waits until the agent has arrived and
                                    // stopped.
                                    if (cfg.actState == 1 || (cfg.actState == 0 && !_agent.moving && _agent._data.Ariving))
                                    {
                                        _behaviorIndex++;
                                        hasBehavior = true;

                                        //播放事件特殊动作
                                        if (cfg.special == 1)
                                        {
                                            // Special 1 loads a standalone sprite per frame from a
                                            // folder named after the behavior ID. Special -1 and
                                            // -2 use the daily and driving frames of the agent's
                                            // own sheet.
                                            _texture.sprite = ResourceManager.Load<Sprite>(string.Format("Animations/Behavior/{0:S}/{1:S}", behaviorID.ToString(), _behaviorIndex.ToString()));

                                        }
                                        else if(cfg.special == -1)
                                        {
                                            _texture.sprite = ResourceManager.FindSprite(string.Format("Animations/{0:S}_{1:S}", _animFile, _agent._typeStr), "daily-" + _behaviorIndex);

                                        }
                                        else if (cfg.special == -2)
                                        {
                                            _texture.sprite = ResourceManager.FindSprite(string.Format("Animations/{0:S}_{1:S}", _animFile, _agent._typeStr), "driving-" + _behaviorIndex);

                                        }

                                        // A null sprite here means frame _behaviorIndex does not
                                        // exist, so the sequence restarts at frame 1. Special
                                        // values other than 1, -1 and -2 change no sprite above.
                                        if (null == _texture.sprite)
                                        {
                                            _behaviorIndex = 1;
                                            if (cfg.special == 1)
                                            {
                                                _texture.sprite = ResourceManager.Load<Sprite>(string.Format("Animations/Behavior/{0:S}/1", behaviorID.ToString()));

                                            }
                                            else if (cfg.special == -1)
                                            {
                                                _texture.sprite = ResourceManager.FindSprite(string.Format("Animations/{0:S}_{1:S}", _animFile, _agent._typeStr), "daily-1");

                                            }
                                            else if (cfg.special == -2)
                                            {
                                                _texture.sprite = ResourceManager.FindSprite(string.Format("Animations/{0:S}_{1:S}", _animFile, _agent._typeStr), "driving-1");

                                            }
                                            //如果以上特殊动作不存在，但是走和发呆动作存在，则使用走的动作
                                            if (null == _texture.sprite)
                                            {
                                                if (_agent._typeStr == "Soul")
                                                {
                                                    _texture.sprite = ResourceManager.Load<Sprite>("Animations/" + _animFile.Substring(0,_animFile.IndexOf('_')) + "_Soul");
                                                }
                                                else
                                                {
                                                    // Falls back to frame 1 of the stored action. If
                                                    // that is also missing, the sprite stays null.
                                                    Sprite spr = ResourceManager.FindSprite(string.Format("Animations/{0:S}_{1:S}", _animFile, _agent._typeStr), _sprite + "-1");
                                                    if (null != spr)
                                                    {
                                                        _texture.sprite = spr;
                                                    }
                                                }
                                            }
                                        }
                                        // Behaviors that do not have actState 1 are drawn
                                        // unflipped, whatever scale an earlier redraw left.
                                        if(cfg.actState != 1)
                                        {
                                            _texture.transform.localScale = Vector3.one;
                                        }
                                    }
                                    // Hides the config's module in the current area while the
                                    // agent is arrived and still. This is checked separately from
                                    // the frame condition above.
                                    if (cfg.hideItem == 1 && !_agent.moving && _agent._data.Ariving)
                                    {
                                        SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.CurrentArea.ShowModule(cfg.module, false);
                                    }
                                }
                                else if(!_agent.moving && _agent._data.Ariving)
                                { 
                                    // Built-in behaviors play only when the agent has arrived and
                                    // stopped. Each case picks the frame prefix and facing, and
                                    // some hide a prop of the current room.
                                    string str = "";
                                    switch (behaviorID)
                                    {
                                        case 10002: //蹲厕所
                                            hasBehavior = true;
                                            str = "toilet";

                                            // Toilet frames face normally in level-1 lodger rooms
                                            // and are mirrored horizontally in rooms of any other
                                            // level.
                                            if (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetLodgerRoom(_agent._data.templateID).Level == 1)
                                            {
                                                _texture.transform.localScale = Vector3.one;
                                            }
                                            else
                                            {
                                                _texture.transform.localScale = new Vector3(-1, 1, 1);
                                            }
                                            // The room comes from the current area cast to
                                            // ApartmentAreaLiving. A null room just skips the
                                            // hiding.
                                            ApartmentRoom room = (SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.CurrentArea as ApartmentAreaLiving)._currentRoom;
                                            if (null != room)
                                            {
                                                Utility.SetActive(room._closeTool, false);
                                            }
                                            break;
                                        case 10003: //泡澡
                                            str = "bath";
                                            hasBehavior = true;
                                            _texture.transform.localScale = Vector3.one;
                                            break;
                                        case 10012: //睡觉
                                            str = "sleep";
                                            hasBehavior = true;
                                            _texture.transform.localScale = Vector3.one;
                                            ApartmentRoom bedRoom = (SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.CurrentArea as ApartmentAreaLiving)._currentRoom;
                                            if (null != bedRoom)
                                            {
                                                Utility.SetActive(bedRoom._bed, false);
                                            }
                                            break;
                                        case 10015: //发呆
                                            str = "lay";
                                            hasBehavior = true;
                                            break;
                                        case 10018: //看手机
                                            str = "playphone";
                                            hasBehavior = true;
                                            _texture.transform.localScale = Vector3.one;
                                            ApartmentRoom playphoneRoom = (SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.CurrentArea as ApartmentAreaLiving)._currentRoom;
                                            if (null != playphoneRoom)
                                            {
                                                Utility.SetActive(playphoneRoom._bed, false);
                                            }
                                            break;
                                        case 10020: //玩游戏
                                            // This behavior shows the back frames only for these
                                            // three hint types. For any other hint, hasBehavior
                                            // stays false and the stored action frame is drawn.
                                            AgentData.HintType type = ((AgentLodgerData)_agent._data).IsHint();
                                            if(type== AgentData.HintType.Game || type == AgentData.HintType.Apartment || type == AgentData.HintType.Cultivation)
                                            {
                                                hasBehavior = true; 
                                                str = "back";
                                            }

                                            break;
                                        case 10021://刷牙
                                            str = "brush teeth";
                                            hasBehavior = true;
                                            break;
                                    }
                                    if (hasBehavior)
                                    {
                                        _behaviorIndex++;
                                        string path = string.Format("Animations/{0:S}_{1:S}", _animFile, _agent._typeStr);
                                        Sprite spr = ResourceManager.FindSprite(path, str + "-" + _behaviorIndex);
                                        if (null == spr)
                                        {
                                            spr = ResourceManager.FindSprite(path, str + "-" + 1);
                                            _behaviorIndex = 1;
                                        }
                                        _texture.sprite = spr;
                                    }
                                }
                            }

                        }
                    }
                }
                else if (data._weddingParam > 0)
                {
                    // The wedding pose is a single frame, so _behaviorIndex is left untouched.
                    if (!_agent.moving && _agent._data.Ariving)
                    {
                        hasBehavior = true;
                        _texture.sprite = ResourceManager.FindSprite(string.Format("Animations/{0:S}_{1:S}", _animFile, _agent._typeStr), "wedding-1");
                    }
                }
                else if (!_agent.moving && _agent._data.Ariving)
                {
                    hasBehavior = true;
                    _texture.sprite = ResourceManager.FindSprite(string.Format("Animations/{0:S}_{1:S}", _animFile, _agent._typeStr), "back-1");
                }
            }
            else if (_agent._data.agentType == AgentData.AgentType.Clerk)  //管理
            {
                AgentClerkData data = _agent._data as AgentClerkData;
                // For non-lazy clerks, a recent click outranks the work animations.
                if (!data.IsLazy)
                {

                    // The base call at the top has already lowered _clickCounter. See the end of
                    // the method for how many redraws this covers.
                    if (_clickCounter > 0)
                    {
                        hasBehavior = true;
                        _behaviorIndex++;
                        string path = string.Format("Animations/{0:S}_{1:S}", _animFile, _agent._typeStr);
                        Sprite spr = ResourceManager.FindSprite(path, "Click-" + _behaviorIndex);
                        if (null != spr)
                        {
                            _texture.sprite = spr;
                        }
                        else
                        {
                            _texture.sprite = ResourceManager.FindSprite(path, "Click-" + 1);
                            _behaviorIndex = 1;
                        }
                    }
                    else
                    {
                        // Resting clerks get no behavior here and draw the stored action frame.
                        if (_agent._data.state != AgentData.State.Rest)
                        {
                            switch (data._work)
                            {
                                // Patrol frames cycle whether or not the clerk is moving.
                                case ApartmentData.WorkType.Patrol:
                                    hasBehavior = true;
                                    _behaviorIndex++;
                                    string path = string.Format("Animations/{0:S}_{1:S}", _animFile, _agent._typeStr);
                                    Sprite spr = ResourceManager.FindSprite(path, "patrol-" + _behaviorIndex);
                                    if (null != spr)
                                    {
                                        _texture.sprite = spr;
                                    }
                                    else
                                    {
                                        _texture.sprite = ResourceManager.FindSprite(path, "patrol-" + 1);
                                        _behaviorIndex = 1;
                                    }
                                    break;
                                case ApartmentData.WorkType.Reform:
                                    // Renovating frames play only while moving. A standing clerk
                                    // breaks out and draws the stored action frame, and party
                                    // frames below follow the same rule.
                                    if(!_agent.moving)
                                    {
                                        break;
                                    }
                                    hasBehavior = true;
                                    _behaviorIndex++;
                                   // path and spr were declared in the Patrol case. C# scopes them
                                   // to the whole switch block, so later cases assign them without
                                   // declaring.
                                   path = string.Format("Animations/{0:S}_{1:S}", _animFile, _agent._typeStr);
                                     spr = ResourceManager.FindSprite(path, "renovating-" + _behaviorIndex);
                                    if (null != spr)
                                    {
                                        _texture.sprite = spr;
                                    }
                                    else
                                    {
                                        _texture.sprite = ResourceManager.FindSprite(path, "renovating-" + 1);
                                        _behaviorIndex = 1;
                                    }
                                    break;
                                case ApartmentData.WorkType.Activity:
                                    if (!_agent.moving)
                                    {
                                        break;
                                    }
                                    hasBehavior = true;
                                    _behaviorIndex++;
                                     path = string.Format("Animations/{0:S}_{1:S}", _animFile, _agent._typeStr);
                                     spr = ResourceManager.FindSprite(path, "party-" + _behaviorIndex);
                                    if (null != spr)
                                    {
                                        _texture.sprite = spr;
                                    }
                                    else
                                    {
                                        _texture.sprite = ResourceManager.FindSprite(path, "party-" + 1);
                                        _behaviorIndex = 1;
                                    }
                                    break;
                            }
                        }
                    }
                   
                }
                else if(!_agent.moving && _agent._data.Ariving)
                {
                    // Lazy clerks cycle lazy-N frames when arrived and still, and Move-N frames
                    // otherwise.
                    hasBehavior = true;
                    _behaviorIndex++;
                    string path = string.Format("Animations/{0:S}_{1:S}", _animFile, _agent._typeStr);
                    Sprite spr = ResourceManager.FindSprite(path, "lazy-" + _behaviorIndex);
                    if (null != spr)
                    {
                        _texture.sprite = spr;
                    }
                    else
                    {
                        _texture.sprite = ResourceManager.FindSprite(path, "lazy-" + 1);
                        _behaviorIndex = 1;
                    }
                }
                else
                {
                    hasBehavior = true;
                    _behaviorIndex++;
                    string path = string.Format("Animations/{0:S}_{1:S}", _animFile, _agent._typeStr);
                    Sprite spr = ResourceManager.FindSprite(path, "Move-" + _behaviorIndex);
                    if (null != spr)
                    {
                        _texture.sprite = spr;
                    }
                    else
                    {
                        _texture.sprite = ResourceManager.FindSprite(path, "Move-" + 1);
                        _behaviorIndex = 1;
                    }
                }
            }
        }
        
        // Draws the frame recorded by SetTexture, named action-index, so frame 2 of Move looks up
        // Move-2.
        if (!hasBehavior)
        {
            if (_agent._typeStr == "Soul")
            {
                // Keeps _animFile up to its first underscore. For example, "Cat_2" gives
                // "Animations/Cat_Soul".
                _texture.sprite = ResourceManager.Load<Sprite>("Animations/" + _animFile.Substring(0,_animFile.IndexOf('_')) + "_Soul");
            }
            else
            {
                string path;

                if (_agent._data.agentType == AgentData.AgentType.Clerk && _agent._typeStr == "Night") //夜班管理员动画与其他动画保存在不同文件夹下
                {
                    // Night clerks with templateID 4 or below use the Clerk_1 sheet, and higher
                    // IDs use Clerk_5.
                    if(_agent._data.templateID <= 4)
                    {
                        path = string.Format("Animations/Agent/Clerk_1_{0:S}", _agent._typeStr);
                    }
                    else
                    {
                        path = string.Format("Animations/Agent/Clerk_5_{0:S}", _agent._typeStr);
                    }
                }
                else
                {
                    path = string.Format("Animations/{0:S}_{1:S}", _animFile, _agent._typeStr);
                }
                Sprite sprite = ResourceManager.FindSprite(path, _sprite + "-" + _index);               
                // A missing frame keeps the previously drawn sprite instead of clearing it.
                if (null != sprite)
                {
                    _texture.sprite = sprite;
                 
                }
            }
        }
        // The collider follows the sprite: it is centered on the renderer's local position and
        // sized to its drawn size.
        GameRenderManager.ResetSpriteSize(_texture);
        _agent._collider.center = _texture.transform.localPosition;
        // Absolute values keep the box size non-negative even if the renderer reports a negative
        // size. z is fixed at 1 for the flat sprite.
        Vector3 v3 = _texture.size;
        if (v3.x < 0) v3.x = -v3.x;
        if (v3.y < 0) v3.y = -v3.y;
        v3.z = 1;
        _agent._collider.size = v3;
        // Together with the base decrement at the top, a positive counter drops by two per redraw.
        // A click that sets 6 is seen as 5, 3 and 1 by the Click check, giving three Click frames.
        if (_clickCounter > 0)
        {
            _clickCounter--;
        }
    }

    /// <summary>
    /// Uses an assigned SpriteRenderer or finds one in the children. Without one, the component
    /// disables itself and skips the initial Play. Otherwise the sprite transform becomes the
    /// animation target, and Idle is forced so frame 1 is drawn even when Action already equals
    /// Idle.
    /// </summary>
    public override void Init(AgentRender render, string animFile)
    {
        base.Init(render, animFile);
        if (null == _texture)
        {
            _texture = GetComponentInChildren<SpriteRenderer>();
        }
        if (null == _texture)
        {
            enabled = false;
            DebugManager.DebugError("Cannot find sprite on " + gameObject.name);
            return;
        }
        _animTarget = _texture.transform;
        Play(AgentData.Action.Idle, true, true);
    }

    /// <summary>
    /// Unless forced, replaying the current action does nothing, so a running clip keeps its frame
    /// and timer. Otherwise the clip restarts from zero and frame 1 is drawn at once. A missing
    /// entry leaves frameCount 0, and that frame stays static.
    /// </summary>
    public override void Play(AgentData.Action action, bool loop = true, bool force = false)
    {
        if (!force && Action == action)
        {
            return;
        }
        Action = action;
        _clipIndex = 0;
        _clipTimer = 0;
        int clipCount = 0;
        StaticData.AnimationClips.TryGetValue(action, out clipCount);
        _currentAnim = new AnimationClip
        {
            action = action,
            frameCount = clipCount,
            loop = loop
        };
        SetTexture(action, 1);
    }
}
