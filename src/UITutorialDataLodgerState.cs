/*
 * Advances when lodger _lodger's state equals _state, which defaults to CheckIn. With _invert set,
 * it advances when the state differs from _state.
 */
using UnityEngine;

public class UITutorialDataLodgerState : UITutorialData
{
    public int _lodger = 1;
    public AgentLodgerData.LodgerState _state = AgentLodgerData.LodgerState.CheckIn;
    public bool _invert;
    private void Update()
    {
        if (_invert ? GameManager.Instance.game.Apartment.LodgerGet(_lodger)._lodgerState != _state : GameManager.Instance.game.Apartment.LodgerGet(_lodger)._lodgerState == _state)
        {
            NextTutorial();
        }
    }
}
