/*
 * A monkey agent whose hint pays out the apartment's stored monkey money as income, only when
 * GameManager.Instance.SelfSave is true.
 */
using UnityEngine;

public class AgentMonkeyData : AgentData
{
    public int _moduleID;

    public AgentMonkeyData()
    {
        agentType = AgentData.AgentType.Monkey;

        InitTemp();
    }

    public override bool DoHint()
    {
        if (!GameManager.Instance.SelfSave)
            return false;

        if (GameManager.Instance.game.Apartment._monkeyMoney > 0)
        {
            GameManager.Instance.game.Income(GameManager.Instance.game.Apartment._monkeyMoney);
            // Zeroed after paying so the same money is not granted twice; DoHint returns true only
            // when something was paid.
            GameManager.Instance.game.Apartment._monkeyMoney = 0;
            return true;
        }

        return false;
    }

    public override AgentData.HintType IsHint()
    {
        return base.IsHint();
    }
}
