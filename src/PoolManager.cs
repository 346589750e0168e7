/*
 * Keeps a reusable pool of agent renderers: an agent is free when its GameObject is inactive,
 * recycling only deactivates it, and the pool only grows, instantiating a new child of this object
 * when no free agent exists.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 对象池管理
/// </summary>
public class PoolManager : SingletonMonoBehaviour<PoolManager>
{
    //prefab
    public AgentRender _agentPrefab;

    //pool
    [HideInInspector]
    public List<AgentRender> _agentPool;

    protected override void Awake()
    {
        base.Awake();
        _agentPool = new List<AgentRender>();
    }

    //create on demand
    public AgentRender GetAgent()
    {
        foreach(var agent in _agentPool)
        {
            // A reused agent comes back still inactive, so the caller has to activate it.
            if(!agent.gameObject.activeSelf)
            {
                return agent;
            }
        }

        AgentRender newAgent = Instantiate(_agentPrefab);
        Utility.SetParent(newAgent.transform, transform);

        _agentPool.Add(newAgent);
        return newAgent;
    }

    public void RecycleAgent(AgentRender agent)
    {
        Utility.SetActive(agent.gameObject, false);
    }

    public void RecycleAgent(int agent)
    {
        foreach (var tmp in _agentPool)
        {
            // Only the first active agent with that template id is recycled.
            if (tmp.gameObject.activeSelf && tmp._data.templateID == agent)
            {
                RecycleAgent(tmp);
                return;
            }
        }
    }

    public void RecycleAllAgent()
    {
        foreach(var agent in _agentPool)
        {
            RecycleAgent(agent);
        }
    }

    public void ResetApartmentAgent()
    {
        foreach (var agent in _agentPool)
        {
            if (agent.gameObject.activeSelf)
            {
                agent.ResetAnim();
            }
        }
    }
}
