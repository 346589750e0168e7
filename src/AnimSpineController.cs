/*
 * Plays clerk animations on a Spine skeleton instead of sprite frames. Init swaps the skeleton
 * asset when the clerk's configured size changes, builds a combined skin from the clerk and its
 * worn items, and sets a fixed collider. Play picks a Spine animation from the clerk's state and
 * the requested action, and PlayAnim starts it on track 0 only when it differs from _currentAnim.
 * A click plays Click directly, and Update restores the action once the click counter has drained.
 */
using Spine.Unity;
using UnityEngine;

public class AnimSpineController : AnimationController
{
    protected SkeletonAnimation _anim;
    protected string _size;
    /// <summary>
    /// The animation last started through PlayAnim. Setting it to Click makes the next PlayAnim
    /// call start its animation.
    /// </summary>
    private AgentData.Action _currentAnim = AgentData.Action.Click;

    private void Update()
    {
        if(_clickCounter>0)
        {
            // The counter drains at 10 units per second, so the 6 set by a click lasts 0.6 s.
            _clickCounter -= Time.deltaTime * 10;
            if(_clickCounter <= 0)
            {
                var action = Action;
                // Setting _currentAnim to Click first stops PlayAnim from skipping the restore when the
                // action is unchanged.
                _currentAnim = AgentData.Action.Click;
                PlayAnim(action);
            }
        }
    }

    public override void Init(AgentRender render, string animFile)
    {
        base.Init(render, animFile);
        _anim = render._spine;
        Utility.SetActive(_anim.gameObject, true);
        _animTarget = _anim.transform;
        var size = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgClerk(render._data.templateID).size;
        //参数差异，换模型
        if (size != _size)
        {
            _size = size;
            string path = "Animations/Spine/" + size + "cat/skeleton_SkeletonData";
            _anim.skeletonDataAsset = ResourceManager.Load<SkeletonDataAsset>(path);
            _anim.Initialize(true);
        }
        _anim.loop = true;
        // Skins are merged into one: the base clerk skin, plus glasses, hat and necktie when their
        // ID is above 0 and dress is not hidden.
        var skin = new Spine.Skin("combined");
        AgentClerkData data = render._data as AgentClerkData;
        skin.AddSkin(_anim.Skeleton.Data.FindSkin("clerk/" + data.templateID));
        if (!data._hideDress)
        {
            if (data._equipGlasses > 0)
            {
                skin.AddSkin(_anim.Skeleton.Data.FindSkin("clothes/" + data._equipGlasses));
            }
        
            if (data._equipHat > 0)
            {
                skin.AddSkin(_anim.Skeleton.Data.FindSkin("clothes/" + data._equipHat));
            }
        
            if (data._equipNeckTie > 0)
            {
                skin.AddSkin(_anim.Skeleton.Data.FindSkin("clothes/" + data._equipNeckTie));
            }
        }
        _anim.skeleton.SetSkin(skin);
        _anim.skeleton.SetToSetupPose();
        // A fixed 1.4 by 1.8 box is raised by half its height, so its bottom sits at the agent's
        // origin.
        Vector2 v2 = new Vector2(1.4f, 1.8f);

        _agent._collider.center = new Vector3(0, v2.y / 2f, 0);
        _agent._collider.size = v2;
        Play(AgentData.Action.Idle, true, true);
    }

    public override void ClearTexture()
    {
        base.ClearTexture();
        _currentAnim = AgentData.Action.Click;
        if (null != _anim)
        {
            Utility.SetActive(_anim.gameObject, false);
        }
    }

    /// <summary>
    /// Empty because Spine draws itself. Unlike the base version, it does not lower _clickCounter;
    /// Update drains it instead.
    /// </summary>
    public override void ResetTexture() { }

    public override void Play(AgentData.Action action, bool loop = true, bool force = false)
    {      
        // First plays an animation chosen from clerk state. Wedding time picks Move or Idle,
        // working clerks get their work animation, resting clerks get Move or lazy, and idle,
        // arrived lazy clerks get lazy. The requested action replaces it only when forced, or when
        // it differs from both Action and _currentAnim.
        base.Play(action, loop, force);
        if (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.IsWeddingTime())
        {
            if (_agent.moving)
            {
                PlayAnim(AgentData.Action.Move);
            }
            else
            {
                PlayAnim(AgentData.Action.Idle);
            }
        }
        else
        {
            AgentClerkData data = _agent._data as AgentClerkData;
            if (!data.IsLazy)
            {

                if (_agent._data.state != AgentData.State.Rest)
                {
                    switch (data._work)
                    {
                        case ApartmentData.WorkType.Patrol:
                            PlayAnim(AgentData.Action.patrol);
                            break;
                        case ApartmentData.WorkType.Reform:
                            if (!_agent.moving)
                            {
                                break;
                            }
                            PlayAnim(AgentData.Action.renovating);
                            break;
                        case ApartmentData.WorkType.Activity:
                            if (_agent.moving)
                            {
                                PlayAnim(AgentData.Action.party);
                            }
                            else
                            {
                                PlayAnim(AgentData.Action.Idle);
                            }
                            break;
                    }
                }
                else
                {
                    if (_agent.moving)
                    {
                        PlayAnim(AgentData.Action.Move);
                    }
                    else
                    {
                        PlayAnim(AgentData.Action.lazy);
                    }
                }

            }
            else if (!_agent.moving && _agent._data.Ariving)
            {
                PlayAnim(AgentData.Action.lazy);
            }
        }

        if (!force && Action == action)
        {
            return;
        }
        if (!force  && action == _currentAnim)
        {
            return;
        }
        Action = action;
        PlayAnim(action);
    }

    protected void PlayAnim(AgentData.Action action)
    {
        // An unchanged animation is skipped because SetAnimation would restart the looping track
        // from the beginning.
        if (action == _currentAnim)
        {
            return;
        }
        _currentAnim = action;
        // Animation names are the enum names, so Action.patrol plays "patrol".
        _anim.AnimationState.SetAnimation(0, action.ToString(), true);
    }

    protected override void OnAnimClickPlay()
    {
        base.OnAnimClickPlay();
        // This bypasses PlayAnim, so _currentAnim keeps the interrupted animation until Update
        // resets it.
        _anim.AnimationState.SetAnimation(0, AgentData.Action.Click.ToString(), true);
    }
}
