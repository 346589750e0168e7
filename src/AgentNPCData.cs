/*
 * Represents a world-event NPC that starts in the Out state and is switched to WorldEvent by
 * InitWorldEventNPC. It offers a Story hint only while the apartment's active world event equals
 * its own event id. Tapping it opens the world conversation, or for a letter NPC the wish letter,
 * after which it enters WorldEventEnd and reports the letter event as finished.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AgentNPCData : AgentData
{
    protected int _worldEventID;
    protected UnityEngine.Events.UnityAction _callback;
    protected bool _isLetter;
    
    public AgentNPCData(int id, int eventID, bool isLetter = false)
    {
        agentType = AgentType.NPC;
        templateID = id;
        _worldEventID = eventID;
        _isLetter = isLetter;
        _state = State.Out;
        _action = Action.Idle;
        _areaCurrent = EnumArea.Outside;
        _path = new List<MapManager.PathPosition>();
        InitTemp();
    }

    public void InitWorldEventNPC()
    {
        SetState(State.WorldEvent);
    }

    public void ForceFinishState()
    {
        _stateMachine.FinishState();
    }

    /// <summary>
    /// Invokes the stored callback only when one is set.
    /// </summary>
    public void OnEventEnd()
    {
        if (_callback != null) _callback.Invoke();
    }

    // 是否有事件通知
    public override HintType IsHint()
    {
        if (GameManager.Instance.game.Apartment._activedWorldEvent == _worldEventID)
            return HintType.Story;
        return HintType.None;
    }

    // 通用事件处理 被点击时
    public override bool DoHint()
    {
        // The else belongs to the inner check, so a letter is also handled only while its event is
        // active.
        if (GameManager.Instance.game.Apartment._activedWorldEvent == _worldEventID)
            if (!_isLetter)
                UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.WorldConversation,
                    UIManager.CanvasType.CanvasTop, GameManager.Instance.game.Apartment._activedWorldEvent);
            else
            {
                UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.WishLetter,
                    UIManager.CanvasType.CanvasTop, _worldEventID);
                SetState(State.WorldEventEnd);
                GameManager.Instance.game.Apartment.FinishLetterEvent(_worldEventID);
            }

        return true;
    }
}
