using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Shows a lodger's agent view in a collection grid cell. The portrait is tinted white when a
/// record exists, or black with the name replaced by "???" when it does not.
/// </summary>
public class UICollectionItem : MonoBehaviour
{
    public UIAgentInfo _agent;
    public GameObject _married;
    public List<GameObject> _states;

    public void Show(int lodger, bool forceHide = false)
    {
        _agent.Show(false, lodger);
        if (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerRecordExits(lodger))
        {
            _agent._agent.color = Color.white;
        }
        else
        {
            _agent._agent.color = Color.black;
            _agent._name.text = "???";
        }
    }
}
