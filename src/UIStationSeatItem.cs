/*
 * Shows one seat, filled by an agent when the id is positive and left empty otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStationSeatItem : MonoBehaviour
{
	public UIAgentInfo _agent;

    public void Show(int agent)
	{
		// Zero or a negative id hides only the agent view; the seat itself still shows.
		if (agent > 0)
		{
            _agent.Show(true, agent, false, null);
			Utility.SetActive(_agent._agent.gameObject, true);
		}
		else 
		{ 
            Utility.SetActive(_agent._agent.gameObject, false); 
		}

		Utility.SetActive(gameObject, true); 
	}

	public void Hide()
	{
		Utility.SetActive(gameObject, false);
	}
}
