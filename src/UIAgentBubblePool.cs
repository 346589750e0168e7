/*
 * Pools the agent bubbles. Both ShowBubble overloads take the first inactive bubble, and if every
 * bubble is busy they clone the first entry and add it to the list. Awake hides all bubbles at
 * startup.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIAgentBubblePool : MonoBehaviour
{
    public List<UIAgentBubble> _bubbles;

    void Awake()
    {
        foreach (var item in _bubbles)
            item.gameObject.SetActive(false);
    }

    public void ShowBubble(AgentRender agent, string content = null)
    {
        GetBubble().Show(agent, content);
    }

    public UIAgentBubble ShowBubble(Vector3 pos, string content, float time = 5f)
    {
        var bubble = GetBubble();
        bubble.Show(pos, content, time);
        return bubble;
    }

    UIAgentBubble GetBubble()
    {
        foreach (var item in _bubbles)
            if (!item.gameObject.activeSelf)
                return item;

        // This needs at least one bubble in the list. The clone is kept, so later calls can reuse
        // it.
        var bubble = Instantiate(_bubbles[0]);
        Utility.SetParent(bubble.transform, transform);
        _bubbles.Add(bubble);

        return bubble;
    }
}
