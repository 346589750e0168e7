/*
 * Shows _left while the area is Hall, Gym, Food or Parking and _right while it is Joy or Stage.
 * Advances the tutorial when the player leaves the Hall and later returns to it.
 */
using UnityEngine;

public class UITutorialDataDragArea : UITutorialData
{
    public GameObject _left;
    public GameObject _right;

    private EnumArea _currentArea;
    private bool _leaveHall;

    private void OnEnable()
    {
        // Each enable starts from the Hall with no departure recorded yet.
        _currentArea = EnumArea.Hall;
        _leaveHall = false;
    }
    private void Update()
    {
        EnumArea area = GameRenderManager.Instance._apartment.CurrentAreaType;
        Utility.SetActive(_left, area == EnumArea.Hall || area == EnumArea.Gym || area == EnumArea.Food || area == EnumArea.Parking);
        Utility.SetActive(_right, area == EnumArea.Joy || area == EnumArea.Stage);
       
        // Acts only when the area changes. For example, Hall→Gym sets _leaveHall, then Gym→Hall
        // calls NextTutorial. _leaveHall is never cleared here, so every later return to the Hall
        // advances again.
        if(area != _currentArea)
        {
            _currentArea = area;
            if (_currentArea != EnumArea.Hall)
            {
                _leaveHall = true;
            }
            else if(_leaveHall)
            {
                NextTutorial();
            }
        }
    }
}
