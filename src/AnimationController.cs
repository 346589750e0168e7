/*
 * Shared base for agent animation controllers. It stores the agent and animation file from Init,
 * tracks the current Action, and handles clicks. OnClick notifies the agent, may start a clerk
 * click animation by setting _clickCounter, then shows a bubble unless a lodger is asleep or
 * state-locked. Derived controllers decide how the counter is consumed.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour, GameRender
{
    public AgentData.Action Action { get; protected set; }

    protected AgentRender _agent;
    protected float _clickCounter = 0;
    protected string _animFile;
    public Transform _animTarget;

    private void Awake()
    {
        
    }

    public virtual void AnimUpdate()
    {
        
    }

    public virtual void ClearTexture()
    {
        
    }

    public virtual void ResetTexture()
    {
        if (_clickCounter > 0)
        {
            _clickCounter--;
        }
    }

    public virtual void Init(AgentRender render, string animFile)
    {
        _agent = render;
        _animFile = animFile;
    }

    public virtual void Play(AgentData.Action action, bool loop = true, bool force = false)
    {
    }

    public void OnClick()
    {
        _agent.OnAgentClick();
        if(_agent._data.agentType == AgentData.AgentType.Clerk)
        {
            SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.ClickClerk);
            // Clerks start the click animation with chance 0.3, or 0.05 while moving.
            float clickChance = 0.3f;
            if(_agent.moving)
            {
                clickChance = 0.05f;
            }
            if (Utility.RandomValid(SingletonMonoBehaviour<GameManager>.Instance.random, 0, 1f, clickChance))
            {
                OnAnimClickPlay();
            }
        }
        
        if(_agent._data.agentType == AgentData.AgentType.Lodger && ((AgentLodgerData)_agent._data).IsSleep)
        {
            return;
        }        
        if (_agent._data.agentType == AgentData.AgentType.Lodger && _agent._data.IsStateLocked)
        {
            return;
        }
        SingletonMonoBehaviour<GameRenderManager>.Instance._bubblePool.ShowBubble(_agent, null);
    }

    protected virtual void OnAnimClickPlay()
    {
        // AnimFrameController counts these 6 in redraw decrements; AnimSpineController drains them
        // at 10 units per second.
        _clickCounter = 6;
    }
}
